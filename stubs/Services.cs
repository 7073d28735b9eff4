// Stand-ins for the outside services: the ad network (AdManager), Game Center (GameCenterManager)
// and the particle effects (PBUtils.EffectManager). None of them is here: each logs what it was asked.
using UnityEngine;

public class AdManager
{
	public static void resetInterstitialTime() { Debug.Log("Ads: interstitial time reset"); }
	public static void showInterstitial() { Debug.Log("Ads: an interstitial was asked for, none shown"); }
}

public class GameCenterManager
{
	public static void ReportAchievementsProgress(int id, float percent, bool showsCompletionBanner) { Debug.Log("Game Center: achievement " + id + " at " + percent + "%"); }
	public static void ShowLeaderboardUI() { Debug.Log("Game Center: the leaderboard was asked for"); }
}

namespace PBUtils
{
	public enum EffectID { Implode }

	public class EffectManager
	{
		public static void PlayEffect(EffectID effect, Vector3 position) { Debug.Log("Effect: " + effect + " at " + position.x + ", " + position.y + ", " + position.z); }
	}
}
