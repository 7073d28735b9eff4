using System.Collections.Generic;
using UnityEngine;

namespace MazeCreator
{
	public class MazeCreator : MonoBehaviour
	{
		// the grid: a border of walls (255) around the inner cells, rooms at odd cells, 0 open, 1 visited
		public byte[,] Maze;
		public Vector3 displayOffset;
		public Vector2 CurrentTile;

		// the steps up, down, left and right, in that order
		static readonly Vector2[] steps = { new Vector2(0, 1), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(1, 0) };
		System.Random random;
		List<GameObject> walls = new List<GameObject>();

		// makes a new maze of odd width and height and returns its start, the open cell farthest from the cheese at (1,1)
		public Vector2 CreateMaze(int width, int height, int seed)
		{
			random = seed == 0 ? new System.Random() : new System.Random(seed);
			Maze = new byte[width + 2, height + 2];
			for(int x = 0; x < width + 2; x++)
			{
				for(int y = 0; y < height + 2; y++)
				{
					Maze[x, y] = 255;
				}
			}
			Maze[1, 1] = 0;
			carve(new Vector2(1, 1));

			displayOffset = new Vector3((width + 1) / 2.0f, 0, (height + 1) / 2.0f);
			foreach(GameObject wall in walls)
			{
				Destroy(wall);
			}
			walls.Clear();
			for(int x = 0; x < width + 2; x++)
			{
				for(int y = 0; y < height + 2; y++)
				{
					if(Maze[x, y] == 255)
					{
						GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
						wall.transform.parent = transform;
						wall.transform.localPosition = new Vector3(x, 0.5f, y) - displayOffset;
						walls.Add(wall);
					}
				}
			}

			Vector2 start;
			Walk(Vector2.one, out start);
			return start;
		}

		void carve(Vector2 room)
		{
			Vector2[] order = (Vector2[])steps.Clone();
			for(int i = 3; i > 0; i--)
			{
				int j = random.Next(i + 1);
				Vector2 swap = order[i];
				order[i] = order[j];
				order[j] = swap;
			}
			foreach(Vector2 step in order)
			{
				Vector2 between = room + step;
				Vector2 next = between + step;
				if(IsInside(next) && GetCell(next) == 255)
				{
					Maze[(int)between.x, (int)between.y] = 0;
					Maze[(int)next.x, (int)next.y] = 0;
					carve(next);
				}
			}
		}

		// a breadth-first walk over the open cells from 'from': for each cell reached, the cell it was reached from
		// (the next step on the way back to 'from'); 'last' is the last cell taken off the queue
		public Vector2[,] Walk(Vector2 from, out Vector2 last)
		{
			Vector2[,] cameFrom = new Vector2[Maze.GetLength(0), Maze.GetLength(1)];
			Queue<Vector2> queue = new Queue<Vector2>();
			cameFrom[(int)from.x, (int)from.y] = from;
			queue.Enqueue(from);
			last = from;
			while(queue.Count > 0)
			{
				last = queue.Dequeue();
				foreach(Vector2 next in GetExitsFromCell(last))
				{
					if(cameFrom[(int)next.x, (int)next.y] == Vector2.zero)
					{
						cameFrom[(int)next.x, (int)next.y] = last;
						queue.Enqueue(next);
					}
				}
			}
			return cameFrom;
		}

		public bool IsInside(Vector2 cell)
		{
			return cell.x >= 0 && cell.y >= 0 && cell.x < Maze.GetLength(0) && cell.y < Maze.GetLength(1);
		}

		public byte GetCell(Vector2 cell)
		{
			return Maze[(int)cell.x, (int)cell.y];
		}

		public List<Vector2> GetExitsFromCell(Vector2 cell)
		{
			List<Vector2> exits = new List<Vector2>();
			foreach(Vector2 step in steps)
			{
				if(IsInside(cell + step) && GetCell(cell + step) != 255)
				{
					exits.Add(cell + step);
				}
			}
			return exits;
		}
	}
}
