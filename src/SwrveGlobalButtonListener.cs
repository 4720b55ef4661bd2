/*
 * Handles custom button actions from Swrve in-app messages. An action such as "go_to_panel.shop"
 * queues a go-to-panel action for the lobby and flushes it.
 */
using System;
using SwrveUnity.Messaging;
using UnityEngine.Events;

public class SwrveGlobalButtonListener : ISwrveCustomButtonListener {
    const string ACTION_PREFIX_GO_TO_PANEL = "go_to_panel";

    public void OnAction(string customAction) {
        if (customAction.StartsWith(ACTION_PREFIX_GO_TO_PANEL)) {
            var tokens = customAction.Split('.');
            // Text after the first dot names the panel: "go_to_panel.shop.x" yields "shop", and a
            // bare "go_to_panel" does nothing.
            if (tokens.Length <= 1) return;
            var panelName = tokens[1];
            ActionStore.Queue("lobby", Utilities.ActionType.GoToPanel, 0, panelName);
            ActionStore.Flush("lobby");
        }
    }
}
