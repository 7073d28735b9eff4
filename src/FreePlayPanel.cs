/*
 * Stores the chosen free-play maze size, then starts a free-play level.
 */
using UnityEngine;

public class FreePlayPanel : MonoBehaviour
{
	public static int mazeSize = 11;

	public void SizeTapped(int size)
	{
		mazeSize = size;
		MazeMainPanel.instance.startFreePlayLevel();
	}
}
