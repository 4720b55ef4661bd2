/*
 * An action object that runs through a parameterless Invoke and returns no result.
 */
using UnityEngine;

public interface IModalCloseAction
{
	void Invoke();
}
