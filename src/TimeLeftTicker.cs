/*
 * Shows the remaining time with one decimal on a UILabel on the same object, fading its colour
 * from the starting colour to the ending colour as time falls from warningTimeLimit to
 * warningTimeStopLimit.
 */
using UnityEngine;

public class TimeLeftTicker : MonoBehaviour 
{
	private UILabel timeLabel;
	public Color startingColor;
	public Color endingColor;

	public float warningTimeLimit;
	public float warningTimeStopLimit;

	public float fullTime;
	float _timeRemaining;

	public float timeRemaining
	{
		get
		{
			return _timeRemaining;
		}
		set
		{
			_timeRemaining = value;
			if(value > warningTimeStopLimit)
			{
				// For example, limits of 10 and 0 with 7.5 seconds left give t = 0.75, which is
				// three quarters of the way back to the starting colour.
				timeLabel.color = Color.Lerp(endingColor, startingColor, 
				                             Mathf.Clamp01((value - warningTimeStopLimit) / (warningTimeLimit - warningTimeStopLimit)));
			}
			else
			{
				timeLabel.color = endingColor;
			}
			timeLabel.text = value.ToString("0.0");
		}
	}


	void Awake()
	{
		timeLabel = this.GetComponent<UILabel>();
		// A zero or negative full time becomes 30, and a zero or negative warning limit becomes
		// 10, before the label first shows the full time.
		if(fullTime <= 0)
		{
			fullTime = 30;
		}
		if(warningTimeLimit <= 0)
		{
			warningTimeLimit = 10;
		}

		timeRemaining = fullTime;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
