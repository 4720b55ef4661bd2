/*
 * Loads the strings for the current language from reference data and looks them up by key. The key
 * itself comes back when the store is not loaded or the key is missing. The language is read from
 * PlayerPrefs and is "en" when unset. Changing Language saves it, rebuilds the tables and fires
 * LanguageChanged.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Model;
using RaltaRa;
using UnityEngine;
using UnityEngine.Events;

public static class TranslationStore {

  static Dictionary<string,string> translations;
  static Dictionary<string,int> randomTranslationCounts;
  static string language;
  static bool loaded;

  static UnityEvent languageChanged = new UnityEvent();
  public static UnityEvent LanguageChanged { get { return languageChanged; } set { languageChanged = value; } }

  public static string Language {
    get {
        return language;
    }
    set {
      // Setting the same language again does nothing and fires no event.
      if (language != null && language.Equals(value)) { return; }

      language = value;
      PlayerPrefs.SetString("Language", language);
      LoadLang();

      languageChanged.Invoke();
    }
  }

  public static void Unload() {
    loaded = false;
  }

  public static void Add(string key, string translation){
    translations.Add(key, translation);
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    ReferenceDataStore.Load(force);

    language = PlayerPrefs.GetString("Language");
    if (language.Length == 0) {
      language = "en";
    }
    LoadLang();

    loaded = true;
  }

  public static string GetTranslation(string key) {
    if (!loaded) {
      return key;
    }

    // A key with numbered variants such as "greet.0" and "greet.1" gets a random variant instead
    // of the plain key.
    if (translations != null && translations.ContainsKey(key + ".0")) {
      return GetRandomTranslation(key);
    }

    string str;
    if(translations != null && translations.TryGetValue(key, out str)) {
      return str;
    }

    return key;
  }

  public static string GetTranslation(string key, params object[] args) {
    if (args == null) {
      return GetTranslation(key);
    }
    return string.Format(GetTranslation(key), args);
  }

  public static string GetTranslation(string key, object arg) {
    // Wraps one argument in an array so that a null argument returns the unformatted text.
    return (arg != null)? GetTranslation(key, new[]{arg}) : GetTranslation(key);
  }

  public static ICollection<string> Keys() {
    return translations.Keys;
  }

  static string GetRandomTranslation(string key){
    var num = 0;
    if (randomTranslationCounts.ContainsKey(key)) {
      num = randomTranslationCounts[key];
    } else {
      // Counts consecutive variants from .0: with .0, .1 and .2 present, num becomes 3. The count
      // stays cached until LoadLang clears it.
      for (; translations.ContainsKey(key + "." + num); num++) { }
      randomTranslationCounts[key] = num;
    }

    return GetTranslation(key + "." + Gilbert.Rand.Next(0, num));
  }

  static void LoadLang() {
    translations = new Dictionary<string, string>();
    randomTranslationCounts = new Dictionary<string, int>();

    foreach (var transl in ReferenceDataStore.RefData.Translations) {
      // Add throws if one locale lists the same key twice.
      if (transl.Locale == language) { translations.Add(transl.Key, transl.Value); }
    }
  }
}
