using UnityEngine;

public class TestPanel : MonoBehaviour {

	public MazeManager mazeManager;

	// Use this for initialization
	void Start () {
		// Builds a 21 by 21 maze as soon as the panel starts.
		mazeManager.CreateMaze(21,21);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
