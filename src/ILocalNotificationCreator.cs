/*
 * A single parameterless Create call that takes no input and returns nothing.
 */
using UnityEngine;

public interface ILocalNotificationCreator
{
	void Create();
}
