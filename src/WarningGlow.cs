using UnityEngine;
using View;

/// <summary>
/// A glow that comes up while the clue's timer runs low and pulses until the clue is answered.
/// </summary>
public class WarningGlow : MonoBehaviour
{
    private const float FADE_TIME = 0.4f;

    [SerializeField] private CanvasGroup glow;
    /// <summary>
    /// Share of the clue's time left at which the glow comes up.
    /// </summary>
    [SerializeField] private float warningFraction = 0.25f;

    private Model.Question question;
    private bool showing;
    private int pulseTweenId = -1;

    public void Init(Model.Question question)
    {
        this.question = question;
        StopGlow();
        enabled = true;
    }

    public void TurnOff()
    {
        question = null;
        StopGlow();
        enabled = false;
    }

    void Update()
    {
        if (question == null || showing || !question.TimerStarted)
        {
            return;
        }

        if (question.TimeRemaining <= question.TotalTimeAllowed * warningFraction)
        {
            StartGlow();
        }
    }

    private void StartGlow()
    {
        showing = true;
        glow.gameObject.SetActive(true);
        glow.alpha = 0f;
        pulseTweenId = LeanTween.alphaCanvas(glow, 1f, FADE_TIME)
            .setEase(LeanTweenType.easeInOutSine)
            .setLoopPingPong()
            .id;
    }

    private void StopGlow()
    {
        showing = false;
        if (pulseTweenId >= 0)
        {
            LeanTween.cancel(pulseTweenId);
            pulseTweenId = -1;
        }
        glow.alpha = 0f;
        glow.gameObject.SetActive(false);
    }
}
