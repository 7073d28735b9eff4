/*
 * Shrinks this object to zero scale over 0.25 seconds once the maze manager's destination is cell
 * (1,1), playing an implode effect at height 3. After the shrink it waits until the current
 * position differs from (1,1), then restores full scale and rearms.
 */
using UnityEngine;
using PBUtils;

public class ShrinkCheese : MonoBehaviour 
{
	private const float TimeLimit = 0.25f;

	public MazeManager mazeManager;

	private bool isShrinking;
	private float elapsedTime;
	private Vector3 localScale;

	// Use this for initialization
	void Start () 
	{
		localScale = Vector3.one;
		isShrinking = false;
		elapsedTime = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isShrinking)
		{
			if(elapsedTime < TimeLimit)
			{
				// Time is added before the lerp, so the last step reaches t of 1 or more, and Lerp
				// clamps that to exactly zero scale.
				elapsedTime += Time.deltaTime;
			
				localScale = Vector3.Lerp(Vector3.one, Vector3.zero, elapsedTime / TimeLimit);
				this.transform.localScale = localScale;
			}
			else
			{
				if(mazeManager.currentPosition != Vector2.one)
				{
					isShrinking = false;
					elapsedTime = 0;
					this.transform.localScale = Vector3.one;
				}
			}
		}
		else
		{
			if(mazeManager.currentDestination == Vector2.one)
			{
				isShrinking = true;
				elapsedTime = 0;
				Vector3 pos = this.transform.position;
				pos.y = 3;
				EffectManager.PlayEffect(EffectID.Implode, pos);
			}
		}
	}
}
