using System;
using System.Collections.Generic;
using Model;
using RaltaRa;
using RaltaRa.LitJson;

/// <summary>
/// Downloads question packs from the game server and stores them in the local database, like the
/// bundled packs CategoryAndQuestionStore imports. One fetch runs at a time.
/// Protocol: the client event "PacksLoad" with payload {"pack_references": [...]}; the server
/// answers with a "PacksLoad" event whose payload is {"packs": [pack, ...]} in the shape of the
/// bundled Resources/Data/categories file. A fetch succeeds when every requested pack is then
/// known to PackStore.
/// </summary>
public static class PackManager
{
  private const string PACKS_LOAD_EVENT = "PacksLoad";

  private class PacksPayload
  {
    [JsonAlias("packs", false)]
    public Pack[] Packs { get; set; }
  }

  private static bool listening;

  public static bool FetchPacksInProgress { get; private set; }

  public static void FetchPacks(List<string> packReferences, Action<bool> onSuccessOrFailure)
  {
    if (packReferences == null || packReferences.Count == 0)
    {
      onSuccessOrFailure.SafeInvoke(true);
      return;
    }
    if (FetchPacksInProgress)
    {
      onSuccessOrFailure.SafeInvoke(false);
      return;
    }

    if (!listening)
    {
      NetworkManager.AddListener(PACKS_LOAD_EVENT, HandlePacksLoad);
      listening = true;
    }

    FetchPacksInProgress = true;
    var requested = new List<string>(packReferences);
    var payload = new Dictionary<string, object> { { "pack_references", requested } };

    NetworkManager.SendObject(PACKS_LOAD_EVENT, payload, response =>
    {
      // The answer's events, and so the import, have run before this callback.
      FetchPacksInProgress = false;
      onSuccessOrFailure.SafeInvoke(requested.TrueForAll(PackStore.HasPack));
    }, response =>
    {
      FetchPacksInProgress = false;
      onSuccessOrFailure.SafeInvoke(false);
    }, () =>
    {
      FetchPacksInProgress = false;
      onSuccessOrFailure.SafeInvoke(false);
    });
  }

  private static void HandlePacksLoad(NetworkDataEvent networkDataEvent)
  {
    PacksPayload payload = JsonMapper.ToObject<PacksPayload>(networkDataEvent.Payload);
    if (payload == null || payload.Packs == null)
    {
      return;
    }
    // Imports only packs that are new or newer than the stored version.
    CategoryAndQuestionStore.ImportPacks(payload.Packs);
  }
}
