/*
 * Slides a strip of child panels so one panel at a time is centred, keeping an optional NavBar in
 * step. Start schedules Initialize through OnFrameEnd; Initialize sizes every child to the
 * container, registers it by name and nav cell, then selects the starting panel. SelectPanel shows
 * the panels on the way, starts focus on the target, and TweenToPanel moves this transform. When
 * the tween ends, the old panel loses focus, currPanelIndex advances and every other panel is
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class PanelView : MonoBehaviour
{
	/// <summary>
	/// Used as the starting panel unless InitialPanelName is set to something other than None
	/// before Initialize runs.
	/// </summary>
	[SerializeField] private int initialPanelIndex;
	[SerializeField] private float transitionTime;
	[SerializeField] private HorizontalOrVerticalLayoutGroup layoutGroup;
	[SerializeField] private RectTransform container;
	[SerializeField] private NavBar navBar;

	public LobbyPanelName InitialPanelName { get; set; }
	public NavBar NavBar { get { return navBar; } }
	private List<Panel> panels = new List<Panel>();
	private Dictionary<LobbyPanelName, int> panelsByName = new Dictionary<LobbyPanelName, int>();
	
	private RunningTween tween;
	private int currPanelIndex;
	private int numberOfPanels;
	private float panelSize;
	private bool horizontal;

	public void SelectPanel(int index, UnityAction onComplete = null, UnityAction onPreFocus = null)
	{
		// The selection runs inside the coroutine Gilbert.OnFixedUpdate builds, so it may not have
		// happened when this method returns; onPreFocus and onComplete report its progress.
		StartCoroutine(Gilbert.OnFixedUpdate(() => {
			ShowAllPanelsOnPath(index);

			if(navBar != null)
			{
				navBar.SelectCell(index);
			}

			if(currPanelIndex != index)
			{
				panels[currPanelIndex].PreFocusOut();
				var panel = panels[index];
				panel.PreFocusIn();
				panel.IsFocused = true;

				onPreFocus.SafeInvoke();
			}

			TweenToPanel(index, () => {
				UpdatePanelVisibility();
				onComplete.SafeInvoke();
			});
		}));
	}

	public void SelectPanelByName(LobbyPanelName name, UnityAction onComplete = null, UnityAction onPreFocus = null)
	{
		SelectPanel(panelsByName[name], onComplete, onPreFocus);
	}

	public void UpdatePanelVisibility()
	{
		for(int i = 0; i < numberOfPanels; i++)
		{
			panels[i].TogglePanelContentVisibility(currPanelIndex == i);
		}
	}

	public void HideAllPanels()
	{
		for(int i = 0; i < numberOfPanels; i++)
		{
			panels[i].TogglePanelContentVisibility(false);
		}
	}

	private void KillOldTweens()
	{
		if(tween != null) tween.Cancel();
	}

	private void TweenToPanel(int index, UnityAction onComplete = null)
	{
		KillOldTweens();
		
		// Negative offset of the target panel's centre along the layout axis; with panelSize 1080
		// and index 2 it is -2160 - 540 = -2700.
		var newPos = -(index * panelSize) - (panelSize / 2);
		var panelCenterVector = transform.localPosition;

		if(horizontal)
		{
			panelCenterVector.x = newPos;
		}
		else
		{
			panelCenterVector.y = newPos;
		}

		tween = new RunningTween(
			LeanTween.moveLocal(gameObject, panelCenterVector, transitionTime)
				.setEase(LeanTweenType.easeOutExpo)
				.setOnComplete(() => {
					// Focus passes to the new panel only once the motion finishes; until then
					// currPanelIndex still names the panel being left.
					if(currPanelIndex != index)
					{
						var panel = panels[currPanelIndex];
						panel.FocusOut();
						panel.IsFocused = false;

						currPanelIndex = index;
						panels[currPanelIndex].FocusIn();
					}

					transform.localPosition = panelCenterVector;
					onComplete.SafeInvoke();
				}
			)
		);
	}

	private void Start()
	{
		this.OnFrameEnd(Initialize);
	}

	private UnityAction SelectPanelFromNavBarCellAction(int index, LobbyPanelName panelName)
	{
		return () => {
			JeopardyLogger.LobbyNavBarCellClicked(panelName);
			SelectPanel(index);
		};
	}

	private void SetPanelSize(LayoutElement panelLayoutElement)
	{
		if(horizontal)
		{
			panelLayoutElement.minWidth = panelSize;
		} else
		{
			panelLayoutElement.minHeight = panelSize;
		}
	}
		
	private void Initialize()
	{
		numberOfPanels = gameObject.transform.childCount;

		// Any layout group other than a HorizontalLayoutGroup, including none, is treated as
		// vertical.
		horizontal = layoutGroup as HorizontalLayoutGroup != null;

		// Each panel is made as large as the container on the scroll axis, so one panelSize step
		// moves exactly one panel.
		panelSize = horizontal ? container.rect.width : container.rect.height;
		
		for(int i = 0; i < numberOfPanels; i++)
		{
			var panelChild = gameObject.transform.GetChild(i);
			var panel = panelChild.gameObject.GetComponent<Panel>();
			var panelLayoutElement = panelChild.gameObject.GetComponent<LayoutElement>();

			SetPanelSize(panelLayoutElement);

			panels.Add(panel);

			// Panels named None are reachable only by index; two panels with the same name make
			// Dictionary.Add throw.
			if(panel.GetName() != LobbyPanelName.None)
			{
				panelsByName.Add(panel.GetName(), i);
			}

			if(navBar != null)
			{
				panel.NavCell = navBar.AddCell(i, numberOfPanels, panel, SelectPanelFromNavBarCellAction(i, panel.GetName()));
			}
		}

		if(InitialPanelName != LobbyPanelName.None)
		{
			initialPanelIndex = panelsByName[InitialPanelName];
		}

		if(initialPanelIndex == currPanelIndex && currPanelIndex < panels.Count)
		{
			// The starting panel is already current, so it is focused here rather than by the swap.
			var initialPanel = panels[currPanelIndex];
			initialPanel.PreFocusIn();
			initialPanel.IsFocused = true;
			SelectPanel(initialPanelIndex, initialPanel.FocusIn);
		}
		else
		{
			SelectPanel(initialPanelIndex);
		}
	}

	private void ShowAllPanelsOnPath(int destinationPanel)
	{
		// From panel 1 to panel 4, panels 1 through 4 are shown so content stays visible while the
		// strip slides past; UpdatePanelVisibility hides the extras after the tween.
		var minNeighbor = Math.Min(currPanelIndex, destinationPanel);
		var maxNeighbor = Math.Max(currPanelIndex, destinationPanel);

		for(int i = minNeighbor; i <= maxNeighbor; i++)
		{
			panels[i].TogglePanelContentVisibility(true);
		}
	}
}
