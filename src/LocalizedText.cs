/*
 * Shows a translated string on a Text or TextMeshProUGUI on the same object. It redoes the text
 * when the language changes, when the key is set, or, when not lazy, when any value getter returns
 * something new. Start finds the components, sizes lastValues to values and registers the language
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizedText: MonoBehaviour
{
	[SerializeField]
	private TextCasing casing;
	[SerializeField]
	private bool lazy = true;
	[SerializeField]
	private IValueGetter[] values = new IValueGetter[0];
	[SerializeField]
	private string translationKey;

	private object[] lastValues;
	private Text textComponent;
	private TMPro.TextMeshProUGUI textMeshProTextComponent;

	public string TranslationKey
	{
		get { return translationKey; }
		set
		{
			translationKey = value;
			UpdateText();
		}
	}
	
	public IValueGetter[] Values
	{
		get { return values; }
		set { values = value; }
	}

	public void UpdateText()
	{
		// Before Start has found a component this returns at once, so setting TranslationKey early
		// only stores the key.
		if (textComponent == null && textMeshProTextComponent == null)
			return;

		var translatedText = TranslationStore.GetTranslation(translationKey, lastValues);

		string textToSet;
		switch (casing)
		{
			case TextCasing.Lowercase:
				textToSet = translatedText.ToLower();
				break;
			case TextCasing.Uppercase:
				textToSet = translatedText.ToUpper();
				break;
			default:
				textToSet = translatedText;
				break;
		}
		
		SetText(textToSet);
	}

	private void SetText(string text)
	{
		if (textComponent != null)
		{
			textComponent.text = text;
		}

		if (textMeshProTextComponent != null)
		{
			textMeshProTextComponent.SetText(text);
		}
	}

	void Start()
	{
		textComponent = GetComponent<Text>();
		textMeshProTextComponent = GetComponent<TMPro.TextMeshProUGUI>();
			
		// lastValues keeps this length; assigning Values later with a different length does not
		// resize it.
		lastValues = new object[values.Length];
		UpdateText();
		Check();
		TranslationStore.LanguageChanged.AddListener(UpdateText);
	}

	void OnDestroy()
	{
		TranslationStore.LanguageChanged.RemoveListener(UpdateText);
	}

	void Update()
	{
		if (lazy)
			return;
		
		Check();
	}

	void Check()
	{
		var needsUpdate = false;
		for (var i = 0; i < values.Length; i++)
		{
			var value = values[i].GetValue();
			// Every getter is read and stored even after a change is found; any differing value
			// triggers a single UpdateText.
			needsUpdate |= !value.Equals(lastValues[i]);
			lastValues[i] = value;
		}

		if (needsUpdate)
			UpdateText();
	}
}
