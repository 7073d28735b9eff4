/*
 * Moves a player marker over a grid maze. Setting position, when a creator is assigned, writes 1
 * into that maze cell, places the transform at the cell (height 0.5) minus the creator's display
 * offset, and makes it the creator's current tile. findDestination walks one direction and stops
 * before an edge or a 255 cell, or on a cell without exactly two exits.
 */
using UnityEngine;
using MazeCreator;

public class MazePlayer : MonoBehaviour 
{
	public MazeCreator.MazeCreator _creator;
	public GameObject ballObject;
	public GameObject playerHighlight;

	private Vector2 _position;
	public Vector2 position 
	{
		get 
		{
			return _position;
		}
		set 
		{
			if(_creator != null)
			{
				_creator.Maze[(int)value.x, (int)value.y] = 1;
				this.transform.localPosition = new Vector3(value.x, 0.5f, value.y) - _creator.displayOffset;
				_creator.CurrentTile = value;
				_position = value;
			}
		}
	}

	public void hideHightlight()
	{
		if(playerHighlight != null)
		{
			playerHighlight.SetActive(false);
		}
	}

	public void showHighlight()
	{
		if(playerHighlight != null)
		{
			playerHighlight.SetActive(true);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	}
		
	private Vector2 findDestination(Vector2 direction)
	{
		Vector2 destination = _position;

		while (true)
		{
			Vector2 nextPos = destination + direction;
			if(!_creator.IsInside(nextPos) || _creator.GetCell(nextPos) == 255)
				return destination;
			if(_creator.GetExitsFromCell(nextPos).Count != 2)
				return nextPos;
			destination = nextPos;
		}
	}

	public static float Direction(float f) 
	{
        // Near-zero input gives 0 rather than Mathf.Sign's 1, so -3.2 gives -1 and 0.0 gives 0.
        if(Mathf.Approximately(f, 0)) { return 0f; }
        return Mathf.Sign(f);
    }
}
