/*
 * Static helpers used by the menus and game code: text I/O under Resources, XML to string,
 * progress fractions, mm:ss formatting, PlayerPrefs reads that store a default for a missing key,
 * a dash-joined encoding for int lists, shuffling, and a four-band colour scale. No method keeps
 * state between calls. SerializeIntList and DeserializeIntList form a round-trip pair. ShuffleList
 * relies on CheckListOrder to decide when to stop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

public class Helper : MonoBehaviour
{
	/// <summary>
	/// The name is a Resources path with no file extension, relative to a Resources folder.
	/// </summary>
	public static string ReadTextFile(string filename)
	{
		TextAsset t = (TextAsset)Resources.Load(filename);
		return t.text;
	}

	public static void WriteToTextFile(string txt, string filename)
	{
		// The path is relative to the working directory, which is the project folder in the
		// editor; false means any existing file is overwritten rather than appended to.
		StreamWriter streamWriter = new StreamWriter("Assets/Resources/" + filename, false);
		string[] lines = txt.Split('\n');
		foreach (string line in lines)
		{
			// Empty pieces, including the one after a trailing newline, are dropped, so blank
			// lines vanish from the written file.
			if (string.IsNullOrEmpty(line))
				continue;
			
			streamWriter.WriteLine(line);
		}
		streamWriter.Close();
	}

	public static string XmlToString(XmlDocument xmlDoc)
	{
		using (var stringWriter = new StringWriter())
		using (var xmlTextWriter = XmlWriter.Create(stringWriter))
		{
			xmlDoc.WriteTo(xmlTextWriter);
			// Flush pushes any buffered XML into the StringWriter before its buffer is read.
			xmlTextWriter.Flush();
			return stringWriter.GetStringBuilder().ToString();
		}
	}

	public static float GetPercent(int remain, int total) {

		if (total == 0)
			return 0.0f;
		// Returns the fraction done, not the fraction remaining: remain 25 of total 100 gives
		// (100-25)/100 = 0.75.
		return (float)(total - remain) / total;
	}

	/// <summary>
	/// Both parts are zero-padded, so 125 seconds is 2 min 5 s and shows "02:05"; minutes never
	/// roll into hours, so 3600 shows "60:00".
	/// </summary>
	public static string IntToTime(int seconds) {

		int minutes = seconds / 60;
		int remains = seconds % 60;

		string mins = minutes.ToString();
		string remain = remains.ToString();

		if (minutes < 10) {
			mins = "0" + minutes.ToString();
		}
		if (remains < 10) {
			remain = "0" + remains.ToString();
		}

		return mins + ":" + remain;
	}

	public static string getTimeString(int remain) {

		string mins = string.Empty;
		string sec = string.Empty;

        int min = remain / 60;
        int sc = remain % 60;

        if (min > 9) {
            mins = min.ToString();
        }
        else {
            mins = "0" + min.ToString();
        }
        if (sc > 9) {
            sec = sc.ToString();
        }
        else {
            sec = "0" + sc.ToString();
        }
        return mins + ":" + sec;
    }

	public static string GetString(string key, string defaultValue = "") {

		if (PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetString(key);
		}
		else {
			// A missing key is written with the default, so later reads find it stored; GetInt and
			// GetFloat below do the same.
			PlayerPrefs.SetString(key, defaultValue);
			return defaultValue;
		}
	}

	public static int GetInt(string key, int defaultvalue = 0) {

		if (PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetInt(key);
		}
		else {
			PlayerPrefs.SetInt(key, defaultvalue);
			return defaultvalue;
		}
	}

	public static float GetFloat(string key, float defaultValue = 0) {

		if (PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetFloat(key);
		}
		else {
			PlayerPrefs.SetFloat(key, defaultValue);
			return defaultValue;
		}
	}

	public static string SerializeIntList(List<int> array) {

		string serialized = string.Empty;
		for (int i = 0, j = array.Count; i < j; i++)
		{
			// Each value gets a leading dash, and the first one is cut off below: [3, -2, 5]
			// builds "-3--2-5", then becomes "3--2-5".
			serialized = serialized + "-" + array[i];
		}
		if (serialized.Length > 0)
			serialized = serialized.Substring(1);

		return serialized;
	}

	public static List<int> DeserializeIntList(string serialized) {

		// Splitting "3--2-5" on '-' gives "3", "", "2", "5"; the empty piece marks the next one as
		// negative, so the result is 3, -2, 5. An empty input gives one empty piece and so an
		// empty list.
		string[] parseResult = serialized.Split('-');
		List<int> retval = new List<int>();
		bool negative = false;
		foreach (string value in parseResult)
		{
			// an empty piece is the minus sign of the next value
			if (value.Length == 0)
			{
				negative = true;
				continue;
			}
			retval.Add(int.Parse(negative ? "-" + value : value));
			negative = false;
		}

		return retval;
	}

	public static List<int> GenerateIntList(int count) {

		List<int> retval = new List<int>();

		for (int i = 0; i < count; i++)
		{
			retval.Add(i);
		}

		return retval;
	}

	public static List<int> ShuffleList(List<int> list) {

		int count = list.Count;
		// Rounds of random swaps repeat while the list is still in ascending order, so the result
		// is not sorted. Lists of zero or one item come back untouched. The list is shuffled in
		// place and the same instance is returned.
		while (count > 1 && CheckListOrder(list))
		{
			for (int i = 0; i < count; i++)
			{
				int i1 = Random.Range(0, count);
				int i2 = Random.Range(0, count);

				int temp = list[i1];
				list[i1] = list[i2];
				list[i2] = temp;
			}
		}

		return list;
	}

	/// <summary>
	/// True when no element is greater than the one after it, which includes empty and one-item
	/// lists.
	/// </summary>
	public static bool CheckListOrder(List<int> list) {

		for (int i = 1; i < list.Count; i++)
		{
			if (list[i-1] > list[i])
				return false;
		}

		return true;
	}

	public static Color ColorByValue(float value, bool higherBetter = true) {

		if (higherBetter) {
			// The bands use strict greater-than, so 0.75 falls into the second band. A value of
			// 0.6 gives the yellow tone, and 0.25 or less gives red. With higherBetter false the
			// same bands map in reverse, so high values turn red.
			if (value > .75f)
				return new Color(0f, 1f, 0f, 1f);
			else if (value > .50f)
				return new Color(0.92f, 0.74f, 0.35f, 1f);
			else if (value > .25f)
				return new Color(1f, 0.39f, 0f, 1f);
			else
				return new Color(1f, 0f, 0f, 1f);
		}
		else {
			if (value > .75f)
				return new Color(1f, 0f, 0f, 1f);
			else if (value > .50f)
				return new Color(1f, 0.39f, 0f, 1f);
			else if (value > .25f)
				return new Color(0.92f, 0.74f, 0.35f, 1f);
			else
				return new Color(0f, 1f, 0f, 1f);
		}
	}
}
