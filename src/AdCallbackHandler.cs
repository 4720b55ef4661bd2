/*
 * Queues ad callbacks by event type and runs them from Update on a later frame. AdManager
 * registers a caller's action when it starts a load or show, its SDK handlers call SetReady, and
 * Update then invokes each ready callback once and removes it. Each type holds at most one
 * callback, so registering again replaces the earlier one.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using RaltaRa;

public class AdCallbackHandler : SingletonMonoBehaviour<AdCallbackHandler>
{
	private Dictionary<CallbackType, Callback> adCallbacks = new Dictionary<CallbackType, Callback>();

	public enum CallbackType
	{
		OnInterstitialAdClosed,
		OnInterstitialAdOpening,
		OnInterstitialAdLoaded,
		OnRewardedAdRewarded,
		OnRewardedAdLoaded,
		OnRewardedAdClosed,
	}

	private class Callback
	{
		private readonly UnityAction action;
		public bool Ready { get; private set; }

		public Callback(UnityAction action)
		{
			this.action = action;
		}

		public void SetReady()
		{
			Ready = true;
		}

		public void Invoke()
		{
			if (Ready) {
				action();
			}
		}
	}

	public void RegisterCallback(CallbackType type, UnityAction action)
	{
		if (action == null) {
			UnregisterCallback(type);
		}
		else {
			adCallbacks[type] = new Callback(action);
		}
	}

	public void UnregisterCallback(CallbackType type)
	{
		adCallbacks.Remove(type);
	}

	public void SetReady(CallbackType type)
	{
		if (adCallbacks.ContainsKey(type)) {
			adCallbacks[type].SetReady();
		}
	}

	private void Update()
	{
		// Keys are copied first because entries are removed inside the loop, and removing them
		// while enumerating the dictionary itself would break the loop.
		List<CallbackType> callbackTypes = new List<CallbackType>(adCallbacks.Keys);
		foreach (CallbackType type in callbackTypes) {
			Callback callback = adCallbacks[type];
			if (callback.Ready) {
				adCallbacks.Remove(type);
				callback.Invoke();
			}
		}
	}
}
