/*
 * Shows the active title at Start and again on every TitleHelper.OnChange, and unsubscribes on
 * destroy so the static event drops this object.
 */
using UnityEngine;
using Utilities;

namespace View
{
    public class SelfUpdatingTitleHolder : TitleHolder
    {
		[SerializeField]
		private GameObject titleContainer;

    	private void Start()
	    {
		    Initialize(TitleHelper.GetActive());
		    TitleHelper.OnChange += Initialize;
	    }

	    private void OnDestroy()
	    {
		    TitleHelper.OnChange -= Initialize;
	    }
    }
}
