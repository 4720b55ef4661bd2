using System.Collections.Generic;

namespace Utilities
{
	/// <summary>
	/// Sorts actions by descending priority, so higher priority comes first.
	/// </summary>
	public class ActionComparer : IComparer<Action>
	{
		public int Compare(Action x, Action y)
		{
			return y.priority.CompareTo(x.priority);
		}
	}
}
