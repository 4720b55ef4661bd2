/*
 * Maps 1-based player positions to local offsets for one-, two- and three-player arrangements. The
 * five shared static layouts stay mutable because the class is itself a Dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace View
{
	/// <summary>
	/// A player position to vector translation
	/// </summary>
	public class PlayerLayout : Dictionary<int, Vector3>
	{

		/// <summary>
		/// Position 1 sits at top centre, and positions 2 and 3 are mirrored left and right below
		/// it.
		/// </summary>
		public static readonly PlayerLayout Triangular = new PlayerLayout
		{
			{ 1, new Vector3(0, 51.5f) },
			{ 2, new Vector3(-153, -70.5f) },
			{ 3, new Vector3(153, -70.5f) }
		};

		public static readonly PlayerLayout VerticalDouble = new PlayerLayout
		{
			{ 1, new Vector3(0, 130f) },
			{ 2, new Vector3(0, -10) }
		};

		public static readonly PlayerLayout VerticalTriple = new PlayerLayout
		{
			{ 1, new Vector3(0, 184) },
			{ 2, new Vector3(0, 44) },
			{ 3, new Vector3(0, -96) }
		};

		public static readonly PlayerLayout Single = new PlayerLayout
		{
			{ 1, new Vector3(0, -26) }
		};

		public static readonly PlayerLayout HorizontalDouble = new PlayerLayout
		{
			{ 1, new Vector3(-153, -55f) },
			{ 2, new Vector3(153, -55) }
		};
	}
}
