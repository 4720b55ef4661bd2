/*
 * Sets a goal group header's translated title and gradient, then starts a countdown clock that
 * asks the given function for the remaining time. The second delegate returns true once this
 * header's GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Utilities;

public class GoalsModalHeader : MonoBehaviour
{
    [SerializeField] PrefabInstantiator clockPrefabber;
    [SerializeField] Text titleText;
    [SerializeField] GradientImage background;

    public void Initialize( string titleKey, Func<TimeSpan> getRemainingTime, Gradient gradient )
    {
        titleText.text = TranslationStore.GetTranslation( titleKey );
        background.Gradient = gradient;

        View.ClockWithInfoText clock = clockPrefabber.Instantiate<View.ClockWithInfoText>();
		clock.Initialize( getRemainingTime, delegate()
            {
                return !this.gameObject.activeSelf;
            } );

        clock.StartTicking();
        clock.SetInfoText( "goal.timer.ends_in" );
    }
}
