/*
 * Draws one leaderboard row: a rank or trophy, the level, the score with its currency icon, the
 * avatar, the name, the text colours and the background. Both public initializers feed Populate,
 * which sets every visual from plain values. The entry-model path then also applies the
 * rank-change badge. Avatars are only set up during Populate and are loaded later by calling
 * LoadAvatar, which lets Entries load them lazily. A row that belongs to the signed-in user
 * subscribes to name updates and unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
  public class LeaderboardEntry : MonoBehaviour
  {
    [SerializeField] private Text rank;
    [SerializeField] private Image background;
    [SerializeField] private Image trophy;
    [SerializeField] private Text playerName;
    [SerializeField] private Text playerLevel;
    [SerializeField] private ExpandableText dollarCount;
    [SerializeField] private Image jdIcon;
    [SerializeField] private Material inactiveMaterial;
    [SerializeField] private Image rankChangeBackground;
    [SerializeField] private Text rankChangeText;
    [SerializeField] private GameObject rankChange;
    [SerializeField] private Color playerCellTextColor;
    [SerializeField] private Color regularLightTextColor;
    [SerializeField] private Color regularDarkTextColor;
    [SerializeField] private Utilities.GenericAvatarInstantiator avatarPrefabber;

    /// <summary>
    /// LeaderboardType chooses the trophy sprites and the score format. Together with
    /// StageReference it also decides which score icon SetScoreIcon shows.
    /// </summary>
    public struct LeaderboardContext
    {
      public readonly string LeaderboardType;
      public readonly string StageReference;

      public LeaderboardContext(string leaderboardType, string stageReference)
      {
        this.LeaderboardType = leaderboardType;
        this.StageReference = stageReference;
      }
    }

    /// <summary>
    /// Backgrounds alternate by index parity: 0 and 2 give NormalBg1, and 1 gives NormalBg2. In C#,
    /// -1 % 2 is -1, not 0, so an index of -1 also gives NormalBg2.
    /// </summary>
    public static Sprite Background(int index)
    {
      var fileName = (index % 2 == 0) ? "NormalBg1" : "NormalBg2";
      return Resources.Load<Sprite>("Images/Leaderboards/" + fileName);
    }

    public bool AvatarLoaded { get; private set; }
    public bool Initialized { get; private set; }

    private GenericAvatar genericAvatar;
    private Model.User user;
    private bool isPlayer;
    private string facebookId;

    /// <summary>
    /// Passing enable false builds the row but leaves its GameObject inactive. Passing active false
    /// swaps in the inactive material. The rank-change badge is applied after Populate, so each
    /// repopulate refreshes it too.
    /// </summary>
    public void InitializeWithEntryModel(LeaderboardContext leaderboardContext, int index, Model.User user, Model.LeaderboardEntry entryModel, bool enable = true, bool active = true)
    {
      this.user = user;
      Populate(leaderboardContext, index, entryModel.Rank, entryModel.UserId, entryModel.Name, entryModel.Level, entryModel.Score, entryModel.EquippedTitle, entryModel.FacebookId, enable, active);
      this.facebookId = entryModel.FacebookId;
      SetRankChangedBy(entryModel.RankChange);
    }

    /// <summary>
    /// Used when there is no server entry for the user. Rank -1 falls outside 1–3, so it shows as
    /// text through TextFormatter.Rank, the score is 0, and the title comes from TitleHelper.
    /// </summary>
    public void InitializeWithUser(LeaderboardContext leaderboardContext, int index, Model.User user)
    {
      this.user = user;
      Populate(leaderboardContext, index, -1, user.Id, user.Name, user.Level, 0, TitleHelper.GetActive(), this.user.FacebookId);
    }

    public void SetScoreTextParentScrollRect(ScrollRect scrollRect)
    {
      dollarCount.SetParentScrollRect(scrollRect);
    }

    /// <summary>
    /// A null rankChange means this row prefab has no badge, so nothing is done. A change of 0
    /// hides the badge. For example, +3 loads the RankUp sprite and -2 loads RankDown, each with
    /// the signed number.
    /// </summary>
    public void SetRankChangedBy(int rankChangedBy)
    {
      if (rankChange == null)
      {
        return;
      }

      if (rankChangedBy == 0)
      {
        rankChange.SetActive(false);
        return;
      }

      var isDown = rankChangedBy < 0;
      rankChangeBackground.sprite = Resources.Load<Sprite>("Images/Leaderboards/Rank" + (isDown ? "Down" : "Up"));
      rankChangeText.text = TextFormatter.Signed(rankChangedBy);
      rankChange.SetActive(true);
    }

    /// <summary>
    /// Shows the caller's string as it is and leaves the badge sprite unchanged.
    /// </summary>
    public void ShowIncreaseForRankChangeModal(string rankChangedBy)
    {
      rankChangeText.text = rankChangedBy;
      rankChange.SetActive(true);
    }

    /// <summary>
    /// The tournament type shows comma-separated points and hides the currency icon. Every other
    /// type shows cash. The full comma form is passed as overflow text only when the cash form
    /// would be truncated; otherwise null is passed.
    /// </summary>
    public void SetDollarCount(string leaderboardType, long score)
    {
      if (leaderboardType == "tournament_highest_score_leaderboard")
      {
        dollarCount.SetText(TextFormatter.PointsFormattedWithCommas(score), null);
        jdIcon.gameObject.SetActive(false);
      }
      else
      {
        var overflow = TextFormatter.WouldTruncateCash(score) ? TextFormatter.Commas(score) : null;
        dollarCount.SetText(TextFormatter.Cash(score), overflow);
      }
    }

    public void LoadAvatar()
    {
      // Unity's overloaded equality makes a destroyed component compare equal to null. That check
      // lets queued callers reach a row that has already been torn down without error.
      if (this == null || genericAvatar == null || AvatarLoaded)
      {
        return;
      }

      // The flag is set before the load starts, so the per-frame calls from Entries' queue start
      // only one load per populate.
      AvatarLoaded = true;
      genericAvatar.LoadAvatar();
    }
    
    private void UpdateUserName(string name)
    {
      playerName.text = name;
    }

    private void Populate(LeaderboardContext leaderboardContext, int index, int rank, int userId, string name, int level, long score, string equippedTitle, string facebookId, bool enable = true, bool active = true)
    {
      // The score icon is set first. SetDollarCount below may then hide that icon for tournament
      // boards.
      SetScoreIcon(leaderboardContext);

      // Only ranks 1, 2 and 3 get a trophy sprite. Rank 0, -1 and anything above 3 show as text.
      if (rank > 0 && rank < 4)
      {
        trophy.sprite = Gilbert.LeaderboardRankIcon(rank, leaderboardContext.LeaderboardType);
        trophy.gameObject.SetActive(true);
        this.rank.gameObject.SetActive(false);
      }
      else
      {
        trophy.gameObject.SetActive(false);
        this.rank.gameObject.SetActive(true);
        this.rank.text = TextFormatter.Rank(rank);
      }

      playerLevel.text = TranslationStore.GetTranslation("level_interpolate", level);
      SetDollarCount(leaderboardContext.LeaderboardType, score);

      isPlayer = user.Id == userId;
      // The avatar is instantiated on the first populate and reused, so its load flag is reset.
      this.genericAvatar = this.avatarPrefabber.Instantiate();
      AvatarLoaded = false;
      this.genericAvatar.Initialize(user, new PlayerIdentifier(userId, facebookId), equippedTitle);

      // The player's row always shows the current user's name. Another user with a blank name
      // falls back to the digits of their user id.
      if (isPlayer)
      {
        playerName.text = user.Name;
      }
      else if (String.IsNullOrEmpty(name))
      {
        playerName.text = userId.ToString();
      }
      else
      {
        playerName.text = name;
      }

      playerLevel.color = isPlayer ? playerCellTextColor : regularLightTextColor;
      dollarCount.TextComponent.color = isPlayer ? playerCellTextColor : regularLightTextColor;
      this.rank.color = isPlayer ? playerCellTextColor : regularDarkTextColor;

      if (isPlayer)
      {
        background.sprite = Resources.Load<Sprite>("Images/Leaderboards/PlayerBg");
      }
      else
      {
        background.sprite = Background(index);
      }

      // A Unity object converts to true only when it is assigned. The material is reset to null in
      // the other branch so that a repopulated active row does not keep the inactive look.
      if (!active && inactiveMaterial)
      {
        background.material = inactiveMaterial;
      }
      else
      {
        background.material = null;
      }

      gameObject.SetActive(enable);
      Initialized = true;

      // Removing the handler before adding it keeps a single subscription when Populate runs again
      // on the same row.
      if (isPlayer)
      {
        AuthenticationStore.OnUserNameUpdate -= UpdateUserName;
        AuthenticationStore.OnUserNameUpdate += UpdateUserName;
      }
    }

    /// <summary>
    /// Score types other than Cash and EventPoints leave the icon sprite as it was.
    /// </summary>
    private void SetScoreIcon(LeaderboardContext leaderboardContext)
    {
      var leaderboardType = leaderboardContext.LeaderboardType;

      switch (LeaderboardScoreHelper.ScoreTypeForLeaderboard(leaderboardType, leaderboardContext.StageReference))
      {
        case LeaderboardScoreHelper.ScoreType.Cash:
          jdIcon.sprite = Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Items", "soft_currency"));
          break;

        case LeaderboardScoreHelper.ScoreType.EventPoints:
          jdIcon.sprite = StageStore.Get(leaderboardContext.StageReference).ThemedStageIcon();
          break;
      }
    }

    void OnDestroy()
    {
      // This condition matches the one under which Populate subscribed, so only subscribed rows
      // unsubscribe.
      if (isPlayer && Initialized)
      {
        AuthenticationStore.OnUserNameUpdate -= UpdateUserName;
      }
    }
  }
}
