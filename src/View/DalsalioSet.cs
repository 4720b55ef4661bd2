/*
 * Holds the four images of a stage set. Initialize gathers them into setComponents and hides them.
 * LoadAssetsForStage assigns each stage sprite by its icon key and shows them all. Unloading
 * clears the sprites, hides the images and asks Unity to release assets nothing references.
 * Initialize must run before the other methods, because they use that list.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class DalsalioSet : MonoBehaviour
    {
        [SerializeField]
        private Image podiums;
        [SerializeField]
        private Image monitor;
        [SerializeField]
        private Image host;
        [SerializeField]
        private Image floor;

        private List<Image> setComponents;

        public void Initialize()
        {
            setComponents = new List<Image> {podiums, monitor, host, floor};
            SetImagesEnabled(false);
        }

        public void LoadAssetsForStage(Model.Stage stage)
        {
            SetLoadedSprite(stage.Icon("podiums"), podiums);
            SetLoadedSprite(stage.Icon("monitor"), monitor);
            SetLoadedSprite(stage.Icon("host"), host);
            SetLoadedSprite(stage.Icon("floor"), floor);
            SetImagesEnabled(true);
        }

        public void UnloadAssetsForStage()
        {
            setComponents.ForEach(img => img.sprite = null);
            SetImagesEnabled(false);
            // The sprite references are cleared first so that UnloadUnusedAssets can free them.
            Resources.UnloadUnusedAssets();
        }

        private void SetImagesEnabled(bool enabled)
        {
            setComponents.ForEach(img => img.enabled = enabled);
        }

        private void SetLoadedSprite(Sprite sprite, Image destination)
        {
            // A missing or destroyed sprite keeps the image's previous sprite, and the image is
            // still enabled afterwards.
            if (!sprite)
            {
                return;
            }
     
            destination.sprite = sprite;    
        }

        private void OnDestroy()
        {
            UnloadAssetsForStage();
        }
    }
}
