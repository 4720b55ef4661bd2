/*
 * Moves to another scene through the Loader scene. A coroutine starts loading Loader with
 * activation held back and plays the transitioner for the time its Begin returns. It then
 * activates Loader, unloads unused assets, collects garbage and loads the target scene. A
 * PlayerPrefs debug flag stops at Loader instead and clears itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using RaltaRa;

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{	
	public void FadeInToNextLevel(Transitioner transitioner, string sceneName)
	{
		// GetInt returns 0 for a missing key, so the normal path is the default.
		if (PlayerPrefs.GetInt("Debug_DontLoadNextScene") == 1)
			StartCoroutine(DoTransitionToLoadingScene(transitioner));
		else
			StartCoroutine(DoTransition(transitioner, sceneName));
	}

	IEnumerator DoTransition(Transitioner transitioner, string sceneName)
	{
        AsyncOperation loadLoadingScene = SceneManager.LoadSceneAsync("Loader");

        // Don't show the loading screen until the fade is complete
        loadLoadingScene.allowSceneActivation = false;

        float waitTime = transitioner.Begin (1);
        transitioner = null;
        yield return new WaitForSeconds (waitTime); // Wait For Transition

        loadLoadingScene.allowSceneActivation = true;

        yield return loadLoadingScene;

        // Runs after Loader has replaced the previous scene, so that scene's assets are no longer
        // referenced.
        AsyncOperation unloading = Resources.UnloadUnusedAssets();
        yield return unloading;
        System.GC.Collect();

        AsyncOperation loadingScene = SceneManager.LoadSceneAsync(sceneName);
        yield return loadingScene;
	}

    IEnumerator DoTransitionToLoadingScene(Transitioner transitioner)
    {
        AsyncOperation loadLoadingScene = SceneManager.LoadSceneAsync("Loader");

        // Don't show the loading screen until the fade is complete
        loadLoadingScene.allowSceneActivation = false;

        float waitTime = transitioner.Begin(1);
        transitioner = null;
        yield return new WaitForSeconds(waitTime); // Wait For Transition

        loadLoadingScene.allowSceneActivation = true;

        yield return loadLoadingScene;

        AsyncOperation unloading = Resources.UnloadUnusedAssets();
        yield return unloading;

        System.GC.Collect();

        // Reset so only one transition is held at Loader.
        PlayerPrefs.SetInt("Debug_DontLoadNextScene", 0);
    }
}
