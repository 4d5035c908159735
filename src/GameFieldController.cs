/*
 * Runs the ball field around a rotating rod, using a fixed pool of balls. Awake creates
 * _maxBallsCount kinematic balls under the disabled parent. TimeControl moves a random pooled ball
 * onto a free spot of the field, at a spawn period that shrinks after each spawn. A click makes
 * the best-placed free ball jump. OnBallFell returns a ball to the pool, and raises OnGameLost
 * when a lost ball leaves the field empty. Process is meant to run each frame and FixedProcess
 * each physics step; this class has no Update of its own.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Prototype;
using UnityEngine.EventSystems;

public class GameFieldController : MonoBehaviour {
    [Header("GameField")]
    [SerializeField]
    private Transform _fieldCenter;
    [SerializeField]
    private SphereCollider _spawnLimiter;
    [Header("Rod")]
    [SerializeField]
    private Rod _rod;
    [Header("Balls")]
    [SerializeField]
    private Transform _enabledBallsParent;
    [SerializeField]
    private Transform _disabledBallsParent;
    [SerializeField]
    private Ball _ballPrefab;
    [SerializeField]
    private int _maxBallsCount;
    [Header("Creation Time")]
    [SerializeField]
    private float _maxPeriod;
    [SerializeField]
    private float _minPeriod;
    [SerializeField]
    private float _reduceDelta;

    public event Action OnGameLost;

    private List<Ball> _enabledBalls = new List<Ball>();
    private List<Ball> _disabledBalls = new List<Ball>();
    private float _currentPeriod;
    /// <summary>
    /// Start subtracts _maxPeriod from this value, so _lastCreation + _currentPeriod starts at -10
    /// and the first TimeControl call spawns a ball at once.
    /// </summary>
    private float _lastCreation = -10;

    void Awake() {
        CreatePoolOfBalls();
    }

    void Start() {
        _currentPeriod = _maxPeriod;
        _lastCreation -= _maxPeriod;
    }

    public void Process() {
        // Clicks are ignored while a UI element is selected, so pressing buttons doesn't also
        // trigger a jump.
        if (EventSystem.current.currentSelectedGameObject == null && Input.GetMouseButtonDown(0)) {
            NearestBallJump();
        }
        TimeControl();
    }

    public void FixedProcess() {
        _rod.Process();
    }

    void CreatePoolOfBalls() {
        for (int i = 0; i < _maxBallsCount; i++) {
            GameObject go = Instantiate(_ballPrefab.gameObject, _disabledBallsParent);
            Ball ball = go.GetComponent<Ball>();

            ball.SetIsKinematic(true);
            ball.OnFallBehindField += OnBallFell;

            go.transform.localPosition = Vector3.zero;
            _disabledBalls.Add(ball);
        }
    }

    void TimeControl() {
        // With the pool empty, no spawn happens and the period does not shrink either.
        if (_disabledBalls.Count == 0)
            return;

        if (Time.time > _lastCreation + _currentPeriod) {
            AddBallOnField();
            _lastCreation = Time.time;

            // The period shrinks once per spawn until it is no longer above _minPeriod. For
            // example, max 3, min 1 and delta 0.5 give 3, 2.5, 2, 1.5, 1 and then stop.
            if (_currentPeriod > _minPeriod) {
                _currentPeriod -= _reduceDelta;
            }
        }
    }
    
    private void NearestBallJump() {
        // Only balls in the Free state whose velocity passes IsVelocitySuitable are candidates for
        // a jump.
        List<Ball> ballsOnField = _enabledBalls.Where(ball => ball.state == BallState.Free && ball.IsVelocitySuitable()).ToList();
        if (ballsOnField.Count() > 0) {
            Vector3 rod_point = _rod.GetPointForCalculations();

            // Each ball is ranked by the angle in degrees between the rod point and the ball
            // position, both taken from the world origin. A ball whose cross product has negative
            // y is ranked int.MaxValue, so it is picked only when no ball lies on the other side.
            Ball nearestBall = ballsOnField.OrderBy(ball => {
                float angle = Vector3.Angle(rod_point, ball.transform.position);
                if (Vector3.Cross(rod_point, ball.transform.position).y < 0)
                    return int.MaxValue;
                else
                    return angle;
            }).First();

            nearestBall.Jump();
        }
    }

    /// <summary>
    /// byLost is false when ResetValues clears the field, so a reset never counts as losing the
    /// game.
    /// </summary>
    void OnBallFell(Ball ball, bool byLost) {
        _enabledBalls.Remove(ball);
        _disabledBalls.Add(ball);
        ball.transform.parent = _disabledBallsParent;
        ball.transform.localPosition = Vector3.zero;
        ball.SetIsKinematic(true);
        
        if (!byLost)
            return;

        // The game is lost only when the fallen ball was the last one on the field.
        if (_enabledBalls.Count == 0 && OnGameLost != null) {
            OnGameLost();
        }
    }

    void AddBallOnField() {
        Ball ball = _disabledBalls.GetRandomElement();
        Vector3 randomPosition = GeneratePosition();

        ball.SetIsKinematic(false);
        ball.transform.parent = _enabledBallsParent;
        ball.SetStartPosition(randomPosition);

        _disabledBalls.Remove(ball);
        _enabledBalls.Add(ball);

        AchivmentLogic();
    }
    
    private Vector3 GeneratePosition() {
        Vector3 center = _fieldCenter.transform.position;
        // Scaling by 3 and flattening to the center's height gives a random point in a disc of
        // radius 3 around the field center.
        Vector3 randomPosition = center + UnityEngine.Random.insideUnitSphere * 3f;
        randomPosition.y = center.y;

        float distance = 0.4f;
        // The clearance radius is half the ball prefab's x scale plus 0.4, so a new ball keeps a
        // gap from colliders on layers 8, 9 and 10.
        float radius = _ballPrefab.transform.localScale.x / 2 + distance;
        int layer = (1 << 8) + (1 << 9) + (1 << 10);
        var overlapped = Physics.OverlapSphere(randomPosition, radius, layer);
        // Sampling repeats until the spot overlaps nothing on those layers.
        while (overlapped.Length > 0) {
            randomPosition = center + UnityEngine.Random.insideUnitSphere * 3f;
            randomPosition.y = center.y;
            overlapped = Physics.OverlapSphere(randomPosition, radius, layer);
        }

        return randomPosition;
    }

    public void ResetValues() {
        _rod.ResetValues();
        _currentPeriod = _maxPeriod;
        // Setting this to now makes the first ball after a reset arrive one full _maxPeriod later.
        _lastCreation = Time.time;

        // The loop runs over a copy, so that removals from _enabledBalls, such as OnBallFell
        // makes, don't disturb it.
        List<Ball> balls = new List<Ball>(_enabledBalls);
        foreach (Ball ball in balls) {
            ball.FallBehindField(false);
        }
    }

    void AchivmentLogic() {
        // This runs right after a ball is added, so the achievement is reported each time the
        // field count goes from 7 to 8.
        if (_enabledBalls.Count == 8) {
            GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.OnBoard8, 100.0f);
        }
    }


    public Rod GetRod() {
        return _rod;
    }

}
