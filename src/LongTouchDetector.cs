/*
 * Holds a serialized hold time, default 1.5, and touch state fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongTouchDetector : MonoBehaviour 
{
	[SerializeField] float holdTime = 1.5f;
	float touchStart;
	bool down;
}
