/*
 * Top-level driver of the game loop. In the Game state, Update runs the background, field and GUI
 * processing, and FixedUpdate runs the field's physics step. In the Menu and Untouchable states
 * all of these pause. The Escape key and ad processing are handled every frame in any state. Start
 * wires rod speed changes into the progress bar, then enters Menu with background music.
 */
using System;
using UnityEngine;

using Prototype;

public enum GameState { Game, Menu, Untouchable }

public enum PPKeys { IsBestGame }

public enum Sounds { tick, bell, TestBackground }

public class GameManager : MonoBehaviour {

    public GameState state;
    [SerializeField]
    private BackgroundController _backgroundController;
    [SerializeField]
    private GameFieldController _gameFieldController;

    public event Action OnEscapeTap;

    GUIManager _guiManager;
    GameAdsManager _adsManager;

    private int _gameCount;

    void Awake() {
        // GUIManager and GameAdsManager are looked up on this same GameObject, so both must be
        // attached next to GameManager.
        _guiManager = GetComponent<GUIManager>();
        _adsManager = GetComponent<GameAdsManager>();
    }

    void Start() {
        InitEvents();
        state = GameState.Menu;
        AudioController.PlayMusic(Sounds.TestBackground.ToString());
    }

    public void InitEvents() {
        GameCanvas gameCanvas = _guiManager.GetGameCanvas();
        ProgressBar progressBar = gameCanvas.GetProgressBar();
        Rod rod = _gameFieldController.GetRod();
        // Each rod speed step sets the progress bar's drain multiplier.
        rod.OnSpeedChanged += progressBar.SetRodSpeedCoefficient;
    }
    
    void Update() {
        if (state == GameState.Game) {
            _backgroundController.Process();
            _gameFieldController.Process();
            _guiManager.Process();
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (OnEscapeTap != null) {
                OnEscapeTap();
            }
        }

        _adsManager.Process();
    }
    
    void FixedUpdate() {
        if (state == GameState.Game) {
            _gameFieldController.FixedProcess();
        }
    }

    public void SetGameState() {
        state = GameState.Game;
        // The check follows the assignment, so it always passes and the best-game key is deleted
        // on every SetGameState call.
        if(state == GameState.Game) {
            PlayerPrefs.DeleteKey(PPKeys.IsBestGame.ToString());
        }
    }

    public void SetMenuState() {
        state = GameState.Menu;
        if (state == GameState.Game) {
            PlayerPrefs.DeleteKey(PPKeys.IsBestGame.ToString());
        }
    }

    public void ResetValues() {
        _gameFieldController.ResetValues();
        _guiManager.ResetValues();
        _backgroundController.ResetBackground();
    }

    public void CheckInterstitialTime() {
        // The count is passed by reference, so the ads manager can change it.
        _gameCount++;
        _adsManager.ShowInterstitional(ref _gameCount);
    }

    public GameFieldController GetGameField() {
        return _gameFieldController;
    }
}
