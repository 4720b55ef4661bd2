/*
 * Handles one Model.Command, passed to Process, and returns nothing.
 */
using UnityEngine;
using Model;

public interface ICommandProcessor
{
	void Process(Model.Command command);
}
