/*
 * Declares a lobby carousel panel: it reports its panel name and the stage in focus, plays unlock
 * presentations that signal back through callbacks, and focuses stages by reference.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using View;
using Model;

namespace View
{
	public interface ICarouselPanel
	{
        LobbyPanelName GetName();
		Stage GetStageInFocus();
		
		void ShowRecentlyUnlockedStage(String stageReference, UnityAction<Model.Stage> onUnlockComplete);
		void ShowRecentlyUnlockedStageContent(UnityAction onComplete);
		void PrepareToFocusOnStage();
		void FocusOnStage(string reference, bool animate);
	}
}
