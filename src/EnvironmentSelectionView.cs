/*
 * Fills an environment dropdown with environment names and shows the active environment's port or
 * tunnel subdomain in a relabelled text field. Initialize builds the options, selects the entry
 * matching the active environment, calls Refresh, and only then attaches the caller's go,
 * environment-changed and port-changed actions. Refresh can be called again with a new active
 * environment to switch the label and field contents.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Environment = Model.Environment;

public class EnvironmentSelectionView : MonoBehaviour
{
    [SerializeField] private JButton goButton;
    [SerializeField] private Dropdown environmentDropdown;
    [SerializeField] private InputField textField;
    [SerializeField] private Text textFieldLabel;

    public void Initialize(
        List<Environment> environments, 
        Environment activeEnvironment,
        UnityAction goAction,
        UnityAction<int> environmentChangedAction,
        UnityAction<string> portChangedAction)
    {
        var environmentList = new List<string>();
        // Stays 0 when no name matches, so the first environment is shown; if several names match,
        // the last one wins.
        var initialDropdownIndex = 0;

        for (var i = 0; i < environments.Count; i++)
        {
            var environment = environments[i];
            environmentList.Add(environment.Name);

            if (environment.Name == activeEnvironment.Name)
            {
                initialDropdownIndex = i;
            }
        }
        
        environmentDropdown.ClearOptions();
        environmentDropdown.AddOptions(environmentList);
        environmentDropdown.value = initialDropdownIndex;
        environmentDropdown.RefreshShownValue();
        
        // Listeners are attached after the dropdown value and field text are set, so this setup
        // does not invoke environmentChangedAction or portChangedAction.
        Refresh(activeEnvironment);
        
        goButton.SetAction(goAction);
        environmentDropdown.onValueChanged.AddListener(environmentChangedAction);
        textField.onValueChanged.AddListener(portChangedAction);
    }

    public void Refresh(Environment activeEnvironment)
    {
        // Only an environment named exactly "Tunnel" shows its subdomain; every other name shows
        // its port.
        if (activeEnvironment.Name == "Tunnel")
        {
            textFieldLabel.text = "Tunnel Subdomain:";
            textField.text = activeEnvironment.Subdomain;
        }
        else
        {
            textFieldLabel.text = "Port:";
            textField.text = activeEnvironment.Port.ToString();
        }
    }
}
