using System.Collections.Generic;
using UnityEngine;
using Utilities;

public class StageMasteryStars : MonoBehaviour
{
	[SerializeField]
	private PrefabInstantiator[] starInstantiators;

	private List<StageMasteryStar> stars = new List<StageMasteryStar>();

	/// <summary>
	/// Initializes the stars and returns the next star to fill, or null if all are filled
	/// </summary>
	public StageMasteryStar Initialize(int tiersCompleted, bool sparkle = false)
	{
		// While the feature is off, no stars are made and null comes back.
		if (Feature.Disabled("stage_mastery"))
		{
			return null;
		}

		// Stars are appended on each call, so Initialize should run only once per object.
		foreach (var instantiator in starInstantiators)
		{
			stars.Add(instantiator.Instantiate<StageMasteryStar>());
		}

		UpdateTier(tiersCompleted, sparkle);

		// Returns the first unfilled star; when the tier count reaches the star count, null comes
		// back.
		return tiersCompleted < starInstantiators.Length ? stars[tiersCompleted] : null;
	}

	public void UpdateTier(int tiersCompleted, bool sparkle = false)
	{
		// Fills the first tiersCompleted stars only; this never unfills stars, so a lower tier
		// count leaves the extra stars filled.
		for (var i = 0; i < stars.Count; i++)
		{
			if (tiersCompleted <= i)
			{
				break;
			}

			stars[i].Fill(sparkle);
		}
	}
}
