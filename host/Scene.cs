// Unity's part: builds the scenes in code (the objects and references a scene file holds), runs the frames
// and turns the typed commands into taps, swipes and button presses.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Every simulated frame advances the engine by this fixed step, so 30 steps make one second of
	/// game time.
	/// </summary>
	public const float FrameTime = 1.0f / 30.0f;

	/// <summary>
	/// Stays null in the test-panel scene, which is how Run and Status tell the two scenes apart.
	/// </summary>
	public static MazeMainPanel mainPanel;
	public static MazeManager mazeManager;

	/// <summary>
	/// Creates a GameObject with the given name, parents it when a parent is given, and returns the
	/// added component of type T.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		if(parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Reads the file from the program's base directory, so the tutorial CSV files must sit beside
	/// the built binaries; File.ReadAllText throws if one is absent.
	/// </summary>
	static TextAsset Text(string fileName)
	{
		TextAsset asset = new TextAsset();
		asset.text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName));
		return asset;
	}

	// the camera, the maze, the rat, the cheese and the manager that moves the rat
	static void BuildMaze()
	{
		// The engine, the panel's static instance and mainPanel are cleared first, so a rebuilt
		// scene keeps no objects or references from the previous one.
		Engine.Reset();
		MazeMainPanel.instance = null;
		mainPanel = null;
		Add<Camera>("Main Camera", null).transform.localPosition = new Vector3(0, 20, 0);
		MazeCreator.MazeCreator creator = Add<MazeCreator.MazeCreator>("Maze", null);
		mazeManager = Add<MazeManager>("Maze Manager", null);
		mazeManager.mazeCreator = creator;
		mazeManager.mazePlayer = Add<MazePlayer>("Rat", null);
		// The rat and the manager share one MazeCreator, so both see the same grid.
		mazeManager.mazePlayer._creator = creator;
		ShrinkCheese cheese = Add<ShrinkCheese>("Cheese", null);
		cheese.mazeManager = mazeManager;
		mazeManager.cheese = cheese.gameObject;
	}

	public static void BuildTestPanel()
	{
		BuildMaze();
		Add<TestPanel>("Test Panel", null).mazeManager = mazeManager;
	}

	public static void BuildMain()
	{
		BuildMaze();

		UIPanel titleScreen = Add<UIPanel>("Title Screen", null);
		UILabel gameTitle = Add<UILabel>("Game Title", titleScreen.gameObject);
		UIToggle tapToMove = Add<UIToggle>("Tap To Move", titleScreen.gameObject);
		// Switching the toggle calls the manager's TapToMoveChanged, which is what the "taptomove"
		// command relies on.
		EventDelegate.Add(tapToMove.onChange, mazeManager.TapToMoveChanged);

		LevelSelectPanel levelSelect = Add<LevelSelectPanel>("Level Select", null);
		levelSelect.totalScoreLabel = Add<UILabel>("Total Score", levelSelect.gameObject);
		// One label per level, named from "Level 1" upwards, indexed from 0.
		levelSelect.levelLabels = new UILabel[MazeMainPanel.LEVELCOUNT];
		for(int i = 0; i < MazeMainPanel.LEVELCOUNT; i++)
		{
			levelSelect.levelLabels[i] = Add<UILabel>("Level " + (i + 1), levelSelect.gameObject);
		}

		LevelCompletePanel levelComplete = Add<LevelCompletePanel>("Level Complete", null);
		levelComplete.titleLabel = Add<UILabel>("Title", levelComplete.gameObject);
		levelComplete.scoreLabel = Add<UILabel>("Score", levelComplete.gameObject);
		LevelFailedPanel levelFailed = Add<LevelFailedPanel>("Level Failed", null);
		levelFailed.titleLabel = Add<UILabel>("Title", levelFailed.gameObject);

		UIPanel gamePlay = Add<UIPanel>("Game Play", null);
		UILabel timeLeft = Add<UILabel>("Time Left", gamePlay.gameObject);
		// The ticker and the TimeLeftLabel sit on the same object as the Time Left label they
		// drive.
		TimeLeftTicker ticker = timeLeft.gameObject.AddComponent<TimeLeftTicker>();
		ticker.startingColor = new Color(1, 1, 1);
		ticker.endingColor = new Color(1, 0, 0);
		timeLeft.gameObject.AddComponent<TimeLeftLabel>().timeLeftLabel = timeLeft;

		TutorialPanel tutorial = Add<TutorialPanel>("Tutorial", null);
		tutorial.singleFingerSprite = Add<UISprite>("Flick Finger", tutorial.gameObject);
		tutorial.tapFingerSprite = Add<UISprite>("Tap Finger", tutorial.gameObject);
		tutorial.middleDialog = new GameObject("Middle Dialog");
		tutorial.middleDialog.transform.parent = tutorial.transform;
		tutorial.middleLabel = Add<UILabel>("Middle Text", tutorial.middleDialog);
		tutorial.bottomDialog = new GameObject("Bottom Dialog");
		tutorial.bottomDialog.transform.parent = tutorial.transform;
		tutorial.bottomLabel = Add<UILabel>("Bottom Text", tutorial.bottomDialog);
		tutorial.tutorialFlickTextAsset = Text("TutorialFlick.csv");
		tutorial.tutorialTapTextAsset = Text("TutorialTap.csv");

		mainPanel = Add<MazeMainPanel>("UI Root", null);
		mainPanel.titleScreenPanel = titleScreen;
		mainPanel.gameTitleLabel = gameTitle;
		mainPanel.tapToMoveToggle = tapToMove;
		mainPanel.levelSelectPanel = levelSelect;
		mainPanel.levelCompletePanel = levelComplete;
		mainPanel.levelFailedPanel = levelFailed;
		mainPanel.levelPausedPanel = Add<UIPanel>("Paused", null);
		mainPanel.gamePlayPanel = gamePlay;
		mainPanel.timeLeftTicker = ticker;
		// Parented under the Time Left label's object, so it appears and disappears with it.
		mainPanel.previousTimeLabel = Add<UILabel>("Previous Time", timeLeft.gameObject);
		mainPanel.freePlayPanel = Add<FreePlayPanel>("Free Play", null);
		mainPanel.tutorialPanel = tutorial;
		mainPanel.exitArrow = new GameObject("Exit Arrow");
		mainPanel.circleOverlay = GameObject.CreatePrimitive(PrimitiveType.Cube);
		mainPanel.mazeManager = mazeManager;
		mainPanel.fallSpeed = 4.0f;
	}

	public static void Frames(float seconds)
	{
		// Stopping half a frame early keeps float rounding from adding a step: for seconds = 1/30,
		// t = 0 runs once and t = 1/30 is not below 1/60, so exactly one step; zero or negative
		// seconds run none.
		for(float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
		{
			Engine.Step(FrameTime);
		}
	}

	static void PressAt(Vector3 screenPoint, int frames)
	{
		// Holds the simulated mouse button down at one point for the given number of frames.
		Input.mousePosition = screenPoint;
		Input.mouseButton = true;
		Frames(frames * FrameTime);
	}

	static void Release()
	{
		// The release needs its own frame for the button-up to be seen.
		Input.mouseButton = false;
		Engine.Step(FrameTime);
	}

	public static void Swipe(Vector2 direction)
	{
		// Integer division, so an odd screen size rounds the centre down.
		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		PressAt(centre, 1);
		// After one frame at the centre, four frames each move 25 pixels further along the
		// direction, ending 100 pixels away, then one release frame: six frames per swipe.
		for(int i = 1; i <= 4; i++)
		{
			PressAt(centre + new Vector3(direction.x * 25 * i, direction.y * 25 * i, 0), 1);
		}
		Release();
	}

	public static void Tap(int x, int y)
	{
		// The cell's NGUI position is shifted by the screen centre to get a screen point, then
		// pressed for one frame and released on the next.
		PressAt(MazeManager.GetNGUIPositionOfMazeCell(new Vector2(x, y)) + new Vector3(Screen.width / 2, Screen.height / 2, 0), 1);
		Release();
	}

	// runs one command; false for one it does not know; a FormatException for a number it cannot read
	public static bool Run(string command)
	{
		// Empty entries are dropped, so extra spaces are ignored; a blank line is accepted and
		// does nothing.
		string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			return true;
		}
		// A missing argument becomes the empty string, which makes the number parses below throw
		// FormatException.
		string arg = words.Length > 1 ? words[1] : "";
		switch(words[0])
		{
		// Invariant culture makes "0.5" parse the same on every system locale.
		case "wait": Frames(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
		// Anything other than up, down or left, including no argument, swipes right.
		case "swipe": Swipe(arg == "up" ? new Vector2(0, 1) : arg == "down" ? new Vector2(0, -1) : arg == "left" ? new Vector2(-1, 0) : new Vector2(1, 0)); return true;
		case "tap": Tap(int.Parse(arg), int.Parse(words.Length > 2 ? words[2] : "")); return true;
		// Accepted without acting; the maze is printed by the caller.
		case "show": return true;
		}
		// Everything below drives the main scene's panels, so in the test-panel scene these
		// commands are unknown.
		if(mainPanel == null)
		{
			return false;
		}
		switch(words[0])
		{
		case "play":
		case "continue": mainPanel.LevelCompleteTapped(); break;
		// Levels are typed from 1 and passed as a 0-based index.
		case "level": mainPanel.levelSelectPanel.LevelTapped(int.Parse(arg) - 1); break;
		case "freeplay": mainPanel.FreePlayButtonTapped(); break;
		case "size": mainPanel.freePlayPanel.SizeTapped(int.Parse(arg)); break;
		case "tutorial": mainPanel.ShowTutorialTapped(); break;
		case "next": mainPanel.tutorialPanel.AdvanceTutorialStageTapped(); break;
		case "pause": mainPanel.PauseTapped(); break;
		case "retry": mainPanel.levelFailedPanel.RetryTapped(); break;
		case "title": mainPanel.showTitlePage(); break;
		case "leaderboard": mainPanel.gameCenterTapped(); break;
		// Any argument but "on", including none, turns tap-to-move off.
		case "taptomove": mainPanel.tapToMoveToggle.value = arg == "on"; break;
		default: return false;
		}
		// One frame after a panel command lets the UI react before the status is printed.
		Engine.Step(FrameTime);
		return true;
	}

	public static string Status()
	{
		StringBuilder status = new StringBuilder();
		status.Append(mainPanel == null ? "TestPanel" : mainPanel.gameState.ToString());
		status.Append("  rat " + mazeManager.currentPosition.x + "," + mazeManager.currentPosition.y);
		status.Append("  time left " + MazeMainPanel.timeRemaining.ToString("0.0"));
		// Adds the text of every enabled label with non-empty text, one per line, with its own
		// line breaks shown as " / ".
		foreach(UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if(label.enabled && label.text.Length > 0)
			{
				status.Append("\n  " + label.text.Replace("\n", " / "));
			}
		}
		return status.ToString();
	}

	// # a wall, blank open, . visited, R the rat, C the cheese; the top row first
	public static string Show()
	{
		byte[,] maze = mazeManager.mazeCreator.Maze;
		StringBuilder rows = new StringBuilder();
		// Maze is indexed [x, y]; y runs from the highest row down, so the bottom border row
		// prints last.
		for(int y = maze.GetLength(1) - 1; y >= 0; y--)
		{
			for(int x = 0; x < maze.GetLength(0); x++)
			{
				Vector2 cell = new Vector2(x, y);
				// The rat is drawn over everything, then the cheese at (1,1) whatever that cell
				// holds, then walls (255), visited cells (1), and blanks for the rest.
				rows.Append(cell == mazeManager.currentPosition ? 'R' : cell == Vector2.one ? 'C' : maze[x, y] == 255 ? '#' : maze[x, y] == 1 ? '.' : ' ');
			}
			rows.Append('\n');
		}
		return rows.ToString();
	}
}
