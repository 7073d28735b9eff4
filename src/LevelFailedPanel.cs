/*
 * Shows the out-of-time title for the current level; retry hides the panel and restarts that
 * level.
 */
using UnityEngine;

public class LevelFailedPanel : MonoBehaviour
{
	public UILabel titleLabel;

	public void execute()
	{
		titleLabel.text = "Level " + (MazeMainPanel.currentLevel + 1) + ": Out of Time";
	}

	public void RetryTapped()
	{
		gameObject.SetActive(false);
		MazeMainPanel.StartLevel(MazeMainPanel.currentLevel);
	}
}
