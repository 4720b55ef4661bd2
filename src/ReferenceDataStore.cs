using System.IO;
using JetBrains.Annotations;
using Model;
using RaltaRa;
using RaltaRa.LitJson;
using UnityEngine;

/// <summary>Datastore for Reference Data which is cached in memory until it is destroyed.</summary>
[PublicAPI]
public static class ReferenceDataStore {

	/// <summary>Whether or not the data has been loaded.</summary>
	public static bool Loaded { get; private set; }
	/// <summary>The general reference data.</summary>
	public static ReferenceData RefData { get; private set; }
	/// <summary>The current refData version.</summary>
	public static int Version
	{
		get{
			// Defaults to 0 when no version has been stored yet.
			return PlayerPrefs.GetInt("reference_data_version");
		}
	}

	/// <summary>The current refData iteration.</summary>
	public static int Iteration
	{
		get
		{
			// Defaults to 1 when no iteration has been stored, and Delete removes the key so it
			// returns to 1.
			return PlayerPrefs.GetInt("reference_data_iteration", 1);
		}
	}

	/// <summary>The path of the persisted reference data.</summary>
    public static readonly string RefDataPath = Path.Combine(Application.persistentDataPath, "refData.json");


	/// <summary>Unloads loaded data.</summary>
	public static void Unload() {
		Loaded = false;
	}

	/// <summary>Loads the data.</summary>
	public static void Load(bool force = false) {

		if(Loaded && !force)
			return;


		int version = PlayerPrefs.GetInt("reference_data_version", 0);
		TextAsset jsonString = Resources.Load("data/refData") as TextAsset;
		// For some reason Resources.Load returns null if the asset doesn't exist rather than throwing... Useless...
		if (jsonString == null)
		{
			throw new JeopardyException.DataLoadException("Couldn't load refData.json!");
		}
		ReferenceData data = JsonMapper.ToObject<ReferenceData>(jsonString.text);
		// The bundled copy overwrites the cached file only when none exists or the bundle is newer
		// than the recorded version, so a newer copy saved from the server survives restarts.
		if (!File.Exists(RefDataPath) || data.ReferenceDataVersion > version)
		{
			SaveNewData(jsonString.text);
		}
		// The bundled asset is no longer needed once its text has been parsed and possibly saved.
		Resources.UnloadAsset(jsonString);

		// The data used is always read back from the cached file, which may be newer than the
		// bundled one.
		string path = File.ReadAllText(RefDataPath);
		// Only when data was already loaded before are old and new A/B test choices logged.
		bool alreadyLoaded = RefData != null;
		var oldAbTestData = RefData == null?  null: RefData.ABTestChoices;
		RefData = JsonMapper.ToObject<ReferenceData>(path);
		if (alreadyLoaded)
		{
			var newAbTestData = RefData.ABTestChoices;
			JeopardyLogger.ABTestChoices(oldAbTestData, newAbTestData);
		}

		// Records the version actually loaded, so the next Load compares the bundle against it.
		PlayerPrefs.SetInt("reference_data_version", RefData.ReferenceDataVersion);
		if (RefData.ReferenceDataIteration.HasValue)
		{
			PlayerPrefs.SetInt("reference_data_iteration", RefData.ReferenceDataIteration.Value);
		}
		Loaded = true;
	}

	/// <summary>Saves data coming from the server.</summary>
	/// <param name="jsonString">A json string representing the refdata object.</param>
	public static void SaveNewData(string jsonString)
	{
		File.WriteAllText(RefDataPath, jsonString);
		// Marks the cached file to be left out of device backups.
		FileSystem.SetNoBackupFlag(RefDataPath);
	}

	/// <summary>Deletes all ref data.</summary>
	/// <returns>Whether or not data was deleted.</returns>
	public static bool Delete()
	{
		if(File.Exists(RefDataPath))
		{
			File.Delete(RefDataPath);
			// Resets the version to 0 so the next Load writes the bundled copy again.
			PlayerPrefs.SetInt("reference_data_version", 0);
			PlayerPrefs.DeleteKey("reference_data_iteration");
			return true;
		}
		return false;
	}
}
