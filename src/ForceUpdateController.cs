/*
 * Shows an update-required screen with a translated title and body, whose button opens the store's
 * force-update URL; the back button quits the app instead of navigating.
 */
using UnityEngine;
using Store;

public class ForceUpdateController : MasterController
{
  [SerializeField] ForceUpdateView forceUpdateView;

  protected override void HandleBackButtonPressed()
  {
    Application.Quit();
  }

  private void Start()
  {
    forceUpdateView.Initialize(
      AppStore.Type,
      RedirectToAppStore,
      TranslationStore.GetTranslation("force_update.update_required_title"),
      TranslationStore.GetTranslation("force_update.update_required_body")
    );
  }

  private void RedirectToAppStore()
  {
    Application.OpenURL(AppStore.ForceUpdateUrl);
  }
}
