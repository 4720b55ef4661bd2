
/// <summary>
/// A 24-hour goal group that keeps its stage reference, games-played count and introduced flag in
/// UserDataStore under fixed keys rather than in fields. Update refreshes the stage and resets the
/// other two whenever the base group replaces the goals.
/// </summary>
public class DailyGoalGroup : GoalGroup
{
	private const string STAGE_REF_USERDATA = "daily_goal_stage_reference";
	private const string GAMES_PLAYED_USERDATA = "daily_goal_games_played";
	private const string INTRODUCED_USERDATA = "daily_goal_introduced";

    public DailyGoalGroup() : base()
    {
        
    }
	
    public override Model.GoalInterval Interval
    {
		get { return Model.GoalInterval.Daily; }
	}
	
	public override int DurationInHours
	{
		get { return 24; }
	}
	
	public string StageReference
	{
		// Until a stage reference has been stored, the first non-special stage's reference is
		// returned.
		get { return UserDataStore.GetString(STAGE_REF_USERDATA, StageStore.FirstNonSpecialStage().Reference); }
		
		private set { UserDataStore.Set(STAGE_REF_USERDATA, value); }
	}
	
	public int GamesPlayed
	{
		get { return UserDataStore.GetInt(GAMES_PLAYED_USERDATA, 0); }
		
		set { UserDataStore.Set(GAMES_PLAYED_USERDATA, value); }
	}
	
	public bool IntroducedToUser
	{
		get { return UserDataStore.GetBool(INTRODUCED_USERDATA, false); }
		
		set { UserDataStore.Set(INTRODUCED_USERDATA, value); }
	}
	
	protected override string ExpirationUserDataKey
	{
		get { return "daily_goal_expiration"; }
	}
	
	protected override string GoalAmountSettingsKey
	{
		get { return "goals.daily_amount"; }
	}
	
	protected override int StartIndex
	{
		get { return 0; }
	}
	
	public void RecordGamePlayed()
	{
		GamesPlayed++;
	}

	public void RecordGoalIntroducedToUser()
	{
		IntroducedToUser = true;
	}
	
	public override bool Update(Model.User user)
	{
		// The stage reference is refreshed from the user's level on every call, even when the base
		// group finds nothing to replace.
		StageReference = StageStore.LastUnlockedStage(user.Level).Reference;
		
		if (base.Update(user))
		{
			// New goals restart the games-played count and must be introduced to the user again.
			GamesPlayed = 0;
			IntroducedToUser = false;
			
			return true;
		}
		
		return false;
	}
}
