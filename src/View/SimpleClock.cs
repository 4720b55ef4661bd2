/*
 * Writes getTimeRemaining() as a long duration once a second, starting immediately. StartTicking
 * cancels any earlier repetition, so only one repetition runs. When shouldStopTicking returns
 * true, ticking ends before any text is written.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
	public class SimpleClock : MonoBehaviour
	{
		private const float UPDATE_INTERVAL = 1f;
		
		[SerializeField]
		private Text time;

		private Func<TimeSpan> getTimeRemaining;
		private Func<bool> shouldStopTicking;


		public void Initialize(Func<TimeSpan> getTimeRemaining, Func<bool> shouldStopTicking = null)
		{
			this.getTimeRemaining = getTimeRemaining;
			this.shouldStopTicking = shouldStopTicking;
		}
		
		public void StartTicking()
		{
			StopTicking();
			// The method is found by its name string, so renaming Tick stops the clock without a
			// compile error.
			InvokeRepeating("Tick", 0, UPDATE_INTERVAL);
		}

		private void StopTicking()
		{
			CancelInvoke();
		}

		private void Tick()
		{
			if (shouldStopTicking != null && shouldStopTicking())
			{
				StopTicking();
				return;
			}

			time.text = TextFormatter.LongDuration(getTimeRemaining());
		}
	}
}
