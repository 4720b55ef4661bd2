/*
 * Priority queue over an OrderedSet of priority and item pairs.
 */
using System.Collections.Generic;

namespace Utilities
{
	public class PriorityQueue<T1, T2> : IPriorityQueue<T1, T2> where T1 : System.IComparable<T1>
	{
		private class Comparer : IComparer<Pair<T1, T2>>
		{
			public int Compare(Pair<T1, T2> a, Pair<T1, T2> b)
			{
				// Compares b to a, reversing the natural order, so under this comparer the
				// greatest priority is the smallest element; Top reads index 0 and Dequeue calls
				// PopMin.
				return b.First.CompareTo(a.First);
			}
		}

		private OrderedSet<Pair<T1, T2>> q;

		public PriorityQueue()
		{
			q = new OrderedSet<Pair<T1, T2>>(new Comparer());
		}

		public bool Empty {
			get { return q.Count == 0; }
		}

		public T2 Top {
			get { return q[0].Second; }
		}

		public void Enqueue(T1 priority, T2 thing)
		{
			q.Add(Pair.Create(priority, thing));
		}

		public void Clear()
		{
			q.Clear();
		}

		public T2 Dequeue()
		{
			return q.PopMin().Second;
		}
	}
}
