/*
 * Reparents obj keeping its local layout values and, when asked, sets its sizeDelta to the
 * parent's rect width or height, leaving an unfitted axis as it was.
 */
using UnityEngine;

namespace Utilities
{
	public static class PrefabHelper
	{
		public static void SetParent(GameObject obj, GameObject parent, bool fitHeight, bool fitWidth)
		{
			obj.transform.SetParent(parent.transform, false);

			if(fitHeight || fitWidth)
			{
				var parentRect = parent.GetComponent<RectTransform>();
				var objRect = obj.GetComponent<RectTransform>();
				objRect.sizeDelta = new Vector2(fitWidth ? parentRect.rect.width : objRect.sizeDelta.x,
								 			    fitHeight ? parentRect.rect.height : objRect.sizeDelta.y);
			}
		}
	}
}
