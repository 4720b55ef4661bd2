/*
 * Fluent builder for CurrencyWarnModalData. Each method sets one property on the single instance
 * created in the constructor and returns the builder. Build hands back that same instance, so
 * unset properties stay null or default, and the list is held by reference, not copied.
 */
using System.Collections.Generic;
using UnityEngine;
public class CurrencyWarnModalDataBuilder
{
    #region Variables

    private CurrencyWarnModalData data;

    #endregion

    public CurrencyWarnModalDataBuilder()
    {
        data = new CurrencyWarnModalData();
    }

    #region Public Methods

    public CurrencyWarnModalDataBuilder Currency(CurrencyWarnModalCurrency c)
    {
        data.Currency = c;
        return this;
    }

    public CurrencyWarnModalDataBuilder Description(Translateable t)
    {
        data.Description = t;
        return this;
    }

    public CurrencyWarnModalDataBuilder ObjectsToShow(List<GameObject> toShow)
    {
        data.ObjectsToShow = toShow;
        return this;
    }

    public CurrencyWarnModalData Build()
    {
        return data;
    }
    #endregion
}
