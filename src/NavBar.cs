/*
 * Builds a row of navigation cells from a prefab, one per panel, and keeps them in a list so
 * selection and lookup can scan them all. SelectCell selects the cell whose parent index matches
 * and deselects all the others. GetCellByName returns the first matching cell, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NavBar : MonoBehaviour {
  [SerializeField] private GameObject navBarCellPrefab;

  private List<NavBarCell> cells = new List<NavBarCell>();

  public NavBarCell AddCell(int parentIndex, int totalCells, Panel panel, UnityAction onClick) {
    GameObject navBarCellGameObject = Instantiate(navBarCellPrefab);
    // Passing false keeps the prefab's local layout values instead of preserving its world
    // position under the new parent.
    navBarCellGameObject.transform.SetParent(gameObject.transform, false);

    NavBarCell navBarCell = navBarCellGameObject.GetComponent<NavBarCell>();
    navBarCell.Initialize(parentIndex, totalCells, panel.UnselectedIcon, panel.SelectedIcon, panel.GetName(), onClick);

    cells.Add(navBarCell);

    return navBarCell;
  }

  public void SelectCell(int cellToBeSelected) {
    foreach (NavBarCell cell in cells) {
      if (cell.ParentIndex == cellToBeSelected) {
        cell.Select();
      } else {
        cell.Deselect();
      }
    }
  }

  public NavBarCell GetCellByName(View.LobbyPanelName panelName) {
    foreach (NavBarCell cell in cells) {
      if(cell.Name == panelName) {
        return cell;
      }
    }
    return null;
  }
}
