/*
 * Drives a draining timer bar. While in the Reducing state, Process lowers the slider each frame
 * at a rate that grows with elapsed time and is scaled by the rod speed coefficient. Below a
 * quarter, the bar turns the attention color and ticks. At zero, the bar enters None, shows the
 * time-up text, rings the bell and raises OnProgressBarEmpty. IncreasingValue adds a fixed amount
 * over _increasingDuration through a coroutine. ResetValues refills the bar and sets Reducing,
 * which starts the drain.
 */
using Prototype;
using System;
using UnityEngine;
using UnityEngine.UI;

public enum ProgressBarState { None, Reducing }

public class ProgressBar : MonoBehaviour {
    [SerializeField]
    private Text _timesUp;
    [SerializeField]
    private Image _fillingImage;
    [SerializeField]
    private Color _attentionColor;
    [SerializeField]
    private float _increasingDuration;

    public event Action OnProgressBarEmpty;    

    public ProgressBarState state;

    Slider _slider;

    private DG.Tweening.Tween _currentTween;
    private float _increasingValue;
    private float _minReducingValue;
    private float _maxReducingValue;
    private float _differenceInValues;
    private float _currentReducingValue;
    private float _rodSpeed;
    private float _rodCoefficient;
    private float _time;

    private void Awake() {
        _slider = GetComponent<Slider>();
    }

    private void Start() {
        // Amounts are fractions of maxValue. With maxValue 7, each refill adds 1.
        _increasingValue  = _slider.maxValue / 7;
        _minReducingValue = _slider.maxValue / 8;
        _maxReducingValue = _slider.maxValue * 2 / 3;
        _differenceInValues = _maxReducingValue - _minReducingValue;
        _currentReducingValue = _minReducingValue;
    }


    public void SetRodSpeedCoefficient(float value) {
        _rodCoefficient = value;
    }
    
    public void Process() {
        TimeController();

        if (state == ProgressBarState.Reducing) {
            if (_slider.value > 0) {
                // The drain per second is 2.5 times the current reducing value. With a value of
                // 0.25, it drains 0.625 slider units per second.
                _slider.value -= 2.5f * _currentReducingValue * Time.deltaTime;
                _fillingImage.fillAmount = _slider.value / _slider.maxValue;

                // Below 25% of max, the tick loops. At or above 25%, the color returns to white
                // and the tick stops.
                if (_slider.value <= _slider.maxValue * 0.25f) {
                    _fillingImage.color = _attentionColor;
                    if (!AudioController.IsSoundPlaying(Sounds.tick.ToString())) {
                        AudioController.PlaySound(Sounds.tick.ToString());
                    }
                }
                else {
                    _fillingImage.color = Color.white;
                    if (AudioController.IsSoundPlaying(Sounds.tick.ToString())) {
                        AudioController.StopSound(Sounds.tick.ToString());
                    }
                }
            }
            else {
                state = ProgressBarState.None;
                _timesUp.enabled = true;

                AudioController.PlaySound(Sounds.bell.ToString());
                if (AudioController.IsSoundPlaying(Sounds.tick.ToString())) {
                    AudioController.StopSound(Sounds.tick.ToString());
                }

                if (OnProgressBarEmpty != null) {
                    OnProgressBarEmpty.Invoke();
                }
            }
        }
    }
    
    /// <summary>
    /// _time counts only frames in which Process runs. The rate goes up in pieces that join at the
    /// boundaries: from 0.25 to 0.5 over the first 60 s, to 2/3 by 120 s, and to 0.75 by 240 s,
    /// then stays at 0.75. For example, at 90 s, t is 0.5 and the value is 0.5 + 1/12 ≈ 0.583.
    /// </summary>
    private void TimeController() {
        _time += Time.deltaTime;

        float k = 0;
        float t = 0;
        if (_time < 60) {
            k = 0.25f;
            t = _time / 60;
            _currentReducingValue = 0.25f + k * t;
        }
        else if (_time > 60 && _time < 120) {
            k = 1.0f / 6.0f;
            t = (_time - 60) / 60.0f;
            _currentReducingValue = 0.5f + k * t;
        }
        else if (_time > 120 && _time < 240) {
            k = 1.0f / 12.0f;
            t = (_time - 120) / 120.0f;
            _currentReducingValue = 2.0f / 3.0f + k * t;
        }
        else if (_time > 240) {
            _currentReducingValue = 0.75f;
        }

        // The rate is multiplied by the coefficient from the rod, which is 1 at the rod's minimum
        // speed.
        _currentReducingValue *= _rodCoefficient;
    }

    public void IncreasingValue() {
        // A refill happens only while the bar is draining and not already full. Calls that overlap
        // start separate coroutines whose amounts add up.
        if (state != ProgressBarState.None) {
            if (_slider.value < _slider.maxValue)
                StartCoroutine(Increasing());
        }
    }

    private System.Collections.IEnumerator Increasing() {
        float rest_time = _increasingDuration;
        float delta_increasing = _increasingValue / (rest_time / Time.deltaTime);

        while (rest_time > 0) {

            rest_time -= Time.deltaTime;
            // Each frame adds _increasingValue × deltaTime / _increasingDuration, so the frames
            // over the whole duration add up to about _increasingValue. For example, an amount of
            // 1 over 0.5 s at 60 fps adds 1/30 per frame.
            delta_increasing = _increasingValue / (_increasingDuration / Time.deltaTime);

            _slider.value += delta_increasing;
            _fillingImage.fillAmount = _slider.value / _slider.maxValue;

            yield return null;
        }
    }

    public void ResetValues() {
        _currentReducingValue = _minReducingValue;

        // The timer resets to zero here, so the drain restarts at its slowest rate.
        _slider.value = _slider.maxValue;
        _fillingImage.fillAmount = 1.0f;
        _timesUp.enabled = false;
        _time = 0.0f;
        state = ProgressBarState.Reducing;
    }

}
