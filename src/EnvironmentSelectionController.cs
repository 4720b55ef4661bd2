/*
 * Startup screen for choosing a backend environment before the splash scene loads. It loads the
 * stored environments and lets the view change the selection or edit the subdomain or port, while
 * the Splash scene preloads with activation held back. Entering applies the choice and wipes the
 * database, PlayerPrefs and reference data when the environment or its text field changed, then
 * lets the preloaded scene activate.
 */
using Store;
using Utilities;
using Environment = Model.Environment;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class EnvironmentSelectionController : MonoBehaviour
{
  [SerializeField] EnvironmentSelectionView environmentSelectionView;

  List<Environment> environments;
  Environment activeEnvironment;
  bool textFieldChanged;
  AsyncOperation splashScreenLoad;

  void Start()
  {
    ConsoleCommands.Awaken();
    EnvironmentStore.Load();
    environments = EnvironmentStore.All();
    activeEnvironment = EnvironmentStore.ActiveEnvironment;

    environmentSelectionView.Initialize(
      environments,
      activeEnvironment,
      EnterSplash,
      EnvironmentSelectionChange,
      TextFieldChange
    );

    // Loading starts at once, but activation waits for EnterSplash.
    splashScreenLoad = SceneManager.LoadSceneAsync("Splash");
    splashScreenLoad.allowSceneActivation = false;
  }

  private void EnterSplash()
  {
    // Compares against the stored active environment by reference; any text edit forces the reset
    // even when the selection is unchanged.
    if (activeEnvironment != EnvironmentStore.ActiveEnvironment || textFieldChanged) {
      EnvironmentStore.SetActiveEnvironment(activeEnvironment.Name);
      Store.Database.Delete();
      PlayerPrefs.DeleteAll();
      ReferenceDataStore.Delete();
    }

    splashScreenLoad.allowSceneActivation = true;
  }

  private void EnvironmentSelectionChange(int index)
  {
    activeEnvironment = environments[index];
    environmentSelectionView.Refresh(activeEnvironment);
  }

  private void TextFieldChange(string text)
  {
    textFieldChanged = true;
    // The Tunnel environment takes the text as its subdomain; others take it as a port. Text that
    // does not parse as an int leaves the port as it was, while textFieldChanged is still set.
    if (activeEnvironment.Name == "Tunnel") {
      activeEnvironment.Subdomain = text;
    } else {
      int port;
      if (Int32.TryParse(text, out port)) {
        activeEnvironment.Port = port;
      }
    }
    environmentSelectionView.Refresh(activeEnvironment);
  }
}
