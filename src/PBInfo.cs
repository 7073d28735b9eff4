/*
 * Converts arrays to separator-joined text and back using the invariant culture, splits a line on
 * a separator outside double quotes, and logs analytics events to the debug log.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class PBInfo
{
	// count items, each missing or unreadable one given the default
	public static T[] ArrayFromString<T>(string s, char separator, int count, T defaultValue)
	{
		// Missing and unconvertible parts both fall back to the default: "3,x" with count 3 and
		// default 0 gives [3, 0, 0], since the failed conversion of "x" is caught and the third
		// part does not exist.
		string[] parts = s.Split(separator);
		T[] items = new T[count];
		for(int i = 0; i < count; i++)
		{
			items[i] = defaultValue;
			if(i < parts.Length)
			{
				try
				{
					items[i] = (T)System.Convert.ChangeType(parts[i], typeof(T), CultureInfo.InvariantCulture);
				}
				catch(System.Exception)
				{
				}
			}
		}
		return items;
	}

	public static string StringFromArray<T>(T[] items, char separator)
	{
		string[] parts = new string[items.Length];
		for(int i = 0; i < items.Length; i++)
		{
			parts[i] = System.Convert.ToString(items[i], CultureInfo.InvariantCulture);
		}
		return string.Join(separator.ToString(), parts);
	}

	// splits outside double quotes and drops the quotes
	public static string[] splitQuotedString(string line, char separator)
	{
		List<string> parts = new List<string>();
		StringBuilder part = new StringBuilder();
		bool quoted = false;
		// A trailing carriage return is dropped. Each quote flips the quoted state and is not
		// kept, so a,"b,c" splits into a and b,c.
		foreach(char c in line.TrimEnd('\r'))
		{
			if(c == '"')
			{
				quoted = !quoted;
			}
			else if(c == separator && !quoted)
			{
				parts.Add(part.ToString());
				part.Length = 0;
			}
			else
			{
				part.Append(c);
			}
		}
		// The last part is always added, so an empty line gives one empty string.
		parts.Add(part.ToString());
		return parts.ToArray();
	}

	// the analytics call
	public static void LogEvent(string name)
	{
		Debug.Log("Event: " + name);
	}
}
