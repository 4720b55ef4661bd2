/*
 * Shows one group of store listings under a currency title. Initialize sets the title, then shows
 * the subtitle and creates a notification bubble when subtitle text is given; otherwise it hides
 * the subtitle and destroys the bubble. Each purchase model becomes one listing in the grid,
 * appended to purchases in order. RemoveAdRemovalPerks and RefreshPurchases then act on that list,
 * and IsEmpty reports whether any listing was created.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace View
{
  public class StoreCollection : MonoBehaviour, IStoreCollection
  {
    [SerializeField] private GameObject purchasePrefab;
    [SerializeField] private CurrencyLabel title;
    [SerializeField] private GridLayoutGroup purchasesContainer;
    [SerializeField] private GameObject headerSubtitleContainer;
    [SerializeField] private Text headerSubtitleText;
    [SerializeField] private Utilities.PrefabInstantiator subtitleNotificationBubblePrefabber;

    private List<Purchase> purchases = new List<Purchase>();

    public List<Purchase> Purchases
    {
      get { return purchases; }
    }

    public void Initialize(string mainItemReference, List<Model.Purchase> purchaseModels, UnityAction<Model.Purchase> buyAction, string headerSubtitleText, bool adsAvailable)
    {
      title.Initialize(mainItemReference);

      if (!string.IsNullOrEmpty(headerSubtitleText))
      {
        headerSubtitleContainer.gameObject.SetActive(true);
        this.headerSubtitleText.text = headerSubtitleText;
        subtitleNotificationBubblePrefabber.Instantiate<RectTransform>();
      }
      else
      {
        headerSubtitleContainer.gameObject.SetActive(false);
        subtitleNotificationBubblePrefabber.DestroyObject();
      }

      foreach (Model.Purchase purchaseModel in purchaseModels)
      {
        GameObject purchaseObject = Instantiate(purchasePrefab);
        // Passing false keeps the prefab's local values, so the grid layout alone decides the
        // listing's position.
        purchaseObject.transform.SetParent(purchasesContainer.transform, false);
        Purchase purchase = purchaseObject.GetComponent<Purchase>();
        // The listing is added to the list before Set, so it is kept even if Set throws.
        purchases.Add(purchase);
        purchase.Set(adsAvailable, purchaseModel, buyAction);
      }
    }

    /// <summary>
    /// Hides the subtitle and strips the ad-removal perk from every listing created by Initialize.
    /// </summary>
    public void RemoveAdRemovalPerks()
    {
      // turn off subtitle
      headerSubtitleContainer.gameObject.SetActive(false);

      for (int i=0 ; i<purchases.Count ; ++i)
      {
        purchases[i].RemoveAdRemovalPerk();
      }
    }

    public void RefreshPurchases()
    {
      foreach (Purchase listing in purchases)
      {
        listing.Refresh();
      }
    }

    public bool IsEmpty()
    {
      return purchases.IsEmpty();
    }

    public void Destroy()
    {
      // Destroys the whole collection's game object along with its listings, not only this
      // component.
      Destroy(this.gameObject);
    }
  }
}
