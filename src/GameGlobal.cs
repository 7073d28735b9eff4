using UnityEngine;

public class GameGlobal
{
	private const string kFIRSTRUN = "kFR";
	private static int firstRunState = -1;

	// true until the game has been started once
	public static bool firstRun
	{
		get
		{
			if(firstRunState == -1)
			{
				firstRunState = PlayerPrefs.GetInt(kFIRSTRUN, 1);
				PlayerPrefs.SetInt(kFIRSTRUN, 0);
				PlayerPrefs.Save();
			}
			return firstRunState == 1;
		}
	}

	// the analytics counter
	public static void IncrementEvent(string category, string name)
	{
		PBInfo.LogEvent(category + ": " + name);
	}
}
