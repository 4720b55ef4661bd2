/*
 * Collects buttons so that a modal can strip the actions of every registered button in one call.
 */
using System.Collections.Generic;

public class ButtonRegistry
{
    private readonly List<JButton> buttons = new List<JButton>();

    public ButtonRegistry(params JButton[] buttons)
    {
        this.buttons.AddRange(buttons);
    }

    /// <summary>
    /// Takes one button plus an array, so at least one button is always registered.
    /// </summary>
    public ButtonRegistry(JButton button, JButton[] moreButtons)
    {
        buttons.Add(button);
        buttons.AddRange(moreButtons);
    }

    public void Register(params JButton[] buttons)
    {
        foreach (var button in buttons)
        {
            this.buttons.Add(button);
        }
    }

    public void RemoveActions()
    {
        foreach (var button in buttons)
        {
            button.RemoveActions();
        }
    }
}
