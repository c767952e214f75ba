/*
 * Serializes objects with MsgPack's ObjectPacker, then saves or loads the bytes at
 * Application.persistentDataPath joined to a relative path with '/'.
 */
using MsgPack;
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class MsgPackHelper {

	private static readonly byte[] DesKey;
	private static readonly byte[] DesIV;

	/// <summary>
	/// The key and IV come from a newly built TripleDES provider, which generates them randomly
	/// each time the type is initialized.
	/// </summary>
	static MsgPackHelper() {
		var tdes = new TripleDESCryptoServiceProvider();
		DesKey = tdes.Key;
		DesIV = tdes.IV;
	}

	public static byte[] Pack(object value) {
		var packer = new MsgPack.ObjectPacker();
		var bytes = packer.Pack(value);

		return bytes;
	}

	public static void Save(string path, object value) {
		var bytes = Pack(value);
		File.WriteAllBytes(Application.persistentDataPath + "/" + path, bytes);
		Debug.Log("Saved MsgPack "+Application.persistentDataPath + "/" + path);
	}

	public static object UnPack(byte[] bytes, Type type) {
		var packer = new MsgPack.ObjectPacker();
		var unpacked = packer.Unpack(type, bytes);

		return unpacked;
	}

	public static object Load(string path, Type type) {
		var fullpath=Application.persistentDataPath + "/" + path;
		// A missing file returns null instead of throwing, so callers must check for null before
		// casting.
		if(!File.Exists(fullpath))return null;
		var bytes = File.ReadAllBytes(fullpath);
		Debug.Log ("Loaded MsgPack "+Application.persistentDataPath + "/" + path);
		return UnPack(bytes, type);
	}
}
