/*
 * Shop card for one limited offer. It builds the inner offer display, keeps the PlayerOffer for
 * the owning collection's expiry check, and binds the button to buy the offer's purchase.
 */
using Model;
using UnityEngine;
using Utilities;

namespace View
{
  public class ShopLimitedDealDisplay : MonoBehaviour
  {

    #region Properties

    [SerializeField] private PrefabInstantiator dealDisplayPrefabber;
    [SerializeField] private JButton button;

    public PlayerOffer PlayerOffer { get; private set; }

    #endregion


    #region Initialization

    public void Initialize(PlayerOffer playerOffer, UnityEngine.Events.UnityAction<Model.Purchase> onClick)
    {
      var display = dealDisplayPrefabber.Instantiate<LimitedDealDisplay>();
      display.Initialize(playerOffer);
      PlayerOffer = playerOffer;
      // Captures playerOffer, so a click buys the purchase of the offer passed to this call.
      button.SetAction(() => onClick(playerOffer.Offer.Purchase));
    }

    #endregion


    #region Destruction

    public void Destroy()
    {
      Destroy(gameObject);
    }

    #endregion

  }

}
