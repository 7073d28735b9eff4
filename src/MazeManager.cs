/*
 * Moves the player through the maze that MazeCreator builds. CreateMaze resets the player, the
 * cheese and the camera. Each Update turns a press into a destination: a flick slides to the next
 * wall, or in tap mode the tapped open cell is used. walk then moves the player one cell at a time
 * toward that destination, at InitialSpeed cells a second, along the path from a breadth-first
 * walk out of the destination. A flick made while moving is held until that way opens, and
 * reaching (1,1) during play reports GoalReached to MazeMainPanel.
 */
using UnityEngine;

public class MazeManager : MonoBehaviour
{
	public enum Directions
	{
		North,
		East,
		South,
		West,
		Stopped
	}

	public const int MazeSeedBase = 1187;

	public static bool inputOverride = false;
	public static bool UseTapControlMethod = false;

	public MazeCreator.MazeCreator mazeCreator;
	public MazePlayer mazePlayer;
	public GameObject cheese;

	public int seed;
	public bool autoSolveMaze;
	public bool dontFallDownHole;
	public float fallDistance = -2.0f;
	public float InitialSpeed = 5.0f;
	public float playerY;

	public Vector2 currentPosition;
	public Vector2 currentDestination;
	public Directions currentDirection = Directions.Stopped;

	// one cell North, East, South and West
	static readonly Vector2[] steps = { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
	private const float flickDistance = 10.0f;

	private Directions rememberedFlick = Directions.Stopped;
	private Vector3 pressPosition;
	private bool flicked;
	private float stepProgress;

	public void CreateDefaultMaze()
	{
		CreateMaze(11, 11);
	}

	public void CreateMaze(int width, int height)
	{
		// A seed of 0 makes MazeCreator use an unseeded Random, so each maze differs; any other
		// seed repeats the same maze.
		Vector2 start = mazeCreator.CreateMaze(width, height, seed);
		mazePlayer.position = start;
		currentPosition = start;
		currentDestination = start;
		currentDirection = Directions.Stopped;
		rememberedFlick = Directions.Stopped;
		stepProgress = 0;
		autoSolveMaze = false;
		// The cheese sits on cell (1,1), where carving starts and which enterCell treats as the
		// goal; subtracting displayOffset centres it as the walls are centred.
		cheese.transform.localPosition = new Vector3(1, 0.5f, 1) - mazeCreator.displayOffset;
		// the whole width of the maze on screen
		Camera.main.orthographicSize = (width + 2) * 0.5f * Screen.height / Screen.width;
	}

	void Update()
	{
		// While paused nothing runs, not even the walk, so the player stops mid-step.
		if(MazeMainPanel.instance != null && MazeMainPanel.CurrentGameState() == MazeMainPanel.GameState.GamePaused)
		{
			return;
		}

		if(Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
			flicked = false;
			// In tap mode the press itself picks the destination, and drags are never read as
			// flicks.
			if(UseTapControlMethod)
			{
				TARGET_handleMouseDown(false);
			}
		}
		else if(Input.GetMouseButton(0) && !flicked && !UseTapControlMethod && takesInput())
		{
			Vector3 drag = Input.mousePosition - pressPosition;
			// The drag is in pixels, measured as the sum of its x and y sizes, and the larger axis
			// picks the way: a drag of (8, -5) sums to 13, which is over 10, and goes East.
			if(Mathf.Abs(drag.x) + Mathf.Abs(drag.y) > flickDistance)
			{ // one flick a press
				flicked = true;
				if(Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
					flick(drag.x > 0 ? Directions.East : Directions.West);
				else
					flick(drag.y > 0 ? Directions.North : Directions.South);
			}
		}

		if(autoSolveMaze)
		{
			// The goal is set again every frame, overriding any flick or tap.
			currentDestination = Vector2.one;
		}
		walk();
	}

	private bool takesInput()
	{
		if(MazeMainPanel.instance == null)
		{ // the test scene
			return true;
		}
		MazeMainPanel.GameState state = MazeMainPanel.CurrentGameState();
		return state == MazeMainPanel.GameState.MazePlaying || (state == MazeMainPanel.GameState.TutorialMode && inputOverride);
	}

	private void walk()
	{
		if(currentPosition == currentDestination)
		{
			currentDirection = Directions.Stopped;
			stepProgress = 0;
			return;
		}
		Vector2 farthest;
		// The walk out from the destination records, for each cell, its neighbour one step nearer
		// the destination, so the entry for the current cell is the next cell to enter. It is
		// redone every frame, so a new destination takes effect at once.
		Vector2 next = mazeCreator.Walk(currentDestination, out farthest)[(int)currentPosition.x, (int)currentPosition.y];
		// next minus currentPosition is one unit step, and its index in steps, ordered North,
		// East, South, West, equals the matching Directions value.
		currentDirection = (Directions)System.Array.IndexOf(steps, next - currentPosition);
		// Progress is counted in cells: at InitialSpeed 5 and 0.05 s a frame it gains 0.25,
		// entering a new cell every fourth frame, and any excess over 1 carries into the next
		// cell.
		stepProgress += Time.deltaTime * InitialSpeed;
		if(stepProgress >= 1.0f)
		{
			stepProgress -= 1.0f;
			enterCell(next);
		}
	}

	private void enterCell(Vector2 cell)
	{
		currentPosition = cell;
		mazePlayer.position = cell;
		// A held flick is used at the first cell where that way is open, and the destination
		// becomes a slide in that direction.
		if(rememberedFlick != Directions.Stopped && isOpen(cell + steps[(int)rememberedFlick]))
		{
			currentDestination = slide(cell, rememberedFlick);
			rememberedFlick = Directions.Stopped;
		}
		// When the walk stops here, a flick still held is dropped, because its way never opened
		// along the route.
		if(cell == currentDestination)
		{
			rememberedFlick = Directions.Stopped;
		}

		// Reaching (1,1) ends the level only in play mode; setting the destination to this cell
		// makes the walk stop on the next frame.
		if(cell == Vector2.one && MazeMainPanel.instance != null && MazeMainPanel.CurrentGameState() == MazeMainPanel.GameState.MazePlaying)
		{
			currentDestination = cell;
			playerY = mazePlayer.transform.localPosition.y;
			MazeMainPanel.SetGameState(MazeMainPanel.GameState.GoalReached);
		}
	}

	private void flick(Directions direction)
	{
		if(currentPosition != currentDestination)
		{ // taken at the first cell where that way is open
			rememberedFlick = direction;
		}
		else
		{
			currentDestination = slide(currentPosition, direction);
		}
	}

	// the last open cell before a wall
	private Vector2 slide(Vector2 from, Directions direction)
	{
		// Steps on until the next cell is a wall or off the grid: going East from (1,1), with
		// (2,1) and (3,1) open and (4,1) a wall, it returns (3,1).
		while(isOpen(from + steps[(int)direction]))
		{
			from += steps[(int)direction];
		}
		return from;
	}

	private bool isOpen(Vector2 cell)
	{
		return mazeCreator.IsInside(cell) && mazeCreator.GetCell(cell) != 255;
	}

	public void TARGET_handleMouseDown(bool force)
	{
		if(!force && !takesInput())
		{
			return;
		}
		Vector2 cell = getMazePositionOfMouse();
		if(isOpen(cell))
		{
			currentDestination = cell;
			rememberedFlick = Directions.Stopped;
		}
	}

	public Vector2 getMazePositionOfMouse()
	{
		// Adding displayOffset undoes the shift used to place the walls, and rounding picks the
		// nearest cell.
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition) + mazeCreator.displayOffset;
		return new Vector2(Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.z));
	}

	public static Vector3 GetNGUIPositionOfMazeCell(Vector2 cell)
	{
		MazeCreator.MazeCreator creator = FindObjectsOfType<MazeCreator.MazeCreator>()[0];
		Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(cell.x, 0.5f, cell.y) - creator.displayOffset);
		// Moves the origin of the screen point from the bottom-left corner to the screen centre.
		return new Vector3(point.x - Screen.width / 2.0f, point.y - Screen.height / 2.0f, 0);
	}

	// the tap to move toggle's onChange
	public void TapToMoveChanged()
	{
		UseTapControlMethod = UIToggle.current.value;
		// The preference is written only once MazeMainPanel.tapToMoveLoaded is true; before that,
		// the toggle changes only the static flag.
		if(MazeMainPanel.tapToMoveLoaded)
		{
			PlayerPrefs.SetInt(MazeMainPanel.kTAPTOMOVE, UseTapControlMethod ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
