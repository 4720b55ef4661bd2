/*
 * A top-bar currency whose displayed amount is the current user's hard currency balance.
 */
using Model;
using UnityEngine;

namespace View {
  public class HardCurrency : TopBarCurrency {
    protected override long CurrencyAmount { get { return Valrovan.Instance.User.HardCurrency; } }
  }
}
