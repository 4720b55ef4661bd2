/*
 * One mastery star: Fill always shows the fill and turns on the animator and sparkle only when
 * sparkle is true; Animate fires the "fill" trigger.
 */
using UnityEngine;

public class StageMasteryStar : MonoBehaviour
{
	[SerializeField]
	private GameObject starFill;

	[SerializeField]
	private GameObject sparkle;

	[SerializeField]
	private Animator animator;
	
	public void Fill(bool sparkle)
	{
		animator.enabled = sparkle;
		starFill.gameObject.SetActive(true);
		this.sparkle.gameObject.SetActive(sparkle);
	}

	public void Animate()
	{
		animator.SetTrigger("fill");
	}
}
