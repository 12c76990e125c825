/*
 * Keeps per-collection string values either in PlayerPrefs or as one file per key under the cache
 * or persistent data folder. Stores are shared through a static registry, and the first Get
 * creates a scene helper that saves every store on quit or pause. When a signing key is set, each
 * value is stored base64-encoded behind an MD5 checksum and reads back as null if it was altered.
 * An index in PlayerPrefs maps each key to its last write time in seconds and drives Age and TTL
 * deletion. File stores change memory at once and reach disk only when Save runs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Ionic.Zlib;
using System.IO;
using System.Text;

public class FileKeyStore
{
	#region Static

	public enum StorageType { Cache, Persistent, PlayerPrefs }

	/// <summary>
	/// Keyed by collection name only, so a later Get with another type or signing key returns the
	/// first store unchanged.
	/// </summary>
	private static Dictionary<string, FileKeyStore> stores = new Dictionary<string, FileKeyStore>();

	private static FileKeyStoreUnity unityHelper;

	public static FileKeyStore Get(string collection, StorageType type)
	{ return Get(collection, type, null); }
	public static FileKeyStore Get(string collection, StorageType type, string signingKey)
	{
		if (unityHelper == null)
			unityHelper = new GameObject("FileKeyStoreUnity").AddComponent<FileKeyStoreUnity>();

		FileKeyStore store = null;
		if (!stores.TryGetValue(collection, out store))
		{
			store = new FileKeyStore(collection, type, signingKey);
			stores.Add(collection, store);
		}

		return store;
	}

	public static void SaveAll()
	{
		foreach (FileKeyStore fileKeyStore in stores.Values)
			fileKeyStore.Save();
	}
	
	public static void ClearAll()
	{
		foreach (FileKeyStore fileKeyStore in stores.Values)
			fileKeyStore.Clear();
	}
	#endregion
	#region Properties

	public StorageType	storageType		{ get; private set; }
	public string		path			{ get; private set; }
	public string		collection		{ get; private set; }
	private string		signingKey		{ get; set; }
	#endregion
	#region Fields
	private Dictionary<string, string> cache = new Dictionary<string, string>();
	private Dictionary<string, string> pendingWrite = new Dictionary<string, string>();
	private Dictionary<string, int> index = new Dictionary<string, int>();

	#endregion
	#region Constructor
	private FileKeyStore(string _collection, StorageType type, string _signingKey)
	{
		collection	= _collection;
		storageType	= type;
		switch (type)
		{
		case StorageType.Cache:
			path = Application.temporaryCachePath + "/FileKeyStore/" + collection + "/";
			break;
		case StorageType.Persistent:
			path = Application.persistentDataPath + "/FileKeyStore/" + collection + "/";
			break;
		case StorageType.PlayerPrefs:
			// For PlayerPrefs the path is only a key prefix: collection "Save" and key "score"
			// become the entry "Save_score".
			path = collection + '_';
			break;
		}
		signingKey = _signingKey;

		if ((type == StorageType.Persistent || type == StorageType.Cache) && !Directory.Exists(path))
		{
			try
			{
				Directory.CreateDirectory(path);
			}
			catch (IOException e)
			{
				Debug.LogWarning(e.Message);
			}
		}

		// The index is stored as "key|sec|key|sec". For example, "a|100|b|200" splits into four
		// items and is read at i = 1 and i = 3. An empty string splits into one item, so the loop
		// never runs.
		string[] items = PlayerPrefs.GetString(collection + "_index", string.Empty).Split(new string[] { "|" }, StringSplitOptions.None);
		for (int i = 1; i < items.Length; i+= 2)
		{
			string key = items[i - 1];
			int lastModification = int.Parse(items[i]);
			index.Add(key, lastModification);
		}
		// Adds files already on disk that the saved index lacks, using each file's write time.
		RebuildIndex();
	}
	#endregion
	#region Methods
	
	private void SaveIndex()
	{
		string value = string.Empty;
		foreach (KeyValuePair<string, int> item in index)
			value += (string.IsNullOrEmpty(value) ? string.Empty : "|") + item.Key + "|" + item.Value;
		PlayerPrefs.SetString(collection + "_index", value);
	}

	public void SetValue(string key, string value)
	{
		if (!index.ContainsKey(key))
		{
			// Each write stamps the current second, so Age counts from the last SetValue.
			index.Add(key, MongoDate.NowUTC.sec);
		}
		else
		{
			index[key] = MongoDate.NowUTC.sec;
		}
		SaveIndex();

		if (storageType == StorageType.PlayerPrefs)
		{
			// Written signed right away, but PlayerPrefs flushes it to disk only in Save.
			PlayerPrefs.SetString(path + key, Sign(value));
		}
		else
		{
			if (!cache.ContainsKey(key))
			{
				// File stores update the cache so that GetValue returns the new value before Save
				// writes it.
				cache.Add (key, value);
			}
			else
			{
				cache[key] = value;
			}

			if (!pendingWrite.ContainsKey(key))
			{
				pendingWrite.Add (key, value);
			}
			else
			{
				pendingWrite[key] = value;
			}
		}
	}
	
	public string GetValue(string key, string defaultValue)
	{
		if (storageType == StorageType.PlayerPrefs)
		{
			string value = PlayerPrefs.GetString(path + key, null);
			// A missing or empty entry gives the default. A checksum mismatch gives the null from
			// UnSign.
			return (string.IsNullOrEmpty(value)) ? defaultValue : UnSign(value);
		}
		else
		{
			string cachedValue;
			if (!cache.TryGetValue(key, out cachedValue))
			{
				// A missing file or a failed checksum falls back to the default, and that result
				// is cached too. Later disk changes are not seen until Clear.
				cachedValue = defaultValue;
				try
				{
					if (File.Exists(path + key))
					{
						cachedValue = UnSign(File.ReadAllText(path + key)) ?? defaultValue;
					}
				}
				catch (IOException e)
				{
					Debug.LogWarning(e.Message);
				}
				
				cache.Add(key, cachedValue);
			}

			return cachedValue;
		}
	}

	public string GetValue(string key)
	{
		return GetValue(key, string.Empty);
	}

	public void DeleteValue(string key)
	{
		index.Remove(key);
		SaveIndex();

		if (storageType == StorageType.PlayerPrefs)
		{
			PlayerPrefs.DeleteKey(path + key);
		}
		else
		{
			if (cache.ContainsKey(key))
				cache.Remove(key);

			if (pendingWrite.ContainsKey(key))
				pendingWrite.Remove(key);
			
			try
			{
				File.Delete(path + key);
			}
			catch (IOException e)
			{
				Debug.LogWarning(e.Message);
			}
		}
	}

	public void Clear()
	{
		// Drops only the read cache so that the next GetValue rereads storage. Pending writes are
		// kept.
		cache.Clear();
	}

	public void Delete()
	{
		if (storageType == StorageType.PlayerPrefs)
		{
			// Iterates over a copy because DeleteValue removes entries from the index.
			foreach (string key in new List<string>(index.Keys))
				DeleteValue(key);
		}
		else
		{
			index.Clear();
			SaveIndex();

			try
			{
				// The folder is removed and recreated. Both memory maps are then emptied so that
				// neither a cached read nor a later Save brings old values back.
				Directory.Delete(path, true);
			}
			catch (IOException e)
			{
				Debug.LogWarning(e.Message);
			}
			try
			{
				Directory.CreateDirectory(path);
			}
			catch (IOException e)
			{
				Debug.LogWarning(e.Message);
			}
			cache.Clear();
			pendingWrite.Clear();
		}
	}

	public void RebuildIndex()
	{
		if (storageType == StorageType.PlayerPrefs)
			return;

		string[] files = Directory.GetFiles(path);
		foreach(string file in files)
		{
			// The key is the file name that follows the path prefix.
			string key = file.Substring(path.Length);
			if (!index.ContainsKey(key))
				index.Add(key, ((MongoDate)File.GetLastWriteTimeUtc(file)).sec);
		}
		SaveIndex();
	}

	public int Age(string key)
	{
		if (index.ContainsKey(key))
		{
			// Seconds since the key was last written; -1 when the key is not indexed.
			return (MongoDate.NowUTC.sec - index[key]);
		}
		return -1;
	}

	public List<string> Delete(int ttl)
	{
		// With the time at 1000 s and a ttl of 300, expiryAge is 700, so keys stamped at 700 or
		// earlier are deleted. Keys are collected first because DeleteValue changes the index.
		int expiryAge = MongoDate.NowUTC.sec - ttl;
		List<string> deleted = new List<string>();
		foreach (KeyValuePair<string, int> pair in index)
		{
			if (pair.Value <= expiryAge)
				deleted.Add(pair.Key);
		}
		deleted.ForEach(DeleteValue);

		return deleted;
	}

	public void Save()
	{
		if (storageType == StorageType.PlayerPrefs)
		{
			PlayerPrefs.Save();
		}
		else
		{
			foreach (KeyValuePair<string, string> pair in pendingWrite)
			{
				try
				{
					// A write that fails is only logged, and the value is still dropped when
					// pendingWrite is cleared.
					File.WriteAllText(path + pair.Key, Sign(pair.Value));
				}
				catch (IOException e)
				{
					Debug.LogWarning(e.Message);
				}
			}
			pendingWrite.Clear();
		}
	}

	private string Sign(string value)
	{
		if (!string.IsNullOrEmpty(signingKey))
		{
			// The stored form is the 32-character checksum of base64 plus key, followed by the
			// base64 itself.
			value = value.EncodeTo64();
			value = (value + signingKey).MD5() + value;
		}
		return value;
	}

	private string UnSign(string value)
	{
		if (!string.IsNullOrEmpty(signingKey))
		{
			// Anything shorter than 33 characters cannot hold a checksum and a payload.
			if (string.IsNullOrEmpty(value) || value.Length < 33)
				return null;

			string checksum = value.Substring(0, 32);
			value = value.Substring(32);

			if ((value + signingKey).MD5() == checksum)
				value = value.DecodeFrom64();
			else
				return null;
		}
		return value;
	}
	#endregion
}

public class FileKeyStoreUnity : StaticScript
{
	void OnApplicationQuit()
	{
		FileKeyStore.SaveAll();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Saves when the app goes into pause, not when it resumes.
		if (pauseStatus)
			FileKeyStore.SaveAll();
	}
}
