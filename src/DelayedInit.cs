/*
 * Instantiates the configured prefabs once; the static flag makes every later Init call, on any
 * instance, do nothing.
 */
using UnityEngine;

public class DelayedInit : MonoBehaviour
{
	private static bool initialized = false;
	
	[SerializeField]
	private GameObject[] deferredObjects;
	
	public void Init()
	{
		if(initialized)
			return;
		
		initialized = true;
		
		foreach (var obj in deferredObjects)
			GameObject.Instantiate(obj);
	}
}
