/*
 * Tab strip that creates a Tab for each content, tracks the selected one and keeps only that one
 * showing. Each tab's Selected event calls OnSelect, which records the tab, calls the optional
 * outside handler and hides the content of every other tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View
{
    public class Tabs : MonoBehaviour
    {
        [SerializeField] private MultiPrefabInstantiator tabPrefabber;

        private readonly List<Tab> tabs = new List<Tab>();
        private UnityAction<Tab> onSelect;

        public Tab Selected { get; private set; }

        public void SelectFirstTab()
        {
            // Needs at least one added tab. Select then raises Selected, so OnSelect also runs and
            // hides the rest.
            Selected = tabs.First();
            Selected.Select();
        }

        public void Add(ITabContent content)
        {
            var tab = tabPrefabber.InstantiateOneOfMany<Tab>();
            tab.Initialize(content);
            tab.Selected.AddListener(OnSelect);
            tabs.Add(tab);
        }

        public void AddOnSelectHandler(UnityAction<Tab> onSelect)
        {
            this.onSelect = onSelect;
        }

        public void Reset()
        {
            // Destroys the tab objects and drops the selection and the handler, so tabs can be
            // added afresh.
            tabPrefabber.DestroyAllObjects();
            tabs.Clear();
            onSelect = null;
            Selected = null;
        }

        public void Optimize()
        {
            // A lone tab loses its click action, since there is nothing to switch to.
            if (tabs.Count == 1) {
                tabs.First().RemoveOnClick();
            }
        }

        private void OnSelect(Tab tab)
        {
            Selected = tab;
            onSelect.SafeInvoke(tab);
            foreach (Tab it in tabs) {
                if (it == tab) {
                    continue;
                }
                it.HideContent();
            }
        }
    }
}
