/*
 * Base for a top-bar currency display. Subclasses supply the real amount through CurrencyAmount,
 * and the display text can be set, tweened to that amount or tweened by a change. In the Lobby
 * scene, while not paused, Update rewrites the text on any frame where the amount differs from the
 * cached quantity. Pausing lets a tween run without being overwritten.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace View
{
	public abstract class TopBarCurrency : MonoBehaviour
	{
		[SerializeField]
		private QuantityDisplayText displayText;

		private long quantity;

		/// <summary>
		/// Set once in Start. It is false until then and in any scene not named "Lobby", which
		/// turns the per-frame refresh off.
		/// </summary>
		private bool inLobby;

		private bool paused;

		protected abstract long CurrencyAmount { get; }

		public RectTransform RectTransform
		{
			get
			{
				return this.displayText.RectTransform;
			}
		}

		public long CurrentShownQuantity
		{
			get
			{
				return this.displayText.ShownQuantity;
			}
		}

		public void SetTextToPlayerInventoryValue()
		{
			this.quantity = this.CurrencyAmount;
			this.SetDisplayText(this.CurrencyAmount);
		}

		public void Pause()
		{
			this.paused = true;
		}

		public void Unpause()
		{
			this.paused = false;
		}

		public void SetDisplayText(long quantity)
		{
			this.displayText.SetText(quantity);
		}

		public void TweenText(bool useAmountChange, long amountChangedBy, float? animationTime = null, UnityAction onTweenComplete = null)
		{
			// With useAmountChange the text moves by amountChangedBy; otherwise it tweens to the
			// current CurrencyAmount and amountChangedBy is ignored.
			if (useAmountChange)
			{
				this.displayText.TweenTextByAmount(amountChangedBy, animationTime, onTweenComplete, true);
				return;
			}
			this.displayText.TweenText(this.CurrencyAmount, animationTime, onTweenComplete, true);
		}

		public void ShowCurrencyChange(long amountChangedBy, float? animationTime = null)
		{
			this.displayText.TweenQuantityChange(amountChangedBy, animationTime);
		}

		public void SetUseLongText(bool useLongText)
		{
			this.displayText.SetUseLong(useLongText);
		}

		private void TweenQuantityChangeText(int quantityChange, float animationTime)
		{
			this.displayText.TweenQuantityChange(quantityChange, animationTime);
		}

		private void Start()
		{
			this.inLobby = (SceneManager.GetActiveScene().name == "Lobby");
		}

		private void Update()
		{
			if (this.paused || !this.inLobby)
			{
				return;
			}
			if (this.CurrencyAmount != this.quantity)
			{
				this.SetDisplayText(this.CurrencyAmount);
			}
		}
	}
}
