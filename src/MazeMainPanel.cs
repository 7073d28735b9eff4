/*
 * Runs a maze game's screens as one state machine. One active instance shows a single panel at a
 * time through hideAllPanels, and each frame Update dispatches on gameState to the countdown,
 * falling-ball, or tutorial logic. StartLevel derives a level's maze size, seed and time limit
 * from its zero-based index. updateMazePlaying counts the timer down to a failure at zero, and in
 * the GoalReached state updateGoalReached drops the ball, then shows the completion panel, updates
 * best times and reports achievements. Best remaining times persist in PlayerPrefs as a
 * '|'-separated string, loaded in Awake and saved after each level win. Static members reach the
 * instance, so they need Awake to have run first.
 */
#define UNITY_ANDROID

using System.Collections;
using UnityEngine;

public class MazeMainPanel : MonoBehaviour
{

	/// <summary>
	/// PlayerPrefs key for the tap-to-move toggle; Start reads it with a default of 1, so it starts
	/// on.
	/// </summary>
	public const string kTAPTOMOVE = "kTTM";

	public enum GameState
	{
		TitlePage,
		LevelSelect,
		MazePlaying,
		LevelFailed,
		GoalReached,
		WaitForTap,
		GamePaused,
		FreePlay,
		TutorialMode,
		COUNT
	}

	/// <summary>
	/// Set by the first Awake only; every static helper dereferences it and throws a
	/// NullReferenceException if called before then.
	/// </summary>
	public static MazeMainPanel instance;
	
	public const int SFX_FLICKBALL = 0;
	public const int SFX_HITWALL = 1;
	public const int SFX_MAZECOMPLETE = 2;

	// LEVEL DEFINITIONS
	public const int LEVELCOUNT = 100;
	public const int LEVELSPERROW = 5;
	/// <summary>
	/// 100 / 5 gives 20 rows, which TimeForLevel also uses as its base time term.
	/// </summary>
	public const int LEVELROWS = (LEVELCOUNT / LEVELSPERROW);

	// PANEL REFERENCES
	public LevelSelectPanel levelSelectPanel;
	public LevelCompletePanel levelCompletePanel;
	public LevelFailedPanel levelFailedPanel;
	public UIPanel levelPausedPanel;
	public UIPanel gamePlayPanel;
	public UIPanel titleScreenPanel;
	public FreePlayPanel freePlayPanel;
	public TutorialPanel tutorialPanel;
	
	public UILabel gameTitleLabel;
	public UILabel debugLabel;
	public UILabel otherGameTitle;
	public UIToggle tapToMoveToggle;
	public GameObject exitArrow;
	
	public static string DebugLabel
	{ 
		get { return instance.debugLabel.text; }
		set { instance.debugLabel.text = value; }
	}
	
	public MazeManager mazeManager;
	public TimeLeftTicker timeLeftTicker;
	public UILabel previousTimeLabel;
	public float fallSpeed;

	// CURRENT MODE VARS
	public static float timeRemaining;
	public static int currentLevel;
	public static int currentScore;
	public static int previousScore;
	public static int totalScore;
	public static int previousTotalScore;
	public static bool inFreePlayMode = false;
	public static bool tapToMoveLoaded = false;
	
	public const string kLEVELTIMES = "kLT";
	/// <summary>
	/// Best remaining time per zero-based level. StartLevel shows a previous time only for entries
	/// above zero, and CalculateTotalScore treats a negative entry as the end of the run of scored
	/// levels.
	/// </summary>
	public static float[] bestTime = new float[LEVELCOUNT];
	
	// CIRCLE WIPE VARS
	public GameObject circleOverlay;
	/// <summary>
	/// -1 means the "_Cutoff" property ID has not been looked up yet; showCircleOverlay fills it in
	/// on first use.
	/// </summary>
	private int shaderCutoffID;

	public GameState gameState;
	
	void Awake ()
	{
		// ensure singleton
		if(instance == null)
		{ 
			instance = this;
		}
		else
		{
			Debug.LogWarning("Instance already exists!");
		}


		// load times
		string saveString = PlayerPrefs.GetString(kLEVELTIMES, "0.0");
		// Uses the same '|' separator and length that updateGoalReached writes back.
		bestTime = PBInfo.ArrayFromString<float>(saveString, '|', LEVELCOUNT, -1);

		shaderCutoffID = -1;

		if(!GameGlobal.firstRun)
		{
			AdManager.resetInterstitialTime();
		}

		// A zero timer means no countdown, because updateMazePlaying only ticks while the value is
		// positive.
		timeRemaining = 0.0f;
	}

	// Use this for initialization
	void Start ()
	{
		gameTitleLabel.text = PBProjectProperties.AppTitle.ToUpper();
		if(otherGameTitle != null)
		{
			otherGameTitle.text = gameTitleLabel.text;
			otherGameTitle.color = gameTitleLabel.color;
		}

		if(tapToMoveToggle != null)
		{
			bool tapToMove = PlayerPrefs.GetInt(kTAPTOMOVE, 1) == 1;
			tapToMoveLoaded = true;
			Debug.Log("Loaded value: "+tapToMove);
			tapToMoveToggle.value = tapToMove;
		}

		if(circleOverlay != null)
		{ // hide the circle wipe
			circleOverlay.SetActive(false);
		}


		showTitlePage(true);
	}
	
	public void showTitlePage(bool firstTime = false)
	{
		hideAllPanels();
		MazeManager.inputOverride = false;
		inFreePlayMode = false;
		mazeManager.seed = 0;
		mazeManager.CreateDefaultMaze();
		
		titleScreenPanel.gameObject.SetActive(true);
		mazeManager.autoSolveMaze = true;
		
		gameState = GameState.TitlePage;
		exitArrow.SetActive(true);
		// On the first call from Start, the circle wipe waits 0.25 s and then runs for 0.5 s;
		// later returns to the title may show an interstitial instead.
		if(!firstTime)
		{ // sometimes it shows the interstitial
			AdManager.showInterstitial();
		}
		else
		{
			showCircleOverlay(Vector2.zero, 0.5f, 0.25f);
		}
	}
	
	void alertDone(int result)
	{
		
	}
	
	public static void ShowCircleOverlay(Vector2 pos, float duration, float delay = 0)
	{
		instance.showCircleOverlay(pos, duration, delay);
	}
	
	void showCircleOverlay(Vector2 pos, float duration, float delay = 0)
	{
		if(circleOverlay == null)
		{ // don't use this
			return;
		}
		if(shaderCutoffID == -1)
		{
			shaderCutoffID = Shader.PropertyToID("_Cutoff");
		}
		circleOverlay.transform.localPosition = new Vector3(
			pos.x, pos.y, 
			circleOverlay.transform.localPosition.z);
		circleOverlay.SetActive(true);
		// Resetting the cutoff to 0 before the coroutine starts keeps the previous wipe's end
		// value from showing during the delay.
		circleOverlay.renderer.material.SetFloat(shaderCutoffID, 0.0f);
		StartCoroutine(updateCutoff(duration, delay));
	}

	/// <summary>
	/// Ramps the material cutoff from 0 toward 1 and then hides the overlay. A non-positive
	/// duration becomes 1 to avoid dividing by zero. With a duration of 0.5 at 60 fps, it sets
	/// about 30 frames of values 0, 0.033, 0.067 and so on; the loop exits once elapsed time passes
	/// duration, so the last value set can be just under 1.
	/// </summary>
	IEnumerator updateCutoff(float duration, float delay)
	{
		if(duration <= 0.0f)
		{
			duration = 1.0f;
		}
		if(delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float elapsedTime = 0.0f;
		float cutoff = 0.0f;
		while(elapsedTime <= duration)
		{
			cutoff = elapsedTime / duration;
			circleOverlay.renderer.material.SetFloat(shaderCutoffID, cutoff);
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		circleOverlay.SetActive(false);
	}
	
	/// <summary>
	/// Callers switch everything off first and then enable the one panel they need.
	/// </summary>
	void hideAllPanels()
	{
		tutorialPanel.gameObject.SetActive(false);
		freePlayPanel.gameObject.SetActive(false);
		levelCompletePanel.gameObject.SetActive(false);
		levelFailedPanel.gameObject.SetActive(false);
		levelPausedPanel.gameObject.SetActive(false);
		gamePlayPanel.gameObject.SetActive(false);
		titleScreenPanel.gameObject.SetActive(false);
		levelSelectPanel.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// LevelSelect, LevelFailed, WaitForTap, GamePaused and FreePlay do no per-frame work here.
		// This is how pausing stops the timer.
		switch(gameState)
		{
		case GameState.MazePlaying:
			updateMazePlaying();
			break;
		case GameState.GoalReached:
			updateGoalReached();
			break;
		case GameState.TitlePage:
			updateTitlePage();
			break;
		case GameState.TutorialMode:
			tutorialPanel.tutorialUpdate();
			break;
		default:
			break;
		}
	}
	
	private void updateTitlePage()
	{
		
	}
	
	private void updateGoalReached()
	{
		Vector3 newPos = mazeManager.mazePlayer.transform.localPosition;
		// playerY keeps dropping even when dontFallDownHole is set, so the win check below still
		// fires; only the visible position is held still.
		mazeManager.playerY -= Time.deltaTime * fallSpeed;
		if(!mazeManager.dontFallDownHole)
		{
			newPos.y = mazeManager.playerY;
			mazeManager.mazePlayer.transform.localPosition = newPos;
		}
		
		if(mazeManager.playerY < mazeManager.fallDistance)
		{ //winner
			if(inFreePlayMode)
			{
				levelCompletePanel.execute();
				levelCompletePanel.gameObject.SetActive(true);
				SetGameState(MazeMainPanel.GameState.WaitForTap);
								
				// Achievement ids 3, 4 and 5 correspond to the free-play maze sizes 11, 21 and 31.
				if(FreePlayPanel.mazeSize == 11)
				{
					GameCenterManager.ReportAchievementsProgress(3, 100.0f, false);
				}
				else if(FreePlayPanel.mazeSize == 21)
				{
					GameCenterManager.ReportAchievementsProgress(4, 100.0f, false);
				}
				else if(FreePlayPanel.mazeSize == 31)
				{
					GameCenterManager.ReportAchievementsProgress(5, 100.0f, false);
				}
			}
			else
			{
				// Times are compared by their scores. For example, 12.34 s left truncates to 123
				// tenths and scores 615, which must beat the previousScore taken from the stored
				// best at level start.
				currentScore = ScoreForTimeLeft(timeRemaining);
				if(currentScore > previousScore)
				{ // get the new best time
					bestTime[currentLevel] = timeRemaining;
				}
				levelCompletePanel.execute();
				levelCompletePanel.gameObject.SetActive(true);
				SetGameState(GameState.WaitForTap);


				// Levels are zero-based, so 9, 49 and 89 are the tenth, fiftieth and ninetieth
				// levels.
				if(currentLevel == 9)
				{
					GameCenterManager.ReportAchievementsProgress(0, 100.0f, false);
				}
				else if(currentLevel == 49)
				{
					GameCenterManager.ReportAchievementsProgress(1, 100.0f, false);
				}
				else if(currentLevel == 89)
				{
					GameCenterManager.ReportAchievementsProgress(2, 100.0f, false);
				}


				// save times
				string saveString = PBInfo.StringFromArray<float>(bestTime, '|');
				PlayerPrefs.SetString(kLEVELTIMES, saveString);
				PlayerPrefs.Save();
			}			
		}
	}
	
	public void FreePlayButtonTapped()
	{
		hideAllPanels();
		
		freePlayPanel.gameObject.SetActive(true);
		SetGameState(MazeMainPanel.GameState.FreePlay);
		
		PBInfo.LogEvent("FreePlayButtonTapped");
	}
	
	public void LevelCompleteTapped()
	{
		PBInfo.LogEvent("LevelCompleteTapped");
		hideAllPanels();
		
		// Free play returns to the size picker, while level mode returns to level select.
		if(inFreePlayMode)
		{
			FreePlayButtonTapped();
		}
		else
		{
			levelSelectPanel.gameObject.SetActive(true);
			levelSelectPanel.execute();
		}
		AdManager.showInterstitial();
	}

	IEnumerator showInterstitialAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
	}
	
	public void ShowTutorialTapped()
	{
		hideAllPanels();
		
		SetGameState(MazeMainPanel.GameState.TutorialMode);
		
		PBInfo.LogEvent("ShowTutorialTapped");
		mazeManager.seed = 1;
		mazeManager.CreateMaze(7, 7);
		tutorialPanel.tutorialStart();
		tutorialPanel.gameObject.SetActive(true);
	}
	
	public void PauseTapped()
	{
		// Toggles between playing and paused; any other state ignores the tap.
		if(CurrentGameState() == GameState.MazePlaying)
		{
			SetGameState(GameState.GamePaused);
			levelPausedPanel.gameObject.SetActive(true);
		}
		else if(CurrentGameState() == GameState.GamePaused)
		{
			SetGameState(GameState.MazePlaying);
			levelPausedPanel.gameObject.SetActive(false);
		}
	}
	
	private void updateMazePlaying()
	{	
		// only update the timer in level mode
		if(timeRemaining > 0.0f)
		{
			timeRemaining -= Time.deltaTime;
			timeLeftTicker.timeRemaining = timeRemaining;
			if(timeRemaining <= 0.0f)
			{ // MazePlaying => LevelFailed
				SetGameState(GameState.LevelFailed);
				levelFailedPanel.gameObject.SetActive(true);
				levelFailedPanel.execute();
			}
		}		
	}
	
	public void startFreePlayLevel()
	{
		// Seed 0 is the same seed the title page uses.
		instance.mazeManager.seed = 0;	
		instance.mazeManager.CreateMaze(FreePlayPanel.mazeSize, FreePlayPanel.mazeSize);
		
		hideAllPanels();
		timeRemaining = 0.0f;
		previousTimeLabel.gameObject.SetActive(false);
		
		gamePlayPanel.gameObject.SetActive(true);
		inFreePlayMode = true;
		
		SetGameState(MazeMainPanel.GameState.MazePlaying);

		GameGlobal.IncrementEvent("MazeLevels", "FreeSize:"+FreePlayPanel.mazeSize);
	}
	
	public static void StartLevel(int level)
	{ // level selected
		inFreePlayMode = false;
		currentLevel = level;
		currentScore = 0;
		int mazeSize = MazeSizeForLevel(level);
		
		instance.mazeManager.seed = SeedForLevel(level);
		instance.mazeManager.CreateMaze(mazeSize, mazeSize);
		
		instance.levelSelectPanel.gameObject.SetActive(false);
		timeRemaining = TimeForLevel(level);


		// bestTime is indexed directly, so level must be in 0..LEVELCOUNT-1.
		float prevBest = bestTime[currentLevel];
		if(prevBest > 0.0f)
		{
			instance.previousTimeLabel.gameObject.SetActive(true);
			instance.previousTimeLabel.text = prevBest.ToString("N1");
		}
		else
		{
			instance.previousTimeLabel.gameObject.SetActive(false);
		}


		instance.gamePlayPanel.gameObject.SetActive(true);
		// An unplayed entry of -1 gives (int)(-10) * 5 = -50, which Mathf.Max clamps to 0, so any
		// positive finish counts as a new best.
		previousScore = ScoreForTimeLeft(prevBest);
		CalculateTotalScore();
		// Snapshot of the total before this attempt changes any best time.
		previousTotalScore = totalScore;
		
		SetGameState(MazeMainPanel.GameState.MazePlaying);

		if(PBProjectProperties.CheatMode)
		{
			instance.mazeManager.autoSolveMaze = true;
		}

		// The analytics event reports the one-based level number.
		GameGlobal.IncrementEvent("MazeLevels", "Level:"+(level+1));
	}

	public void gameCenterTapped()
	{
		GameCenterManager.ShowLeaderboardUI();
	}
	
	public static GameState CurrentGameState()
	{
		return instance.gameState;
	}
	
	public static void SetGameState(GameState newState)
	{
		instance.gameState = newState;
	}
	
	/// <summary>
	/// The base grows by 5 every six levels. For example, level 13 gives 13 / 6 = 2, so (20 + 10) *
	/// 5 = 150, divided by InitialSpeed.
	/// </summary>
	public static float TimeForLevel(int level)
	{
		return (LEVELROWS+((level/6)*5)) * 5.0f / instance.mazeManager.InitialSpeed;
	}
	
	/// <summary>
	/// Remaining time is truncated to whole tenths at 5 points per tenth, so 12.34 s gives 615 and
	/// any negative time gives 0.
	/// </summary>
	public static int ScoreForTimeLeft(float timeLeft)
	{
		return (Mathf.Max(0, ((int)(timeLeft*10))*5));
	}
	
	/// <summary>
	/// Scores a run by subtracting the time taken from the level's full allowance.
	/// </summary>
	public static int ScoreForTimeTaken(float timeTaken, int level)
	{
		return ScoreForTimeLeft(TimeForLevel(level)-timeTaken);
	}
	
	/// <summary>
	/// The level + 1 factor keeps level 0 from getting seed 0, unless MazeSeedBase is 0.
	/// </summary>
	public static int SeedForLevel(int level)
	{
		return ((level+1)*MazeManager.MazeSeedBase);
	}
	
	/// <summary>
	/// Always odd and grows by 2 every eight levels. Levels 0–2 give 7, levels 3–7 are bumped from
	/// 7 to 9, levels 8–15 give 9, and level 99 gives 7 + 12 * 2 = 31.
	/// </summary>
	public static int MazeSizeForLevel(int level)
	{
		int levelOffset = level/8;
		levelOffset = 7 + (levelOffset*2);
		if((level > 2 )&& (level < 8))
		{ // add some more squares on the second row
			levelOffset += 2;
		}
		return levelOffset;
	}
	
	/// <summary>
	/// Sums from level 0 and stops at the first negative entry, so scored levels after a gap are
	/// left out.
	/// </summary>
	public static void CalculateTotalScore()
	{
		int total = 0;
		
		foreach(var time in bestTime)
		{
			if(time < 0.0f)
			{
				break;
			}
			total += ScoreForTimeLeft(time);
		}
		totalScore = total;
	}
}
