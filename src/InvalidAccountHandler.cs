//
// InvalidAccountHandler
// Reset the client's local data so a new account can be created.
//


using UnityEngine;
using UnityEngine.SceneManagement;

using Model;
using RaltaRa;

public static class InvalidAccountHandler
{
  private static bool receivedInvalidApiToken;

  public static void Initialize()
  {
    NetworkManager.AddListener("InvalidApiToken", HandleInvalidApiToken);
  }

  private static void HandleInvalidApiToken(NetworkDataEvent networkDataEvent)
  {
    // Only the first InvalidApiToken event is handled; the flag is never cleared here, so later
    // ones are ignored.
    if (receivedInvalidApiToken)
    {
      return;
    }

    receivedInvalidApiToken = true;

    var oldUser = Valrovan.Instance.User;

    string oldUserId = null;

    if (oldUser != null)
    {
      // The id is read before local data and PlayerPrefs are wiped and written back afterwards, so
      // it is the one key that survives the reset into the Splash scene.
      oldUserId = oldUser.Id.ToString();
    }

    Gilbert.DeleteAllLocalData();
    PlayerPrefs.DeleteAll();

    Valrovan.Instance.ForceReload();

    if (!string.IsNullOrEmpty(oldUserId))
    {
      PlayerPrefs.SetString("old_user_id", oldUserId);
    }

    SceneManager.LoadScene("Splash");
  }
}
