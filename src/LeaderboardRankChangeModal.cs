/*
 * Shows a leaderboard rank change: a countdown to the board's end, a title and header picked by
 * leaderboard type, and a list of entries that starts animating half a second after showing.
 * Initialize must supply the user before Show, since logging and entry population use it. Closing
 * runs the caller's Close action and then logs the dismissal.
 */
using System.Collections.Generic;
using UnityEngine;
using View;
using Utilities;
using UnityEngine.UI;
using UnityEngine.Events;

public class LeaderboardRankChangeModal : Modal<VisibleRankChange>
{
    [SerializeField] private Text ribbonTitle;
    [SerializeField] private GameObject tournamentLBHeader;
    [SerializeField] private GameObject weeklyLBGHeader;
    [SerializeField] private GameObject friendLBHeader;
    [SerializeField] private GameObject eventLBHeader;
    [SerializeField] private Image eventIcon;
    [SerializeField] private PrefabInstantiator clockPrefabber;
    [SerializeField] private PrefabInstantiator rankChangeEntriesPrefabber;

    private Model.User user;

    private ClockWithInfoText clock;
    private LeaderboardRankChangeEntries entries;

    public void Initialize(Model.User user)
    {
        this.user = user;
    }

    public override void Show(VisibleRankChange obj, Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions)
    {
        gameObject.SetActive(true);

        InitializeTimeLeft(obj.Leaderboard);
        InitializeTitle(obj);
        InitializeEntries(obj);

        this.Schedule(0.5f, entries.Animate);
        JeopardyLogger.LeaderboardRankChangeShow(user, obj);

        CloseButton.SetAction(() =>
        {
            actions[ModalAction.Close]();
            JeopardyLogger.LeaderboardRankChangeDismiss(user, obj);
        });
    }

    private void InitializeTimeLeft(Model.Leaderboard lb)
    {
        clock = clockPrefabber.Instantiate<ClockWithInfoText>();

        // Boards without an end date hide the clock; otherwise the clock gets a function that
        // computes the remaining time from the current time.
        if (lb.EndDate == null)
        {
            clock.gameObject.SetActive(false);
        }
        else
        {
            clock.gameObject.SetActive(true);
            clock.SetInfoText("goal.timer.ends_in");
            clock.Initialize(() => lb.EndDate.Value - SystemTime.Now);
            clock.StartTicking();
        }
    }

    private void InitializeTitle(VisibleRankChange rankChange)
    {
        var type = rankChange.Leaderboard.LeaderboardType;
        var stageTitle = rankChange.StageName;
        // Tournament boards show the stage name; every other type looks up a subtitle keyed by its
        // type.
        ribbonTitle.text = (type == "tournament_highest_score_leaderboard") ? stageTitle : TranslationStore.GetTranslation("leaderboards.subtitles."+type);
        
        // At most one header is active; weekly and daily boards share the weekly header, and an
        // unlisted type shows none.
        friendLBHeader.SetActive(type == "all_time_facebook");
        tournamentLBHeader.SetActive(type == "tournament_highest_score_leaderboard");
        weeklyLBGHeader.SetActive(type == "weekly_cumulative_earned" || type == "daily_cumulative_earned");
        eventLBHeader.SetActive(type == "stage_cumulative_earned");
    
        // The event icon is only touched for stage boards that have a stage; for other types it
        // keeps whatever state it had.
        if (type == "stage_cumulative_earned" && rankChange.Leaderboard.Stage != null)
        {
            var evnt = rankChange.Leaderboard.Stage.ActiveEvent;
            eventIcon.gameObject.SetActive(evnt != null);         
            eventIcon.sprite = (evnt == null) ? null : evnt.Icon();
        }

    }

    private void InitializeEntries(VisibleRankChange change)
    {
        entries = rankChangeEntriesPrefabber.Instantiate<LeaderboardRankChangeEntries>();
        entries.Populate(user, change);
    }
}
