/*
 * Store collection that holds at most one limited deal display, built from a Resources prefab only
 * if the offer is active. Each frame, and whenever the owner calls RefreshPurchases, an expired
 * offer's display is destroyed. IsEmpty then turns true, and ShopPanel destroys the whole
 * collection.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
  public class LimitedDealsStoreCollection : MonoBehaviour, IStoreCollection
  {

    #region Properties

    [SerializeField] private Transform dealContainer;
    private ShopLimitedDealDisplay display;

    #endregion


    #region Lifecycle

    public void Initialize(PlayerOffer offer, UnityEngine.Events.UnityAction<Model.Purchase> buyAction)
    {
      if (offer.Active)
      {
        CreateDealDisplay(offer, buyAction);
      }
    }

    public void RefreshPurchases()
    {
      if (display == null) return;

      if (display.PlayerOffer.Expired)
      {
        display.Destroy();
        display = null;
      }
    }

    public bool IsEmpty()
    {
      return display == null;
    }

    public void Destroy()
    {
      Destroy(gameObject);
    }

    /// <summary>
    /// Intentionally empty; the method is required by IStoreCollection.
    /// </summary>
    public void RemoveAdRemovalPerks()
    {
      //NO-OP

    }

    #endregion


    #region Update

    private void Update()
    {
      RefreshPurchases();
    }

    #endregion


    #region Views

    private void CreateDealDisplay(PlayerOffer offer, UnityEngine.Events.UnityAction<Model.Purchase> onClick)
    {
      GameObject purchaseObject = (GameObject)Instantiate(Resources.Load("Prefabs/Instantiatables/Lobby/Shop/OfferShopDisplay"));
      purchaseObject.transform.SetParent(dealContainer, false);
      display = purchaseObject.GetComponent<ShopLimitedDealDisplay>();
      display.Initialize(offer, onClick);
    }

    #endregion

  }

}
