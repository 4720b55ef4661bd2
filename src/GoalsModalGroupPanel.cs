/*
 * Builds one goal group's section of the goals modal: a gradient background, a header with a
 * countdown clock, and one entry for each goal whose reward is not yet claimed. The clock polls
 * GetTimeRemaining, which also refreshes the goals. When the group's expiration time has changed
 * since the panel was built, the entries are rebuilt. Claiming an entry animates it away and
 * slides the entries below it up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Model;
using Utilities;

public class GoalsModalGroupPanel : MonoBehaviour
{
	[SerializeField] View.RewardEntriesAnimator entriesAnimator;
	[SerializeField] GradientImage backgroundGradient;
	[SerializeField] PrefabInstantiator headerPrefabber;
	[SerializeField] MultiPrefabInstantiator goalEntryPrefabber;

	GoalGroup goalGroup;
	DateTime expirationTimeWhenOpened;
	View.TopBar topBar;

	public void Initialize( GoalGroup goalGroup, string titleKey, Gradient gradient, View.TopBar topBar, User user )
	{
		this.goalGroup = goalGroup;
		this.topBar = topBar;
		// Keeps the expiration seen at build time, so GetTimeRemaining can tell when the goal
		// period has rolled over.
		this.expirationTimeWhenOpened = goalGroup.ExpirationTime;
		backgroundGradient.Gradient = gradient;

		InitializeHeader( titleKey, gradient, user );
		PopulateGoals();
	}

	void InitializeHeader( string titleKey, Gradient gradient, User user )
	{
		GoalsModalHeader header = headerPrefabber.Instantiate<GoalsModalHeader>();
		header.Initialize( titleKey,
			delegate()
			{
				return this.GetTimeRemaining( user );
			},
			gradient );
	}

	void PopulateGoals()
	{
		// Clears earlier entries so a rebuild after rollover does not stack duplicates.
		goalEntryPrefabber.DestroyAllObjects();

		foreach( PlayerGoal goal in goalGroup.Goals )
		{
			if( goal.RewardClaimed )
				continue;

			View.GoalsModalEntry entry = goalEntryPrefabber.InstantiateOneOfMany<View.GoalsModalEntry>();
			entry.Initialize( goal, topBar,
				delegate( View.GoalsModalEntry thisEntry )
				{ 
					OnClaimAction( thisEntry );
				} );
		} 
	}

	void OnClaimAction( View.GoalsModalEntry rewardToConsume )
	{
		var entries = goalEntryPrefabber.InstantiatedObjects;
		// Entries are matched by GameObject, and every later index is collected so those rows can
		// be animated into the freed space.
		int indexOfRewardToConsume = entries.FindIndex( entry => entry == rewardToConsume.gameObject );
		List<RectTransform> entriesBelowRewardToConsume = new List<RectTransform>();

		for( int i = indexOfRewardToConsume + 1; i < entries.Count; i++ )
			entriesBelowRewardToConsume.Add( entries[i].transform as RectTransform );

		entriesAnimator.AnimateRewardConsumption( rewardToConsume.gameObject, entriesBelowRewardToConsume,
			delegate()
			{
				// The entry is removed from the instantiator's list before it is destroyed, so
				// later claims compute indexes without it.
				entries.Remove( rewardToConsume.gameObject );
				UnityEngine.Object.Destroy( rewardToConsume.gameObject );
			} );
	}

	TimeSpan GetTimeRemaining( User user )
	{
		CurrentGoalHelper.UpdateCurrentGoalsAndLog( user );

		// A changed expiration means a new period, so the entries are rebuilt and the new
		// expiration is stored to avoid rebuilding again on the next tick.
		if( goalGroup.ExpirationTime != expirationTimeWhenOpened )
		{
			PlayerGoalStore.DailyGoals.RecordGoalIntroducedToUser();
			PopulateGoals();
			this.expirationTimeWhenOpened = goalGroup.ExpirationTime;
		}

		return goalGroup.TimeRemaining;
	}
}
