/*
 * Settable inputs that CurrencyWarnModal.Show reads: which currency icon to show, the description
 * and the objects to display.
 */
using System.Collections.Generic;
using UnityEngine;
public class CurrencyWarnModalData
{
    #region Properties

    public CurrencyWarnModalCurrency Currency { get; set; }
    public Translateable Description { get; set; }
    public List<GameObject> ObjectsToShow { get; set; }
    #endregion
}
