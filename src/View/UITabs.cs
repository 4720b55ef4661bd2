/*
 * Keys the serialized tabs by Reference and keeps at most one selected. The dictionary is built by
 * PopulateTabDict, either directly or on the first InitializeTab, and all tabs start deselected.
 * SelectTab does nothing until the dictionary exists. An empty or unknown name selects the first
 * tab in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace View {
  public class UITabs : MonoBehaviour {
    public Dictionary<string, UITab> TabDict { get; private set; }

    [SerializeField] private List<UITab> tabs;

    private UITab selected;

    /// <summary>
    /// If you instantiate tabs by code, you get to call this to initialize them.
    /// </summary>
    public void InitializeTab(string tabName, UnityAction selectAction = null, UnityAction deselectAction = null, bool shrinkOnDisable = false) {
      if (TabDict == null) {
        // Whatever shrinkOnDisable the first call passes decides the initial shrink of every tab.
        PopulateTabDict(shrinkOnDisable);
      }

      // Names not in the serialized list are ignored and no tab is activated.
      if (!TabDict.ContainsKey(tabName)) return;

      TabDict[tabName].gameObject.SetActive(true);
      TabDict[tabName].Initialize(SelectTab, selectAction, deselectAction, shrinkOnDisable);
    }

    public void SelectTab(string tabName = null) {
      if (TabDict == null) return;
      if (string.IsNullOrEmpty(tabName) || !TabDict.ContainsKey(tabName)) {
        SelectFirstTab();
        return;
      }
      if (selected != null) {
        // Selecting the current tab again returns early, so its callbacks do not run twice.
        if (tabName == selected.Reference) return;
        selected.Deselect();
      }
      TabDict[tabName].Select();
      selected = TabDict[tabName];
    }

    public void PopulateTabDict(bool shrinkTabsOnInitialize = false) {
      TabDict = new Dictionary<string, UITab>();
      for (int i = 0; i < tabs.Count; i++) {
        var tab = tabs[i];
        // Dictionary.Add throws if two tabs share a Reference.
        TabDict.Add(tab.Reference, tab);
        tab.Deselect(shrinkTabsOnInitialize);
      }
    }

    private void SelectFirstTab() {
      var first = tabs.First();
      first.Select();
      selected = first;
    }
  }
}
