/*
 * Stores any serializable object in PlayerPrefs and reads it back. Save runs the object through
 * one shared BinaryFormatter and keeps the bytes as a Base64 string under the key, and Load
 * reverses those steps.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class PlayerPrefsSerializer
{
	public static BinaryFormatter bf = new BinaryFormatter();

	public static bool HasKey(string prefKey)
	{
		return PlayerPrefs.HasKey(prefKey);
	}

	public static void Save(string prefKey, object serializableObject)
	{
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, serializableObject);
		string data = System.Convert.ToBase64String( ms.ToArray() );
		PlayerPrefs.SetString(prefKey, data);
	}

	public static T Load<T>(string prefKey)
	{
		if (PlayerPrefs.HasKey(prefKey))
		{
			string data = PlayerPrefs.GetString(prefKey);
			byte[] bytes = System.Convert.FromBase64String(data);
			MemoryStream ms = new MemoryStream(bytes);
			// The cast throws if the stored object is not a T.
			T obj = (T) bf.Deserialize(ms);
			return obj;
		}
		else
		{
			// A missing key yields default(T), which is null for reference types and zero or false
			// for value types.
			return default(T);
		}
	}
}
