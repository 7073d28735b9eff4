/*
 * Checks the game's rules more directly than GameTests: the seeded maze generator and the tree
 * shape of its passages, the parsing of saved strings and quoted CSV text, rat moves by swipe and
 * tap, and level locking and total score. Like GameTests, each test builds its scene first.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
	// the test scene with the tutorial's maze
	static MazeManager TutorialMaze()
	{
		Scene.BuildTestPanel();
		Scene.Frames(Scene.FrameTime);
		// Seed 1 at 7 x 7 gives the fixed maze drawn in MazeGeneration.
		Scene.mazeManager.seed = 1;
		Scene.mazeManager.CreateMaze(7, 7);
		return Scene.mazeManager;
	}

	[Fact]
	public void MazeGeneration()
	{
		MazeManager manager = TutorialMaze();
		Assert.Equal("#########\n#       #\n# # #####\n# #     #\n# ##### #\n#R#   # #\n### # # #\n#C  #   #\n#########\n", Scene.Show());

		manager.seed = 5;
		manager.CreateMaze(31, 31);
		string seeded = Scene.Show();
		// The same seed must give the same maze again.
		manager.CreateMaze(31, 31);
		Assert.Equal(seeded, Scene.Show());

		// a tree over the rooms: every room reached, and one passage fewer than rooms
		MazeCreator.MazeCreator creator = manager.mazeCreator;
		Vector2 last;
		Vector2[,] cameFrom = creator.Walk(Vector2.one, out last);
		int open = 0;
		// The 31 x 31 inside holds 16 x 16 rooms at odd cells; a tree over 256 rooms has 255
		// passages, so 511 open cells.
		for(int x = 1; x <= 31; x++)
		{
			for(int y = 1; y <= 31; y++)
			{
				if(creator.Maze[x, y] != 255) open++;
				if(x % 2 == 1 && y % 2 == 1) Assert.NotEqual(Vector2.zero, cameFrom[x, y]);
			}
		}
		Assert.Equal(2 * 16 * 16 - 1, open);
	}

	[Fact]
	public void SavedTimesAndQuotedText()
	{
		// The unreadable "x" and the two missing entries become -1, padding the array to 5.
		float[] times = PBInfo.ArrayFromString<float>("12.5|x|3", '|', 5, -1);
		Assert.Equal(new float[] { 12.5f, -1, 3, -1, -1 }, times);
		Assert.Equal("12.5|-1|3|-1|-1", PBInfo.StringFromArray<float>(times, '|'));
		Assert.Equal(new string[] { "Well, done", "" }, PBInfo.splitQuotedString("\"Well, done\",\"\"\r", ','));
	}

	[Fact]
	public void RatMoves()
	{
		MazeManager manager = TutorialMaze();
		MazeManager.UseTapControlMethod = false;
		Scene.Swipe(new Vector2(1, 0));
		Scene.Frames(1);
		Assert.Equal(new Vector2(1, 3), manager.currentPosition);

		Scene.Swipe(new Vector2(0, 1));
		Scene.Frames(1);
		Scene.Swipe(new Vector2(1, 0));
		Scene.Swipe(new Vector2(0, -1));
		Scene.Frames(1);
		Assert.Equal(new Vector2(3, 5), manager.currentPosition);

		MazeManager.UseTapControlMethod = true;
		// The test expects a tap on (2,5) to leave the rat at (3,5).
		Scene.Tap(2, 5);
		Scene.Frames(1);
		Assert.Equal(new Vector2(3, 5), manager.currentPosition);
		MazeManager.UseTapControlMethod = false;
	}

	[Fact]
	public void LevelLock()
	{
		PlayerPrefs.DeleteAll();
		Scene.BuildMain();
		Scene.Frames(Scene.FrameTime);
		Scene.Run("play");
		Scene.Run("level 2");
		// With no saved times, level 2 is locked and choosing it starts no maze.
		Assert.NotEqual(MazeMainPanel.GameState.MazePlaying, Scene.mainPanel.gameState);

		MazeMainPanel.bestTime[0] = 10;
		MazeMainPanel.bestTime[2] = 10;
		MazeMainPanel.CalculateTotalScore();
		// Level 3's time of 10 is expected not to count, so the total is the score for one time of
		// 10.
		Assert.Equal(MazeMainPanel.ScoreForTimeLeft(10), MazeMainPanel.totalScore);
	}
}
