/*
 * Drives the top bar: two currency bars, a level info button, level progress and a slide animator.
 * Visual steps (slide down, expand a bar, fly an icon, tween the number, contract, slide up) are
 * not run directly. Each is queued with a numeric priority, and Animate starts draining the queue.
 * Every step's completion callback calls Consume to run the next, so steps play one after another
 * and the chain ends when the queue is empty. InitializeAnimatorQueue must run before any Queue or
 * Tween method, because those methods use the queue and marker list it creates.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;

namespace View
{
	public class TopBar : MonoBehaviour
	{
		[SerializeField]
		private SoftCurrencyBar softCurrencyBar;

		[SerializeField]
		private HardCurrencyBar hardCurrencyBar;

		[SerializeField]
		private LevelInfoButton levelInfoButton;

		[SerializeField]
		private LevelProgress levelProgress;

		[SerializeField]
		private TopBarAnimator animator;

		/// <summary>
		/// Pending steps keyed by priority: show 10000, expand 900, icon 800, number tween 600
		/// minus a counter, contract 100, hide 0.
		/// </summary>
		private PriorityQueue<int, UnityAction> queue;

		/// <summary>
		/// Markers recorded when expand or contract steps run. The expand queue methods check them
		/// to skip duplicates, and a hide step clears them.
		/// </summary>
		private System.Collections.Generic.List<AnimatorAction> seen;

		/// <summary>
		/// True while the queue is being drained; it stops Animate from starting a second chain.
		/// </summary>
		private bool animating = false;

		/// <summary>
		/// Number of soft tweens queued since the last soft contract finished; each new tween's
		/// priority is lowered by this much.
		/// </summary>
		private int softCurrencyTweenIncrementer;

		private int hardCurrencyTweenIncrementer;

		public LevelProgress LevelProgress
		{
			get
			{
				return this.levelProgress;
			}
		}

		public SoftCurrencyBar SoftCurrencyBar
		{
			get
			{
				return this.softCurrencyBar;
			}
		}

		public HardCurrencyBar HardCurrencyBar
		{
			get
			{
				return this.hardCurrencyBar;
			}
		}

		/// <summary>
		/// An explicit cast, so it throws if the bar's currency is of another type.
		/// </summary>
		public SoftCurrency SoftCurrency
		{
			get
			{
				return (SoftCurrency)this.softCurrencyBar.Currency;
			}
		}

		public HardCurrency HardCurrency
		{
			get
			{
				return (HardCurrency)this.hardCurrencyBar.Currency;
			}
		}

		/// <summary>
		/// Calling this again drops any pending steps and all markers.
		/// </summary>
		public void InitializeAnimatorQueue()
		{
			this.queue = new PriorityQueue<int, UnityAction>();
			this.seen = new System.Collections.Generic.List<AnimatorAction>();
			this.hardCurrencyBar.InitializeAnimator();
			this.softCurrencyBar.InitializeAnimator();
		}

		public void SetHandlers(UnityAction hardCurrencyPlusButtonAction, UnityAction softCurrencyPlusButtonAction, UnityAction hideClickAnywhereModal, UnityAction onSoftCurrencyExpandAction, UnityAction onLevelInfoOpened, UnityAction onHardCurrencyExpandAction)
		{
			this.softCurrencyBar.Initialize(softCurrencyPlusButtonAction, onSoftCurrencyExpandAction);
			this.hardCurrencyBar.Initialize(hardCurrencyPlusButtonAction, onHardCurrencyExpandAction);
			this.levelInfoButton.Initialize(onLevelInfoOpened, hideClickAnywhereModal);
		}

		public void PutOnDefaultLayer()
		{
			// The Canvas is moved to the sorting layer whose name matches the enum member's name.
			base.GetComponent<Canvas>().sortingLayerName = SortingLayer.Default.ToString();
		}

		public void PutOnModalsLayer()
		{
			base.GetComponent<Canvas>().sortingLayerName = SortingLayer.Modals.ToString();
		}

		public void HideLevelInfoBubble()
		{
			this.levelInfoButton.HideInfoBubble();
		}

		/// <summary>
		/// Snaps both currency texts to the current inventory values and sets XP with no tween.
		/// </summary>
		public void UpdateContents()
		{
			this.softCurrencyBar.Currency.SetTextToPlayerInventoryValue();
			this.hardCurrencyBar.Currency.SetTextToPlayerInventoryValue();
			this.levelProgress.UpdateXp(false, null);
		}

		public void TweenLevelProgress(UnityAction onComplete)
		{
			this.levelProgress.UpdateXp(true, onComplete);
		}

		public void PauseSoftCurrencyUpdate()
		{
			this.softCurrencyBar.Currency.Pause();
		}

		public void UnpauseSoftCurrencyUpdate()
		{
			this.softCurrencyBar.Currency.Unpause();
		}

		public void PauseHardCurrencyUpdate()
		{
			this.hardCurrencyBar.Currency.Pause();
		}

		public void UnpauseHardCurrencyUpdate()
		{
			this.hardCurrencyBar.Currency.Unpause();
		}

		public void Animate()
		{
			// Starts a chain only when none is running; steps queued in the meantime are picked up
			// by the running chain's Consume calls.
			if (this.animating)
			{
				return;
			}
			this.animating = true;
			this.Consume();
		}

		/// <summary>
		/// Each step must end by calling Consume from its completion callback. Otherwise the chain
		/// stops, animating stays true and later Animate calls do nothing.
		/// </summary>
		public void Consume()
		{
			if (this.queue.Empty)
			{
				this.animating = false;
				return;
			}
			UnityAction unityAction = this.queue.Dequeue();
			unityAction();
		}

		public void QueueShow()
		{
			if (this.animator == null)
			{
				return;
			}
			// The animator's Visible parameter is set as soon as SlideDown is called, so a bar
			// that is still sliding in already counts as visible and is not queued again.
			if (this.animator.GetVisibility())
			{
				return;
			}
			// This only queues the step; the caller still has to call Animate.
			queue.Enqueue(10000, delegate()
			{
				animator.SlideDown(Consume);
			});
		}

		public void QueueHide(UnityAction onComplete = null)
		{
			if (this.animator == null)
			{
				return;
			}
			if (!this.animator.GetVisibility())
			{
				return;
			}
			// When this step runs it drops every other pending step and all markers. After the
			// slide, Consume finds the queue empty unless steps were added during the slide, and
			// the chain ends.
			this.queue.Enqueue(0, delegate()
			{
				this.seen.Clear();
				this.queue.Clear();
				this.animator.SlideUp(delegate()
				{
					onComplete.SafeInvoke();
					this.Consume();
				});
			});
		}

		public void QueueExpandSoft(UnityAction onComplete = null)
		{
			// Skips while an expand marker is in seen. The marker is added when the step runs, not
			// when it is queued, so two expands queued before either runs are both kept.
			if (this.seen.Contains(AnimatorAction.HardCurrencyExpand))
			{
				return;
			}
			this.queue.Enqueue(900, delegate()
			{
			    // Pausing stops the currency's per-frame refresh from overwriting the text while
			    // the number tweens.
			    this.softCurrencyBar.Currency.Pause();
				this.softCurrencyBar.SetOnFinishedExpanding(delegate
				{
					onComplete.SafeInvoke();
					this.Consume();
				});
				this.softCurrencyBar.Expand(false);
				this.seen.Add(AnimatorAction.HardCurrencyExpand);
			});
		}

		public void QueueExpandHard(UnityAction onComplete = null)
		{
			if (this.seen.Contains(AnimatorAction.HardCurrencyExpand))
			{
				return;
			}
			this.queue.Enqueue(900, delegate
			{
				this.hardCurrencyBar.Currency.Pause();
				this.hardCurrencyBar.SetOnFinishedExpanding(delegate
				{
					onComplete.SafeInvoke();
					this.Consume();
				});
				this.hardCurrencyBar.Expand(false);
				this.seen.Add(AnimatorAction.HardCurrencyExpand);
			});
		}

		public void QueueContractSoft(UnityAction onComplete = null)
		{
			this.queue.Enqueue(100, delegate
			{
				// Removing the expand marker lets a later expand be queued again; a contract
				// marker is then recorded.
				this.seen.Remove(AnimatorAction.HardCurrencyExpand);
				this.seen.Remove(AnimatorAction.HardCurrencyContract);
				this.softCurrencyBar.SetOnFinishedContracting(delegate
				{
					// Reset only once contracting finishes, so the next batch of soft tweens
					// starts again at priority 600.
					this.softCurrencyTweenIncrementer = 0;
					onComplete.SafeInvoke();
					this.Consume();
				});
				this.softCurrencyBar.Contract();
				this.seen.Add(AnimatorAction.HardCurrencyContract);
			});
		}

		public void QueueContractHard(UnityAction onComplete = null)
		{
			this.queue.Enqueue(100, delegate
			{
				this.seen.Remove(AnimatorAction.HardCurrencyExpand);
				this.seen.Remove(AnimatorAction.HardCurrencyContract);
				this.hardCurrencyBar.SetOnFinishedContracting(delegate
				{
					this.hardCurrencyTweenIncrementer = 0;
					onComplete.SafeInvoke();
					this.Consume();
				});
				this.hardCurrencyBar.Contract();
				this.seen.Add(AnimatorAction.HardCurrencyContract);
			});
		}

		/// <summary>
		/// Queues expand, icon, number tween and contract for the currency named by reference,
		/// either "soft_currency" or "hard_currency". Any other reference queues nothing but still
		/// calls Animate. If the chosen bar is not ReadyToExpand, the method returns without
		/// animating. The icon step is added only when iconAnimator is given.
		/// </summary>
		public void TweenCurrency(string reference, CurrencyTextAnimProperties animProperties = null, CurrencyAnimator iconAnimator = null, UnityAction beforeIconAnimate = null, UnityAction afterTween = null, UnityAction afterExpand = null, UnityAction afterContract = null)
		{
			if (reference == "soft_currency")
			{
				if (!this.softCurrencyBar.ReadyToExpand)
				{
					return;
				}
				if (animProperties == null)
				{
					animProperties = new CurrencyTextAnimPropertiesBuilder().Build();
				}
				
                this.QueueExpandSoft(delegate
				{
					afterExpand.SafeInvoke();
				});
				// The icon step gets null as its own after-callback, and beforeIconAnimate runs
				// just before the icon flies.
				this.QueueTweenIconToSoftPopIn(iconAnimator, beforeIconAnimate, null);
				this.QueueTweenSoft(animProperties, delegate
				{
					afterTween.SafeInvoke();
				});
				this.QueueContractSoft(delegate
				{
					afterContract.SafeInvoke();
				});
			}
			else if (reference == "hard_currency")
			{
				if (!this.hardCurrencyBar.ReadyToExpand)
				{
					return;
				}
				if (animProperties == null)
				{
					animProperties = new CurrencyTextAnimPropertiesBuilder().Build();
				}
                this.QueueExpandHard(delegate
				{
					afterExpand.SafeInvoke();
				});
				this.QueueTweenIconToHardPopIn(iconAnimator, beforeIconAnimate, null);
				this.QueueTweenHard(animProperties, delegate
				{
					afterTween.SafeInvoke();
				});
				this.QueueContractHard(delegate
				{
					afterContract.SafeInvoke();
				});
			}
			this.Animate();
		}

		/// <summary>
		/// With amount 50, the built properties make TopBarCurrency.TweenText take its by-amount
		/// path with 50 instead of tweening to the inventory total.
		/// </summary>
		public void TweenCurrencyByAmount(string reference, long amount, CurrencyAnimator iconAnimator = null, UnityAction beforeIconAnimate = null, UnityAction afterTween = null, UnityAction afterExpand = null, UnityAction afterContract = null)
		{
			CurrencyTextAnimPropertiesBuilder currencyTextAnimPropertiesBuilder = new CurrencyTextAnimPropertiesBuilder();
			currencyTextAnimPropertiesBuilder.CalculateFinalUsingAmountChange(true);
			currencyTextAnimPropertiesBuilder.AmountChangedBy(amount);
			this.TweenCurrency(reference, currencyTextAnimPropertiesBuilder.Build(), iconAnimator, beforeIconAnimate, afterTween, afterExpand, afterContract);
		}

		public void QueueTweenIconToSoft(CurrencyAnimator iconAnimator, UnityAction beforeTween = null, UnityAction afterTween = null)
		{
			if (iconAnimator == null)
			{
				return;
			}
			this.queue.Enqueue(800, delegate()
			{
				beforeTween.SafeInvoke();
				iconAnimator.SendUp(delegate()
				{
					afterTween.SafeInvoke();
					this.Consume();
				}, this.softCurrencyBar.Currency.RectTransform, false);
			});
		}

		public void QueueTweenIconToSoftPopIn(CurrencyAnimator iconAnimator, UnityAction beforeTween = null, UnityAction afterTween = null)
		{
			if (iconAnimator == null)
			{
				return;
			}
			this.queue.Enqueue(800, delegate()
			{
				beforeTween.SafeInvoke();
				iconAnimator.InitializeAndSendUp(delegate()
				{
					afterTween.SafeInvoke();
					this.Consume();
				}, this.softCurrencyBar.Currency.RectTransform, true);
			});
		}

		public void QueueTweenIconToHard(CurrencyAnimator iconAnimator, UnityAction beforeTween = null, UnityAction afterTween = null)
		{
			if (iconAnimator == null)
			{
				return;
			}
			this.queue.Enqueue(800, delegate()
			{
				// Hard icon steps pause the hard bar's per-frame refresh before the icon flies.
				this.PauseHardCurrencyUpdate();
				beforeTween.SafeInvoke();
				iconAnimator.SendUp(delegate()
				{
					afterTween.SafeInvoke();
					this.Consume();
				}, this.hardCurrencyBar.Currency.RectTransform, false);
			});
		}

		public void QueueTweenIconToHardPopIn(CurrencyAnimator iconAnimator, UnityAction beforeTween = null, UnityAction afterTween = null)
		{
			if (iconAnimator == null)
			{
				return;
			}
			this.queue.Enqueue(800, delegate()
			{
				this.PauseHardCurrencyUpdate();
				beforeTween.SafeInvoke();
				iconAnimator.InitializeAndSendUp(delegate()
				{
					afterTween.SafeInvoke();
					this.Consume();
				}, this.hardCurrencyBar.Currency.RectTransform, true);
			});
		}

		/// <summary>
		/// Any reference other than "soft_currency" is treated as hard currency, here and in
		/// SecondsToContractAfter and Expand.
		/// </summary>
		public void Contract(string itemReference, UnityAction onComplete = null)
		{
			if (itemReference == "soft_currency")
			{
				this.QueueContractSoft(onComplete);
				return;
			}
			this.QueueContractHard(onComplete);
		}

		public float SecondsToContractAfter(string itemReference)
		{
			if (itemReference == "soft_currency")
			{
				return this.SoftCurrencyBar.SecondsToContractAfter;
			}
			return this.HardCurrencyBar.SecondsToContractAfter;
		}

		public void Expand(string itemReference, UnityAction onComplete = null)
		{
			if (itemReference == "soft_currency")
			{
				this.QueueExpandSoft(onComplete);
				return;
			}
			this.QueueExpandHard(onComplete);
		}

		public void TweenSoftCurrency(CurrencyTextAnimProperties animProperties = null, UnityAction afterExpand = null, UnityAction afterTween = null, UnityAction afterContract = null)
		{
			// Unlike TweenCurrency, this also queues a slide-down and has no readiness check and
			// no icon step.
			this.QueueShow();
			this.QueueExpandSoft(afterExpand);
			this.QueueTweenSoft(animProperties, afterTween);
			this.QueueContractSoft(afterContract);
			this.Animate();
		}

		public void QueueTweenSoft(CurrencyTextAnimProperties animProperties = null, UnityAction onComplete = null)
		{
			if (animProperties == null)
			{
				animProperties = new CurrencyTextAnimPropertiesBuilder().Build();
			}
			// Each tween queued before the soft contract finishes gets a priority one lower: first
			// 600, second 599, third 598. The counter rises when a tween is queued, not when it
			// runs.
			this.queue.Enqueue(600 - this.softCurrencyTweenIncrementer, delegate
			{
				// ShowChangeText adds a separate change readout next to the main number tween;
				// only the TweenText completion continues the chain.
				if (animProperties.ShowChangeText)
				{
					this.softCurrencyBar.Currency.ShowCurrencyChange(animProperties.AmountChangedBy, animProperties.AnimationTime);
				}
				this.softCurrencyBar.Currency.TweenText(animProperties.CalculateFinalUsingAmountChange, animProperties.AmountChangedBy, animProperties.AnimationTime, delegate
				{
					onComplete.SafeInvoke();
					this.Consume();
				});
			});
			this.softCurrencyTweenIncrementer++;
		}

		public void TweenHardCurrency(CurrencyTextAnimProperties animProperties = null, UnityAction afterExpand = null, UnityAction afterTween = null, UnityAction afterContract = null)
		{
			this.QueueShow();
			this.QueueExpandHard(afterExpand);
			this.QueueTweenHard(animProperties, afterTween);
			this.QueueContractHard(afterContract);
			this.Animate();
		}

		public void QueueTweenHard(CurrencyTextAnimProperties animProperties = null, UnityAction onComplete = null)
		{
			if (animProperties == null)
			{
				animProperties = new CurrencyTextAnimPropertiesBuilder().Build();
			}
			this.queue.Enqueue(600 - this.hardCurrencyTweenIncrementer, delegate
			{
				if (animProperties.ShowChangeText)
				{
					this.hardCurrencyBar.Currency.ShowCurrencyChange(animProperties.AmountChangedBy, animProperties.AnimationTime);
				}
				this.hardCurrencyBar.Currency.TweenText(animProperties.CalculateFinalUsingAmountChange, animProperties.AmountChangedBy, animProperties.AnimationTime, delegate
				{
					onComplete.SafeInvoke();
					this.Consume();
				});
			});
			this.hardCurrencyTweenIncrementer++;
		}

		public void SetSlideSpeed(float multiplier)
		{
			// Does nothing when no animator is assigned.
			if (this.animator == null)
			{
				return;
			}
			this.animator.SetSlideSpeed(multiplier);
		}

		private void Start()
		{
			// Purchase buttons show only in the scene named "Lobby", where the texts are also
			// refreshed from inventory; other scenes hide the buttons and leave the text as it is.
			bool flag = SceneManager.GetActiveScene().name == "Lobby";
			if (flag)
			{
				this.softCurrencyBar.ShowPurchaseButton();
				this.hardCurrencyBar.ShowPurchaseButton();
				this.UpdateContents();
				return;
			}
			this.softCurrencyBar.HidePurchaseButton();
			this.hardCurrencyBar.HidePurchaseButton();
		}

		/// <summary>
		/// The values mirror the priorities passed to Enqueue, but only the expand and contract
		/// members are stored in seen. Members that share a value are the same enum value, so
		/// HardCurrencyExpand equals SoftCurrencyExpand and List.Contains treats them alike.
		/// </summary>
		private enum AnimatorAction
		{
			SlideDown = 10000,
			HardCurrencyExpand = 900,
			SoftCurrencyExpand = 900,
			AnimateIcon = 800,
			HardCurrencyUpdate = 700,
			SoftCurrencyUpdate = 700,
			HardCurrencyTween = 600,
			SoftCurrencyTween = 600,
			HardCurrencyContract = 100,
			SoftCurrencyContract = 100,
			SlideUp = 0
		}
	}
}
