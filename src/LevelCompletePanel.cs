/*
 * Fills the level-complete labels. Free play shows only the maze size and clears the score.
 * Otherwise it shows the level number, this run's score against the previous best, and the total
 * score with its gain.
 */
using UnityEngine;

public class LevelCompletePanel : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel scoreLabel;

	public void execute()
	{
		if(MazeMainPanel.inFreePlayMode)
		{
			titleLabel.text = FreePlayPanel.mazeSize + " x " + FreePlayPanel.mazeSize + " Maze Complete";
			scoreLabel.text = "";
			return;
		}

		titleLabel.text = "Level " + (MazeMainPanel.currentLevel + 1) + " Complete";
		MazeMainPanel.CalculateTotalScore();
		string score = "Score: " + MazeMainPanel.currentScore;
		if(MazeMainPanel.currentScore > MazeMainPanel.previousScore)
			score += " New Best!";
		else
			score += " Best: " + MazeMainPanel.previousScore;
		// The gain is totalScore minus previousTotalScore; for example, 430 and 400 show "(+30)".
		scoreLabel.text = score + "\nTotal: " + MazeMainPanel.totalScore + " (+" + (MazeMainPanel.totalScore - MazeMainPanel.previousTotalScore) + ")";
	}
}
