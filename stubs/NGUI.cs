// Stand-in for the NGUI widgets that the game's panels use: labels, sprites, panels, the toggle, event delegates and the position tween.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool state;

	public bool value
	{
		get { return state; }
		// Runs onChange on every set, even when the value is unchanged; NGUI's toggle runs it only
		// when the value changes.
		set
		{
			state = value;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();
	Callback callback;

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach(EventDelegate d in list)
		{
			if(d.callback == callback) return;
		}
		EventDelegate added = new EventDelegate();
		added.callback = callback;
		list.Add(added);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach(EventDelegate d in list.ToArray()) d.callback();
	}
}

public class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop }

	public Style style;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
}

public class TweenPosition : UITweener
{
	Vector3 from;
	Vector3 to;
	float duration;
	float elapsed;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.AddMissingComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		transform.localPosition = Vector3.Lerp(from, to, elapsed / duration);
		if(elapsed < duration) return;
		if(style == Style.Loop)
		{
			elapsed = 0;
		}
		else
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public static class NGUITools
{
	public static T AddMissingComponent<T>(this GameObject go) where T : Component, new()
	{
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}
}
