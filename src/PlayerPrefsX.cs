/*
 * Saves arrays and Vector3 values in PlayerPrefs by joining the elements into one string with a
 * separator and splitting it back when read. Numbers use '|', and strings use '\n' unless a
 * separator is given; a Vector3 is stored as a three-float array. Setters refuse empty arrays and
 * return false when storing throws. Plain getters return an empty array for a missing key, while
 * the overloads with defaults return defaultSize copies of defaultValue.
 */
using UnityEngine;
using System;
using System.Text;
using UnityScript.Lang;

// Custom class to save more PlayerPrefs types:
// - Vector3
// - Arrays (int[], float[], string[])
[System.Serializable]
public class PlayerPrefsX : MonoBehaviour
{
	public static bool SetVector3 (string key, Vector3 vector)
	{
		return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
	}

	public static Vector3 GetVector3 (string key)
	{
		float[] arr = GetFloatArray(key);
		// A missing key or fewer than three stored values gives Vector3.zero.
		return arr.Length >=3 ? new Vector3 (arr[0], arr[1], arr[2]) : Vector3.zero;
	}

	public static bool SetIntArray (string key, int[] intArray)
	{
		// An empty array is not written, so a value stored earlier stays in place.
		if(intArray.Length == 0)
			return false;

		// The last element is appended after the loop so that no trailing separator is written;
		// {3,0,1} becomes "3|0|1".
		var sb = new StringBuilder();
		var i = 0;
		while (i < intArray.Length-1)
		{
			sb.Append(intArray[i]).Append("|");
			i++;
		}
		sb.Append(intArray[i]);
		try {
			PlayerPrefs.SetString(key, sb.ToString());
		}catch (Exception) {
			return false;
		}
		return true;
	}

	public static int[] GetIntArray (string key)
	{
		if(PlayerPrefs.HasKey(key))
		{
			var stringArray = PlayerPrefs.GetString(key).Split('|');
			var intArray = new int[stringArray.Length];
			for(var i = 0; i < stringArray.Length; i++)
				intArray[i] = UnityBuiltins.parseInt(stringArray[i]);
			return intArray;
		}

		return new int[0];
	}

	/// <summary>
	/// Defaults apply only when the key is absent; a stored array is returned even if its length
	/// differs from defaultSize.
	/// </summary>
	public static int[] GetIntArray (string key, int defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key))
			return GetIntArray(key);

		var intArray = new int[defaultSize];
		for(var i = 0; i < defaultSize; i++)
			intArray[i] = defaultValue;

		return intArray;
	}

	public static bool SetFloatArray (string key, float[] floatArray)
	{
		if(floatArray.Length == 0)
			return false;

		var sb = new StringBuilder();
		var i = 0;
		while (i < floatArray.Length-1)
		{
			sb.Append(floatArray[i]).Append("|");
			i++;
		}
		sb.Append(floatArray[i]);
		try {
			PlayerPrefs.SetString(key, sb.ToString());
		}catch (Exception) {
			return false;
		}
		return true;
	}

	public static float[] GetFloatArray (string key)
	{
		if(PlayerPrefs.HasKey(key))
		{
			var stringArray = PlayerPrefs.GetString(key).Split('|');
			var floatArray = new float[stringArray.Length];
			for(var i = 0; i < stringArray.Length; i++)
				floatArray[i] = UnityBuiltins.parseFloat(stringArray[i]);
			return floatArray;
		}

		return new float[0];
	}

	public static float[] GetFloatArray (string key, float defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key))
			return GetFloatArray(key);

		var floatArray = new float[defaultSize];
		for(var i = 0; i < defaultSize; i++)
			floatArray[i] = defaultValue;

		return floatArray;
	}

	/// <summary>
	/// An element that contains the separator splits into more elements when read back.
	/// </summary>
	public static bool SetStringArray(string key, string[] stringArray, char separator)
	{
		if(stringArray.Length == 0)
			return false;
		try
		{
			PlayerPrefs.SetString(key, String.Join(separator.ToString(), stringArray));
		} catch(Exception) {
			return false;
		}
		return true;
	}

	public static bool SetStringArray(string key, string[] stringArray)
	{
		return SetStringArray(key, stringArray, '\n');
	}

	public static string[] GetStringArray(string key, char separator)
	{
		if(PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split(separator);
		return new string[0];
	}

	public static string[] GetStringArray(string key)
	{
		if(PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split('\n');
		return new string[0];
	}

	public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split(separator);

		var stringArray = new string[defaultSize];
		for(var i = 0; i < defaultSize; i++)
			stringArray[i] = defaultValue;

		return stringArray;
	}

	public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
	{
		return GetStringArray(key, '\n', defaultValue, defaultSize);
	}
}
