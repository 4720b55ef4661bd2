/*
 * Orders actions by descending priority, because y is compared against x.
 */
using System.Collections.Generic;

namespace Utilities
{
	public class ActionComparer : IComparer<ActionStore.Action>
	{
		public int Compare(ActionStore.Action x, ActionStore.Action y)
		{
			return y.priority.CompareTo(x.priority);
		}
	}
}
