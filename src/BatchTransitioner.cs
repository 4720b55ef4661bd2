/*
 * Starts each listed transitioner toward one target and returns the longest duration they report,
 * or zero when the list is empty.
 */
using UnityEngine;

public class BatchTransitioner : Transitioner
{
	[SerializeField]
	private Transitioner[] transitioners;


	public override float Begin (int to)
	{
		var duration = 0f;
		foreach (var transitioner in transitioners)
		{
			duration = Mathf.Max(duration, transitioner.Begin(to));
		}

		return duration;
	}
}
