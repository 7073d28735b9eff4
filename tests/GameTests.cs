/*
 * Plays the main scene through the same commands the console host accepts and checks game state,
 * labels, rat position and saved PlayerPrefs. The scene, the managers and PlayerPrefs are static
 * and shared, so parallel test runs are turned off and every test rebuilds its scene first.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	MazeMainPanel main { get { return Scene.mainPanel; } }
	MazeManager manager { get { return Scene.mazeManager; } }

	/// <summary>
	/// keepPrefs rebuilds without clearing PlayerPrefs, which stands for restarting the game; the
	/// single frame lets start-up code run before any command.
	/// </summary>
	static void NewScene(bool keepPrefs = false)
	{
		if(!keepPrefs)
		{
			PlayerPrefs.DeleteAll();
		}
		Scene.BuildMain();
		Scene.Frames(Scene.FrameTime);
	}

	static void Do(string commands)
	{
		// Commas separate commands; each must be accepted, and the failing command is shown as the
		// assert message.
		foreach(string command in commands.Split(','))
		{
			Assert.True(Scene.Run(command), command);
		}
	}

	[Fact]
	public void TitlePageSolvesItsMaze()
	{
		NewScene();
		Assert.Equal("RAT MAZE", main.gameTitleLabel.text);
		// Twenty seconds leaves the title-page rat time to reach the cheese at (1,1).
		Do("wait 20");
		Assert.Equal(MazeMainPanel.GameState.TitlePage, main.gameState);
		Assert.Equal(Vector2.one, manager.currentPosition);
	}

	[Fact]
	public void LevelPlayedByTaps()
	{
		NewScene();
		// Tapping (1,1) sends the rat to the cheese cell; 0.3 s later the cheese has started to
		// shrink.
		Do("play,level 1,tap 1 1,wait 0.3");
		Assert.True(manager.cheese.transform.localScale.x < 1);
		Do("wait 8");
		Assert.True(manager.mazePlayer.transform.localPosition.y < manager.fallDistance);
		Assert.True(main.levelCompletePanel.gameObject.activeSelf);
		Assert.Contains("New Best!", main.levelCompletePanel.scoreLabel.text);
		// The saved times start with level 1's best time, then -1 for the unplayed level 2.
		Assert.StartsWith(MazeMainPanel.bestTime[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "|-1", PlayerPrefs.GetString(MazeMainPanel.kLEVELTIMES, ""));
		Do("continue");
		// Finishing level 1 unlocks level 2 with a score of 0 and leaves level 3 locked.
		Assert.Equal("Level 2: 0", main.levelSelectPanel.levelLabels[1].text);
		Assert.Equal("Level 3: locked", main.levelSelectPanel.levelLabels[2].text);
	}

	[Fact]
	public void LevelRunsOutOfTime()
	{
		NewScene();
		// Waiting 21 seconds with no input runs out level 1's time.
		Do("play,level 1,wait 21");
		Assert.Equal(MazeMainPanel.GameState.LevelFailed, main.gameState);
		Assert.Equal("Level 1: Out of Time", main.levelFailedPanel.titleLabel.text);
		Do("retry");
		Assert.Equal(MazeMainPanel.GameState.MazePlaying, main.gameState);
		// After a retry, the clock is back at level 1's full time, compared to one decimal place.
		Assert.Equal(MazeMainPanel.TimeForLevel(0), MazeMainPanel.timeRemaining, 1);
	}

	[Fact]
	public void PauseStopsTimeAndRat()
	{
		NewScene();
		Do("play,level 1,tap 1 1,wait 0.5,pause");
		float time = MazeMainPanel.timeRemaining;
		Vector2 rat = manager.currentPosition;
		Do("wait 1");
		// While paused, one second changes neither the clock nor the rat's cell; unpausing then
		// moves both.
		Assert.Equal(time, MazeMainPanel.timeRemaining);
		Assert.Equal(rat, manager.currentPosition);
		Do("pause,wait 0.5");
		Assert.True(MazeMainPanel.timeRemaining < time);
		Assert.NotEqual(rat, manager.currentPosition);
	}

	[Fact]
	public void FreePlay()
	{
		NewScene();
		Do("freeplay,size 21,wait 0.1");
		// A 21 x 21 maze adds a border on each side, giving 23 columns.
		Assert.Equal(23, manager.mazeCreator.Maze.GetLength(0));
		// Free play shows no countdown label.
		Assert.False(main.timeLeftTicker.GetComponent<UILabel>().enabled);
		Do("tap 1 1,wait 60");
		Assert.Equal("21 x 21 Maze Complete", main.levelCompletePanel.titleLabel.text);
		Do("continue");
		Assert.Equal(MazeMainPanel.GameState.FreePlay, main.gameState);
		Assert.True(main.freePlayPanel.gameObject.activeSelf);
	}

	[Fact]
	public void FlickTutorial()
	{
		NewScene();
		// Tap-to-move is switched off so the flick tutorial's swipes move the rat.
		Do("taptomove off,tutorial,next,swipe up,wait 1,swipe right,wait 2");
		Assert.StartsWith("Dead End!", main.tutorialPanel.middleLabel.text);
		Do("next,next,swipe left,wait 1.5,swipe down,wait 1");
		Assert.StartsWith("You didn't get the rat down", main.tutorialPanel.middleLabel.text);
		Do("next,wait 2,next,swipe left,swipe down,wait 1.5");
		Assert.Equal(new Vector2(3, 5), manager.currentPosition);
		Do("next,swipe right,wait 1,swipe down,wait 1,swipe left,wait 1,swipe up,wait 1,swipe left,wait 1,swipe down,wait 1,swipe left,wait 1");
		Assert.Equal("Tutorial Complete", main.tutorialPanel.middleLabel.text);
		Do("next");
		Assert.Equal(MazeMainPanel.GameState.TitlePage, main.gameState);
	}

	[Fact]
	public void TapTutorial()
	{
		NewScene();
		Do("tutorial,next,tap 1 7,wait 1,tap 3 7,wait 1,next,tap 4 5,wait 1,next,tap 1 1,wait 4");
		Assert.Equal("Tutorial Complete", main.tutorialPanel.middleLabel.text);
		Do("next");
		Assert.Equal(MazeMainPanel.GameState.TitlePage, main.gameState);
	}

	[Fact]
	public void TapToMoveSettingIsKept()
	{
		NewScene();
		Assert.True(MazeManager.UseTapControlMethod);
		Do("taptomove off");
		NewScene(true);
		// The off setting was saved as 0 and read back by the rebuilt scene.
		Assert.Equal(0, PlayerPrefs.GetInt(MazeMainPanel.kTAPTOMOVE, 1));
		Assert.False(MazeManager.UseTapControlMethod);
	}

	[Fact]
	public void SavedBestTimeShowsAgain()
	{
		PlayerPrefs.DeleteAll();
		// A saved best time of 12.5 for level 1 must show as the previous time when the level
		// starts.
		PlayerPrefs.SetString(MazeMainPanel.kLEVELTIMES, "12.5|-1");
		NewScene(true);
		Do("play,level 1");
		Assert.True(main.previousTimeLabel.gameObject.activeInHierarchy);
		Assert.Equal("12.5", main.previousTimeLabel.text);
	}

	[Fact]
	public void TestPanelMakesItsMaze()
	{
		Scene.BuildTestPanel();
		Scene.Frames(Scene.FrameTime);
		// The test panel's maze is 23 cells high, border included.
		Assert.Equal(23, manager.mazeCreator.Maze.GetLength(1));
	}
}
