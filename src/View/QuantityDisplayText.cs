/*
 * Shows a currency quantity and animates its changes. internalQuantity holds the last committed
 * value. SetText formats it with commas, or in short cash form, depending on useLongText.
 * TweenText counts the shown number to a target, with an optional scale pulse, and commits the
 * target when finished. TweenQuantityChange spawns a floating change label beside it. Awake caches
 * the Text, so nothing here may run before it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
	[RequireComponent(typeof(Text))]
	[RequireComponent(typeof(JText))]
	public class QuantityDisplayText : MonoBehaviour
	{
		private const float DEFAULT_TWEEN_TIME = 0.6f;

		[SerializeField]
		private GameObject quantityChangeTextPrefab;

		private Text quantity;
		private bool useLongText;
		/// <summary>
		/// This is committed only when a count tween completes. If the text is going from 100 to
		/// 150 and TweenTextByAmount(20) is called, the new target is 120.
		/// </summary>
		private long internalQuantity;
		
		public RectTransform RectTransform
		{
			get { return transform as RectTransform; }
		}

		public long ShownQuantity
		{
			get { return internalQuantity; }
		}

		public void SetUseLong(bool useLongText)
		{
			this.useLongText = useLongText;

			SetText(internalQuantity);
		}

		public void Initialize(long initialQuantity)
		{
			internalQuantity = initialQuantity;

			SetText(internalQuantity);
		}

		public void SetText(long quantity)
		{
			internalQuantity = quantity;
			this.quantity.text = useLongText ? TextFormatter.Commas(quantity) : TextFormatter.Cash(quantity, 2);
		}

		public void TweenTextByAmount(long amount, float? animationTime = null, UnityAction onTweenComplete = null, bool animateScale = true)
		{
			var finalQuantity = internalQuantity + amount;

			TweenText(finalQuantity, animationTime, onTweenComplete, animateScale);
		}

		public void TweenText(long finish, float? animationTime = null, UnityAction onTweenComplete = null, bool animateScale = true)
		{
			var actualTime = animationTime ?? DEFAULT_TWEEN_TIME;

			if (animateScale) 
			{
				// With the default 0.6 s, the text grows to 1.2 over 0.15 s, stays, and at 0.45 s
				// shrinks back to 1 over 0.15 s.
				var pulseTime = actualTime / 4;
				LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), pulseTime);
                LeanTween.scale(gameObject, Vector3.one, pulseTime).setDelay(pulseTime * 3);
			}


			quantity.TweenCash(internalQuantity, finish, actualTime)
				.AddOnComplete(() => 
				{
					// Initialize commits finish and redraws it in the current format before
					// onTweenComplete runs.
					Initialize(finish);
		            onTweenComplete.SafeInvoke();
				});
		}

		public void TweenQuantityChange(long amountChangedBy, float? animationTime = null)
		{
			var actualTime = animationTime ?? DEFAULT_TWEEN_TIME;

			var quantityChangeTextObject = Instantiate(quantityChangeTextPrefab);
			// The label is parented to this text's parent without keeping its world position, and
			// then animated from this text's position.
			quantityChangeTextObject.transform.SetParent(transform.parent.transform, false);

			var topBarQuantityChangeText = quantityChangeTextObject.GetComponent<TopBarQuantityChangeText>();
			topBarQuantityChangeText.Animate(amountChangedBy, actualTime, transform.position);
		}

		private void Awake()
		{
			quantity = gameObject.GetComponent<Text>();
		}
	}
}
