/*
 * Builds and maintains the store list. Initialize stores the user and both buy callbacks. It then
 * adds a limited-offer collection, placed first, if an unexpired offer exists. After that it adds
 * one regular collection per purchasable item reference, with soft currency first. FocusIn prunes
 * empty collections, retries loading an offer if none is held, logs the visit, updates the
 * rewarded ad button and runs the onFocus callback. Every frame, Update removes empty collections,
 * drops an expired offer and hides the nav bubble while no offer is held. ScrollTo tweens the list
 * to a currency section.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View;

public class ShopPanel : Panel
{

  #region Properties

  [SerializeField] private VerticalLayoutGroup collectionsContainer;
  [SerializeField] private GameObject storeCollectionPrefab;
  [SerializeField] private GameObject limitedStoreCollectionPrefab;
  [SerializeField] private ScrollRect storeCollectionList;
  /// <summary>
  /// Normalized vertical positions used by ScrollTo, where 1 is the top of the list and 0 the
  /// bottom.
  /// </summary>
  [SerializeField] private float softCurrencyScrollPosition;
  [SerializeField] private float hardCurrencyScrollPosition;
  [SerializeField] private RewardedAdButton rewardedAdButton;
  /// <summary>
  /// Holds regular collections and the limited deal collection alike; any entry that reports empty
  /// is destroyed and removed, in FocusIn and every Update.
  /// </summary>
  private readonly List<IStoreCollection> storeCollections = new List<IStoreCollection>();
  /// <summary>
  /// Can hold an expired offer until the next Update sets it to null. While it is null, FocusIn
  /// tries to load a new one and the nav bubble is hidden.
  /// </summary>
  private PlayerOffer offer;
  private RunningTween scrollTween;
  private UnityEngine.Events.UnityAction onFocus;
  private User user;
  private UnityEngine.Events.UnityAction<Model.Purchase> purchaseDeal;

  #endregion


  #region Lifecycle

  public override void FocusIn()
  {
    // Iterates backwards so RemoveAt does not shift the entries still to be visited.
    for (int i = storeCollections.Count - 1; i >= 0; i--)
    {
      var collection = storeCollections[i];
      collection.RefreshPurchases();
      if (collection.IsEmpty())
      {
        collection.Destroy();
        storeCollections.RemoveAt(i);
      }
    }

    // Picks up an offer that became active after Initialize. A held offer is not added again,
    // because offer stays non-null until it expires.
    if (offer == null)
    {
      InitializeLimitedOffer();
    }

    if (offer != null)
    {
      JeopardyLogger.OfferShownInStore(offer.Offer);
    }

    JeopardyLogger.StoreScreenEnter();

    rewardedAdButton.UpdateDisplayStatus();

    onFocus.SafeInvoke();
  }

  /// <summary>
  /// This method is called by the scene controller executor,
  /// instead of using Awake, because we pass user.
  /// </summary>
  /// <param name="user">The user</param>
  /// <param name="buyNormalProduct">Buy normal product.</param>
  /// <param name="buyLimitedDeal">Buy limited deal.</param>
  public void Initialize(User user, UnityEngine.Events.UnityAction<Model.Purchase> buyNormalProduct,
    UnityEngine.Events.UnityAction<Model.Purchase> buyLimitedDeal, UnityEngine.Events.UnityAction<RewardedAdButton> showRewardedAd)
  {
    this.user = user;
    // Stored before InitializeLimitedOffer, which passes it to the deal collection.
    purchaseDeal = buyLimitedDeal;
    InitializeLimitedOffer();
    InitializePurchases(buyNormalProduct);

    rewardedAdButton.Initialize(showRewardedAd, "store");

    if (AdManager.ShouldShowRewardedAds())
    {
      AdManager.LoadRewardedAd(rewardedAdButton.CheckAndUpdateState);
    }
  }

  public void HighlightDeal()
  {
    NavCell.ShowInfoBubble(TranslationStore.GetTranslation("store.special_offer_available"));
  }

  public void ScrollTo(string section)
  {
    scrollTween.Cancel();

    // 1f is at the top. 0f at the bottom.
    float scrollPosition = 1f;

    switch (section)
    {
      case "soft_currency":
        scrollPosition = softCurrencyScrollPosition;
        break;
      case "hard_currency":
        scrollPosition = hardCurrencyScrollPosition;
        break;
    }

    // Tweens from the current position to the target over one second. An unknown section keeps 1f
    // and scrolls to the top.
    var sequence = LeanTween.value(storeCollectionList.gameObject,
      val => { storeCollectionList.verticalNormalizedPosition = val; }, storeCollectionList.verticalNormalizedPosition,
      scrollPosition, 1f)
      .setEase(LeanTweenType.easeOutExpo);

    scrollTween = new RunningTween(sequence);
  }

  public void SetOnFocusAction(UnityEngine.Events.UnityAction onFocus)
  {
    this.onFocus = onFocus;
  }

  public void RemoveAdRemovalPerks()
  {
    for(int i = 0; i < storeCollections.Count; i++)
    {
      storeCollections[i].RemoveAdRemovalPerks();
    }
  }

  #endregion


  #region Load Initial Content

  private void InitializePurchases(UnityEngine.Events.UnityAction<Model.Purchase> buyProduct)
  {
    var purchasesForSale = PurchaseStore.AllItemReferences();

    var references = new string[purchasesForSale.Count];
    purchasesForSale.CopyTo(references);

    // Sort so that soft currency is listed first.
    Array.Sort(references, (a, b) => (a == b) ? 0 : (a == "soft_currency") ? -1 : (b == "soft_currency") ? 1 : 0);

    foreach (string reference in references)
    {
      GameObject purchaseObject = (GameObject)Instantiate(storeCollectionPrefab);
      purchaseObject.transform.SetParent(collectionsContainer.transform, false);
      
      var purchases = PurchaseStore.GetAllForItem(reference);

      var collection = purchaseObject.GetComponent<StoreCollection>();
      storeCollections.Add(collection);

      string firstPurchaseLang = null;
      // When true, the hard currency collection gets an extra translated line about removing ads,
      // and every collection receives the flag.
      bool removeAds = AdManager.ShouldShowRemoveAdsWithPurchaseLangForUser(user);
      if (reference == "hard_currency" && removeAds)
      {
        firstPurchaseLang = TranslationStore.GetTranslation("store.purchase_to_remove_ads");
      }

      collection.Initialize(reference, purchases, buyProduct, firstPurchaseLang, removeAds);
    }
  }

  private void InitializeLimitedOffer()
  {
    offer = OfferManager.LastActiveOffer;

    // An expired offer still stays in the offer field, so the next Update sets it to null and the
    // bubble hides.
    if (offer == null || offer.Expired)
    {
      return;
    }

    NavCell.SetNotificationBubble("!");
    
    GameObject dealObject = (GameObject)Instantiate(limitedStoreCollectionPrefab);
    dealObject.transform.SetParent(collectionsContainer.transform, false);
    // Moved to the top so the deal leads the list, even when it is added after the regular
    // collections on a later FocusIn.
    dealObject.transform.SetAsFirstSibling();

    var collection = dealObject.GetComponent<LimitedDealsStoreCollection>();
    collection.Initialize(offer, purchaseDeal);
    storeCollections.Add(collection);
  }

  #endregion


  #region Update

  private void Update()
  {
    RemoveEmptyStoreCollections();
    RemoveExpiredDeal();
    // Runs after RemoveExpiredDeal, so the bubble hides in the same frame the offer expires.
    UpdateNotificationBubbleStatus();
  }

  private void RemoveEmptyStoreCollections()
  {
    if (!storeCollections.IsDefinedAndHasElements()) return;

    for (int i = storeCollections.Count - 1; i >= 0; i--)
    {
      var collection = storeCollections[i];
      if (collection.IsEmpty())
      {
        collection.Destroy();
        storeCollections.RemoveAt(i);
      }
    }
  }

  private void RemoveExpiredDeal()
  {
    if (offer == null)
    {
      return;
    }

    if (offer.Expired)
    {
      offer = null;
    }
  }

  private void UpdateNotificationBubbleStatus()
  {
    if (NavCell != null && offer == null)
    {
      NavCell.HideNotificationBubble();
    }
  }

  #endregion

}
