/*
 * Modal offering the store purchases for one item type, such as more hard currency, with entry and
 * exit animations. Show builds a store collection from the data's item type and, once the entry
 * animation ends, starts bouncing random purchases one after another. A chosen purchase is passed
 * to the callback from Initialize together with the data's context. On close, the exit animation
 * runs before the collection is destroyed and the close action is called.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

public class ImpulsePurchaseModal : Modal<ImpulsePurchaseModalData>
{
	[SerializeField] VerticalLayoutGroup collectionsContainer;
	[SerializeField] GameObject storeCollectionPrefab;
	[SerializeField] ScrollRect storeCollectionList;
	[SerializeField] View.ImpulsePurchaseModalAnimator animator;

	UnityAction<Purchase, PurchaseContext> itemPurchaseAction;
	View.StoreCollection storeCollection;
	ImpulsePurchaseModalData data;

	public override bool AllowStacking
	{
		get { return true; }
	}

	public enum PurchaseType
	{
		HardCurrency,
		SoftCurrency
	}

	public enum PurchaseContext
	{
		None,
		CategoryShuffler,
		FinalJeopardyShuffler,
		PowerupRespin,
		WinStreakSaver
	}

	public void Initialize( UnityAction<Purchase, PurchaseContext> buyProduct, View.TopBar topBar )
	{
		itemPurchaseAction = buyProduct;
		animator.Initialize( topBar );
	}

	public override void Show( ImpulsePurchaseModalData obj, Dictionary<Utilities.ModalAction, UnityAction> actions )
	{
		this.data = obj;
		gameObject.SetActive( true );
		// Only the back button can dismiss it at first. The close button switches to fully
		// dismissable just before running the close action.
		Dismissability = Modal.DismissabilityType.DismissableOnlyByBackButton;

		CloseButton.SetAction( delegate()
		{
			Dismissability = Modal.DismissabilityType.Dismissable;
			actions[Utilities.ModalAction.Close]();
		} );

		BeforeHideAction = BeforeModalClose;

		PopulatePurchases( obj.Type.Reference() );
		animator.AnimateEntry( delegate() { AnimatePurchases(); } );
	}

	void AnimatePurchases( View.Purchase purchase = null )
	{
		if( !storeCollection.Purchases.IsDefinedAndHasElements() )
			return;

		// The first pick is random. Each later pick excludes the purchase that just bounced, so
		// the same one does not bounce twice in a row.
		purchase = purchase == null ?
				   storeCollection.Purchases.PickOne() :
				   Gilbert.ChooseFromListWhileExcluding( purchase, storeCollection.Purchases );

		// When each bounce ends, the next one is scheduled, so bouncing goes on with a random
		// pause between items.
		this.Schedule( Gilbert.Rand.Next( 0, 2 ), delegate() { purchase.Bounce( delegate() { AnimatePurchases( purchase ); } );} );
	}

	void PopulatePurchases( string itemReference )
	{
		List<Purchase> purchasesToShowList = PurchaseStore.GetAllForItem( itemReference );

		GameObject collectionGo = Instantiate( storeCollectionPrefab );
		collectionGo.transform.SetParent( collectionsContainer.transform, false );
		storeCollection = collectionGo.GetComponent<View.StoreCollection>();
		string titleTranslationPrefix = null;

		bool ownsTopCurrencyPackage = AdManager.ShouldShowRemoveAdsWithPurchaseLangForUser( Valrovan.Instance.User );
		// The remove-ads title prefix applies only to the hard-currency list and only when
		// AdManager says so for the current user.
		if( itemReference == "hard_currency" && ownsTopCurrencyPackage )
		{
			titleTranslationPrefix = TranslationStore.GetTranslation( "store.purchase_to_remove_ads" );
		}

		storeCollection.Initialize( itemReference, purchasesToShowList,
				delegate( Purchase purchase )
				{
					itemPurchaseAction( purchase, data.Context );
				},
				titleTranslationPrefix,
				ownsTopCurrencyPackage
		);
	}

	void BeforeModalClose( UnityAction closeAction )
	{
		// Destruction and the close action wait for the exit animation, which is given the
		// purchase context.
		animator.AnimateExit( data.Context,
			delegate()
			{
				foreach( Transform child in collectionsContainer.transform )
				{
					Destroy( child.gameObject );
				}

				storeCollection = null;
				if( closeAction != null )
				{
					closeAction();
				}
			} );
	}
}
