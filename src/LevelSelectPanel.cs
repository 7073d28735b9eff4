/*
 * Lists each level as its best score or as locked, shows the total score above them, and starts a
 * tapped level only if it is open.
 */
using UnityEngine;

public class LevelSelectPanel : MonoBehaviour
{
	public UILabel totalScoreLabel;
	public UILabel[] levelLabels;

	public void execute()
	{
		MazeMainPanel.CalculateTotalScore();
		totalScoreLabel.text = "Total Score: " + MazeMainPanel.totalScore;
		for(int level = 0; level < levelLabels.Length; level++)
		{
			if(isOpen(level))
				levelLabels[level].text = "Level " + (level + 1) + ": " + MazeMainPanel.ScoreForTimeLeft(MazeMainPanel.bestTime[level]);
			else
				levelLabels[level].text = "Level " + (level + 1) + ": locked";
		}
	}

	// the first level, or one whose previous level has been completed
	private bool isOpen(int level)
	{
		// A best time above zero marks a level as completed, so level 3 opens once level 2 has
		// one. Level 0 is tested first, so index -1 is never read.
		return level == 0 || MazeMainPanel.bestTime[level - 1] > 0.0f;
	}

	public void LevelTapped(int level)
	{
		if(isOpen(level))
		{
			MazeMainPanel.StartLevel(level);
		}
	}
}
