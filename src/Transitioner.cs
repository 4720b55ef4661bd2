/*
 * Base for transitions, where each instance starts toward target 0 on Awake.
 */
using UnityEngine;

public abstract class Transitioner : MonoBehaviour
{
	void Awake()
	{
		Begin(0);
	}

	/// <summary>
	/// Returns the transition's length in seconds.
	/// </summary>
	public abstract float Begin(int to);
}
