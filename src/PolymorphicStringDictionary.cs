/*
 * Keeps every value as its ToString text under a string key and parses it back on read, turning
 * missing keys and unparseable text into InvalidValueException.
 */
using System.Collections.Generic;

public class PolymorphicStringDictionary
{
	private readonly Dictionary<string, string> store = new Dictionary<string, string>();

	public PolymorphicStringDictionary()
	{
	}

	public PolymorphicStringDictionary(string[] keys, string[] values)
	{
		// Pairs keys[i] with values[i], so values needs at least as many entries as keys; a
		// duplicate key makes Add throw.
		for(var i = 0; i < keys.Length; i++)
		{
			Add(keys[i], values[i]);
		}
	}

	public void Add(string key, object val)
	{
		// Unlike Set, which overwrites, Add throws on an existing key.
		store.Add(key, val.ToString());
	}

	public void Set(string key, object val)
	{
		store[key] = val.ToString();
	}

	public int GetInt(string key)
	{
		var success = int.TryParse(TryGetValue(key), out int result);
		if(!success) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as an int"); }
		return result;
	}

	public float GetFloat(string key)
	{
		var success = float.TryParse(TryGetValue(key), out float result);
		if(!success) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as a float"); }
		return result;
	}

	public string GetString(string key)
	{
		return TryGetValue(key);
	}

	public bool Exists(string key)
	{
		return store.ContainsKey(key);
	}

	public void Delete(string key)
	{
		store.Remove(key);
	}

	private string TryGetValue(string key)
	{
		try
		{
			// Any lookup failure, a null key included, surfaces only as InvalidValueException
			// naming the key.
			return store[key];
		}
		catch
		{
			throw new JeopardyException.InvalidValueException("The key '" + key + "' was not found");
		}
	}
}
