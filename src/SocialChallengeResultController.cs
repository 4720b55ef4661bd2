/*
 * Shows the user the outcome of sending social challenges by tying the store's events to a
 * processing modal and a timeout. resultAction holds what ShowChallengeResultModal does next: it
 * starts as showing the processing modal, each store event or the timeout replaces it, and
 * OnCloseResultModal resets it. An event that arrives while the processing modal is up shows its
 * result at once. Otherwise the result waits until ShowChallengeResultModal is called. Closing a
 * result reports success or failure through onResult and clears the waiting and bypass flags.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

public class SocialChallengeResultController : BaseController
{
    [SerializeField] private InformationModal informationModal;
    [SerializeField] private ProcessingModal processingModal;

    private const string OK_BUTTON_LANG_KEY = "ok";

    /// <summary>
    /// Called with true or false each time a result modal closes or the wait times out while
    /// processing.
    /// </summary>
    private UnityAction<bool> onResult;
    /// <summary>
    /// Next action for ShowChallengeResultModal; it is reset to ShowProcessingModal when any result
    /// closes.
    /// </summary>
    private UnityAction resultAction;

    /// <summary>
    /// True from ShowProcessingModal until a result closes; it decides whether a result is shown
    /// immediately or held in resultAction.
    /// </summary>
    private bool waitingForPayload;
    /// <summary>
    /// Key under which the result timeout is registered and later unregistered with TimeoutHelper.
    /// </summary>
    private static readonly string ChallengeResultWaitTimeOut = "socialChallengeResult";

    /// <summary>
    /// When true, a plain success result skips its modal and reports success directly. It is
    /// cleared after any result closes, so it applies to one send only.
    /// </summary>
    private bool bypassSuccessModal;

    public void Initialize(UnityAction<bool> onResult, bool bypassSuccessModal)
    {
        this.onResult = onResult;
        this.bypassSuccessModal = bypassSuccessModal;

        resultAction = ShowProcessingModal;

        // Six store handlers are attached here and detached in OnDestroy.
        ChallengeStore.ChallengeCreateRequestSentEvent += RegisterTimeoutAction;
        ChallengeStore.ChallengeCreateInternetLostEvent += ShowInternetDisconnectedModal;
        ChallengeStore.ChallengeCreateSuccessSomeChallengesExistEvent += ShowSendChallengesSuccessSomeChallengesExistModal;
        ChallengeStore.ChallengeCreateFailEvent += ShowSendChallengesFailModal;
        ChallengeStore.ChallengeCreateFailNotAuthorizedWithFacebookEvent += ShowNotAuthorizedForChallengesModal;
        ChallengeStore.ChallengeCreateSuccessEvent += ShowSendChallengesSuccessModal;
    }

    public void ShowChallengeResultModal()
    {
        resultAction();
    }

    private void RegisterTimeoutAction()
    {
        // If the timeout fires while the processing modal is up, the modal closes and success is
        // reported. Otherwise the next ShowChallengeResultModal call reports success without
        // showing any modal.
        TimeoutHelper.Instance.RegisterTimeout(ChallengeResultWaitTimeOut, TimeoutHelper.TIMEOUT_SOCIAL_CHALLENGE_RESULT, () =>
        {
            if (waitingForPayload)
            {
                HideSpecificModal(processingModal, true);
                OnCloseResultModal(true);
            }
            else
            {
                resultAction = () =>
                               {
                                   OnCloseResultModal(true);
                               };
            }
        });
    }

    private void ShowProcessingModal()
    {
        waitingForPayload = true;
        ModalData data = new ModalDataBuilder()
            .Title("challenge_mode.sending_challenges")
            .ValrovanEmotion(ValrovanEmotion.CueCard)
            .Build();
        ShowModal(processingModal, data);
    }

    private void ShowSendChallengesFailModal()
    {
        ModalData info = new ModalDataBuilder()
            .Description("challenge_mode.send_challenges_fail")
            .ActionButtonText(OK_BUTTON_LANG_KEY)
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();

        // Failure, disconnect and not-authorized results report false when dismissed; both success
        // variants report true.
        resultAction = () =>
                       {
                           ShowModal(informationModal, info, new Dictionary<ModalAction, UnityAction>
                           {
                               { ModalAction.Submit, () => { OnCloseResultModal(false); } }
                           });
                       };
        HideProccessingModalAndShowResult();
    }

    private void ShowSendChallengesSuccessModal(ChallengeCreatePayload payload)
    {
        // With bypassSuccessModal set, success goes straight to OnCloseResultModal(true) and no
        // information modal appears.
        if (bypassSuccessModal)
        {
            resultAction = () =>
                           {
                               OnCloseResultModal(true);
                           };
        }
        else
        {
            ModalData info = new ModalDataBuilder()
                .Title("success")
                .Description("challenge_mode.send_challenges_success")
                .ActionButtonText(OK_BUTTON_LANG_KEY)
                .ValrovanEmotion(ValrovanEmotion.OneThumbUp)
                .Build();

            resultAction = () =>
                           {
                               ShowModal(informationModal, info, new Dictionary<ModalAction, UnityAction>
                               {
                                   { ModalAction.Submit, () => { OnCloseResultModal(true); } }
                               });
                           };
        }
        HideProccessingModalAndShowResult();
    }

    private void ShowSendChallengesSuccessSomeChallengesExistModal(ChallengeCreatePayload payload)
    {
        ModalData info = new ModalDataBuilder()
            .Title("success")
            .Description("challenge_mode.send_challenges_success_some_challenges_exist")
            .ActionButtonText(OK_BUTTON_LANG_KEY)
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();
        resultAction = () =>
        {
            ShowModal(informationModal, info, new Dictionary<ModalAction, UnityAction>
                           {
                               { ModalAction.Submit, () => { OnCloseResultModal(true); } }
                           });
        };
        HideProccessingModalAndShowResult();
    }

    private void ShowInternetDisconnectedModal()
    {
        ModalData info = new ModalDataBuilder()
            .Description("challenge_mode.internet_connection_lost")
            .ActionButtonText(OK_BUTTON_LANG_KEY)
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();
        resultAction = () =>
                       {
                           ShowModal(informationModal, info, new Dictionary<ModalAction, UnityAction>
                           {
                               { ModalAction.Submit, () => { OnCloseResultModal(false); } }
                           });
                       };
        HideProccessingModalAndShowResult();
    }

    private void ShowNotAuthorizedForChallengesModal()
    {
        ModalData info = new ModalDataBuilder()
            .Description("challenge_mode.send_challenges_not_authorized")
            .ActionButtonText(OK_BUTTON_LANG_KEY)
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();

        resultAction = () =>
                       {
                           ShowModal(informationModal, info, new Dictionary<ModalAction, UnityAction>
                           {
                               { ModalAction.Submit, () => { OnCloseResultModal(false); } }
                           });
                       };
        HideProccessingModalAndShowResult();
    }

    private void HideProccessingModalAndShowResult()
    {
        // The timeout is cancelled on every result, so a late timeout cannot replace it. The
        // result shows now only if the processing modal is up; otherwise it waits in resultAction.
        TimeoutHelper.Instance.UnregisterTimeout(ChallengeResultWaitTimeOut);
        if (waitingForPayload)
        {
            HideSpecificModal(processingModal, true);
            resultAction();
        }
    }

    private void OnCloseResultModal(bool success)
    {
        // Hides the open modal, reports the outcome, then restores the initial state so the next
        // send starts again from the processing modal.
        HideModal();
        onResult.SafeInvoke(success);
        resultAction = ShowProcessingModal;
        waitingForPayload = false;
        bypassSuccessModal = false;
    }

    /// <summary>
    /// Matches OnCloseResultModal(true), except that bypassSuccessModal is left unchanged.
    /// </summary>
    private void OnCloseSuccessModal()
    {
        HideModal();
        onResult.SafeInvoke(true);
        resultAction = ShowProcessingModal;
        waitingForPayload = false;
    }

    /// <summary>
    /// The store's events are static, so every handler added in Initialize is removed here;
    /// otherwise they would keep calling this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        ChallengeStore.ChallengeCreateRequestSentEvent -= RegisterTimeoutAction;
        ChallengeStore.ChallengeCreateSuccessEvent -= ShowSendChallengesSuccessModal;
        ChallengeStore.ChallengeCreateFailEvent -= ShowSendChallengesFailModal;
        ChallengeStore.ChallengeCreateFailNotAuthorizedWithFacebookEvent -= ShowNotAuthorizedForChallengesModal;
        ChallengeStore.ChallengeCreateInternetLostEvent -= ShowInternetDisconnectedModal;
        ChallengeStore.ChallengeCreateSuccessSomeChallengesExistEvent -= ShowSendChallengesSuccessSomeChallengesExistModal;
    }
}
