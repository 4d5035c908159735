/*
 * Spins the rod's rigidbody about the world up axis. Every _increasePeriod seconds, the speed
 * grows by _increaseDelta while it is still below _maxSpeed. After each increase, OnSpeedChanged
 * publishes a coefficient that is 1 at _minSpeed. Process is called from
 * GameFieldController.FixedProcess during physics steps.
 */
using System;
using UnityEngine;

public class Rod : MonoBehaviour {

    [SerializeField]
    private Transform _pointForCalculations;
    [SerializeField]
    private float _maxSpeed;
    [SerializeField]
    private float _minSpeed;
    [SerializeField]
    private float _increasePeriod;
    [SerializeField]
    private float _increaseDelta;
    
    public event Action<float> OnSpeedChanged;

    Rigidbody _rigidbody;
    Vector3 _startRotation;

    private float _differenceInSpeed;
    private float _currentSpeed;
    private float _time;


    void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void Start() {
        _differenceInSpeed = _maxSpeed - _minSpeed;
        _currentSpeed = _minSpeed;
        _startRotation = transform.localEulerAngles;
        _time = Time.time;
    }

    public void Process() {
        // Quaternion.Euler takes degrees, so _currentSpeed is in degrees per second.
        var deltaRotation = Quaternion.Euler(_currentSpeed * Vector3.up * Time.deltaTime);
        _rigidbody.MoveRotation(_rigidbody.rotation * deltaRotation);

        SpeedIncreasingControl();
    }

    private void SpeedIncreasingControl() {
        if (Time.time > _time + _increasePeriod) {
            // Speed rises only while below max, and the last step can pass max by up to
            // _increaseDelta.
            if(_currentSpeed < _maxSpeed) {
                _currentSpeed += _increaseDelta;
                if (OnSpeedChanged != null) {
                    OnSpeedChanged(GetSpeedCoefficient());
                }
            }
            // The period timer restarts even when the speed is already at max.
            _time = Time.time;
        }
    }

    public Vector3 GetPointForCalculations() {
        return _pointForCalculations.position;
    }

    public float GetSpeedCoefficient() {
        // For example, min 30, max 90 and current 60 give (60 − 30) / 60 = 0.5, so the method
        // returns 1.5.
        float coefficient = (_currentSpeed - _minSpeed) / _differenceInSpeed;   //  difference in percentage to max speed
        return 1+coefficient;
    }

    public void ResetValues() {
        _currentSpeed = _minSpeed;
        _time = Time.time;
        // A reset does not raise OnSpeedChanged, so listeners keep the last coefficient until the
        // next increase.
        transform.localEulerAngles = _startRotation;
    }
    
}
