/*
 * Turns UI input on or off by enabling the StandaloneInputModule on a cached EventSystem, then
 * switching that EventSystem off and on again. FetchNewEventSystem must run first, because es
 * starts unset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class UIInput
{
	public static bool IsEnabled
	{
		get
		{
			return es.GetComponent<StandaloneInputModule>().enabled;
		}
	}

	public static void Disable()
	{
		SetEnabled(false);
	}

	public static void Enable()
	{
		SetEnabled(true);
	}

	public static void SetEnabled(bool enable)
	{
		es.GetComponent<StandaloneInputModule>().enabled = enable;
		es.enabled = false;
		es.enabled = true;
	}

	private static EventSystem es;

	public static void FetchNewEventSystem()
	{
		es = Object.FindObjectOfType<EventSystem>();
	}
}
