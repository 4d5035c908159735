/*
 * Wires the four canvases, their buttons and the game events into the screen flow. Each button
 * gets a chain of listeners that run in the order they were added: hide the current canvas, show
 * the next one, switch the GameManager state, and pause or unpause. The current canvas is learned
 * from OnStartShow, so it only changes when the next canvas actually starts to fade in. Lost games
 * and OnEscapeTap use the same chains. HideShown can turn the closing of the game canvas into a
 * delayed move to the lose screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Prototype;

public class GUIManager : MonoBehaviour 
{
	[SerializeField] private MenuCanvas _menuCanvas;
	[SerializeField] private GameCanvas _gameCanvas;
	[SerializeField] private PauseCanvas _pauseCanvas;
	[SerializeField] private LoseCanvas _loseCanvas;
	
	private BaseCanvas _currentCanvas;
	private GameManager _gameManager;
	private const string android_market_app_url = "market://details?id=";
	
	void Awake()
	{	
		_gameManager = GetComponent<GameManager>();
	}

	void Start()
	{
		// Every canvas is wired before the first Show, so OnStartShow records the menu as current.
		// Until then _currentCanvas is null.
		InitMenuCanvas();
		InitGameCanvas();
		InitPauseCanvas();
		InitLoseCanvas();
		InitOtherEvents();

		_menuCanvas.Show();
	}

	public void Process()
	{
		_gameCanvas.Process();
	}

	private void InitOtherEvents()
	{
		GameFieldController gameController = _gameManager.GetGameField();
		// HideShown is added first so it still sees the canvas that was current when the game was
		// lost.
		gameController.OnGameLost += HideShown;
		gameController.OnGameLost += _gameManager.SetMenuState;
		gameController.OnGameLost += _loseCanvas.Show;
		gameController.OnGameLost += PauseGame;

		_gameManager.OnEscapeTap += OnEscapeTap;
	}

	private void InitMenuCanvas()
	{	
		List<CustomButton> buttons = _menuCanvas.GetButtons();

		foreach (var b in buttons)
		{
			Button button = b.GetButton();

			switch (b.type)
			{
				case BType.Play:
					// Listener order matters here. HideShown still finds the menu as current,
					// because the game canvas only becomes current once its own delayed fade
					// starts.
					button.onClick.AddListener(AchivmentsManager.ResetUntouchableCounter);
					button.onClick.AddListener(UnpauseGame);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_gameCanvas.Show);
					button.onClick.AddListener(_gameManager.SetGameState);
					break;
				case BType.Medals:
					button.onClick.AddListener(() => { print("ShowAchivmentsUI"); Social.ShowAchievementsUI(); });
					break;
				case BType.Rate:
					button.onClick.AddListener(RateApplication);
					break;
				case BType.Settings:
					break;
				case BType.Ranks:
					button.onClick.AddListener(() => { print("ShowLeaderboardUI"); Social.ShowLeaderboardUI(); });
					break;
			}
		}
		_menuCanvas.OnStartShow += _menuCanvas.UpdateCanvasComponents;
		_menuCanvas.OnStartShow += SetCurrentWindow;
	}

	private void InitGameCanvas()
	{
		List<CustomButton> buttons = _gameCanvas.GetButtons();
		ProgressBar progressBar = _gameCanvas.GetProgressBar();

		foreach (var b in buttons)
		{
			Button button = b.GetButton();
			switch (b.type)
			{
				case BType.Pause:
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_pauseCanvas.Show);
					button.onClick.AddListener(_gameManager.SetMenuState);
					button.onClick.AddListener(PauseGame);
					break;
			}
		}

		// An emptied progress bar closes the game canvas through HideShown, which may then take
		// the delayed lose path.
		progressBar.OnProgressBarEmpty += HideShown;
		_gameCanvas.OnStartShow += SetCurrentWindow;
	}

	private void InitPauseCanvas()
	{
		List<CustomButton> buttons = _pauseCanvas.GetButtons();

		foreach (var b in buttons)
		{
			Button button = b.GetButton();

			switch (b.type)
			{
				case BType.Resume:
					button.onClick.AddListener(UnpauseGame);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_gameCanvas.Show);
					button.onClick.AddListener(_gameManager.SetGameState);
					break;
				case BType.Restart:
					button.onClick.AddListener(AchivmentsManager.ResetUntouchableCounter);
					button.onClick.AddListener(UnpauseGame);
					button.onClick.AddListener(_gameManager.ResetValues);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_gameCanvas.Show);
					button.onClick.AddListener(_gameManager.SetGameState);
					break;
				case BType.Home:
					button.onClick.AddListener(_gameManager.ResetValues);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_menuCanvas.Show);
					break;
				case BType.Settings:
					break;
				case BType.NoAds:
					break;
			}
		}

		_pauseCanvas.OnStartShow += _pauseCanvas.UpdateCanvasComponents;
		_pauseCanvas.OnStartShow += SetCurrentWindow;
	}

	private void InitLoseCanvas()
	{
		List<CustomButton> buttons = _loseCanvas.GetButtons();

		foreach (var b in buttons)
		{
			Button button = b.GetButton();

			switch (b.type)
			{
				case BType.LikeUs:
					button.onClick.AddListener(GoFacebook);
					break;
				case BType.Restart:
				case BType.TapRestart:
					button.onClick.AddListener(AchivmentsManager.ResetUntouchableCounter);
					button.onClick.AddListener(UnpauseGame);
					button.onClick.AddListener(_gameManager.ResetValues);
					button.onClick.AddListener(_gameManager.CheckInterstitialTime);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_gameCanvas.Show);
					button.onClick.AddListener(_gameManager.SetGameState);
					break;
				case BType.Home:
					button.onClick.AddListener(_gameManager.ResetValues);
					button.onClick.AddListener(_gameManager.CheckInterstitialTime);
					button.onClick.AddListener(HideShown);
					button.onClick.AddListener(_menuCanvas.Show);	
					break;
				case BType.Share:
					break;
				case BType.NoAds:
					break;
			}
		}
		_loseCanvas.OnStartShow += _loseCanvas.UpdateCanvasComponents;
		_loseCanvas.OnStartShow += SetCurrentWindow;
	}

	private void OnEscapeTap()
	{
		// Escape is ignored during any fade and during the Untouchable delay before the lose
		// screen. It also relies on _currentCanvas having been set by an earlier OnStartShow.
		if (_currentCanvas.visibility == VisibilityState.InProcess || _gameManager.state == GameState.Untouchable) 
		{
			return;
		}

		switch (_currentCanvas.type)
		{
			case GUIWindow.Menu:
				Application.Quit();
				break;
			case GUIWindow.Game:
				HideShown();
				_pauseCanvas.Show();
				_gameManager.SetMenuState();
				PauseGame();
				break;
			case GUIWindow.Pause:
				UnpauseGame();
				HideShown();
				_gameCanvas.Show();
				_gameManager.SetGameState();
				break;
			case GUIWindow.Lose:
				_gameManager.ResetValues();
				HideShown();
				_menuCanvas.Show();
				break;
		}
	}

	private void GoFacebook()
	{
		string fbLink = "https://www.facebook.com/ExampleGamePage";

		Application.OpenURL(fbLink);
	}

	private void RateApplication()
	{
		// The application identifier is appended to the market details prefix to build the store
		// URL. An empty identifier only logs an error.
		string app_alias = GetAppAlias();
		
		if (!string.IsNullOrEmpty(app_alias))
		{
			string app_url = GetAppMarketURL(app_alias);
			Debug.Log ("RateMeDialogue: open URL=" + app_url);
			Application.OpenURL (app_url);
		}
		else
		{
			Debug.LogError ("RateMeDialogue: package_name is empty");
		}

	}
	private string GetAppAlias()
	{
		return GetBundleID();
	}
	private string GetAppMarketURL(string app_alias)
	{
		return android_market_app_url + app_alias;
	}
	private string GetBundleID()
	{
		return Application.identifier;
	}

	public void ResetValues()
	{
		CounterPoint counter = _gameCanvas.GetCounterPoint();
		ProgressBar progressBar = _gameCanvas.GetProgressBar();

		counter.ResetValues();
		progressBar.ResetValues();
	}

	private void HideShown()
	{
		// Only the game canvas can lead into the lose path; any other current canvas is simply
		// hidden.
		if (_currentCanvas == _gameCanvas)
		{
			ProgressBar progressBar = _gameCanvas.GetProgressBar();

			// With the bar in the None state, the manager enters Untouchable, the pause button is
			// hidden and play is paused. When the delayed call (delay argument 2) runs, play is
			// unpaused, every canvas is hidden, the lose canvas is shown and play is paused again.
			if (progressBar.state == ProgressBarState.None)
			{
				_gameManager.state = GameState.Untouchable;
				_gameCanvas.SetButtonsActive(false);
				PauseManager.SetPause(true);
				DelayedCallHandler.DelayedCall(() => {
				PauseManager.SetPause(false);
				HideCanvases();
				_gameCanvas.SetButtonsActive(true);
				_gameManager.SetMenuState();
				_loseCanvas.Show();
				PauseGame();}, 2);
			}
			else
			{
				HideCanvases();
			}
		}
		else
		{
			HideCanvases();
		}
	}

	private void HideCanvases()
	{
		// Only canvases that are fully Shown are hidden here. One that is still fading is left
		// alone, since Hide would ignore it anyway.
		if (_menuCanvas.visibility == VisibilityState.Shown)
		{
			_menuCanvas.Hide();
		}
		if (_gameCanvas.visibility == VisibilityState.Shown)
		{
			_gameCanvas.Hide();
		}
		if (_pauseCanvas.visibility == VisibilityState.Shown)
		{
			_pauseCanvas.Hide();
		}
		if (_loseCanvas.visibility == VisibilityState.Shown)
		{
			_loseCanvas.Hide();
		}
	}

	/// <summary>
	/// Subscribed to every canvas's OnStartShow, so the current canvas is the one whose show fade
	/// began most recently.
	/// </summary>
	private void SetCurrentWindow(BaseCanvas canvas)
	{
		_currentCanvas = canvas;
	}

	private void PauseGame()
	{
		PauseManager.SetPause(true);
	}

	private void UnpauseGame()
	{
		PauseManager.SetPause(false);
	}

	public GameCanvas GetGameCanvas()
	{
		return _gameCanvas;
	}
}
