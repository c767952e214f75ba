// Stand-in for Easy Save 2 (ES2), written from how UserData calls it: each key is a file of that
// name under Application.persistentDataPath holding the saved bytes.
using System.IO;
using UnityEngine;

public class ES2
{
	static string PathOf(string key) { return Path.Combine(Application.persistentDataPath, key); }

	public static void Save(byte[] data, string key)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(PathOf(key), data);
	}

	public static bool Exists(string key) { return File.Exists(PathOf(key)); }

	// The scripts load byte arrays only.
	public static T[] LoadArray<T>(string key) { return (T[])(object)File.ReadAllBytes(PathOf(key)); }
}
