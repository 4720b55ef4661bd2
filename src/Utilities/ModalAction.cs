namespace Utilities
{
    /// <summary>
    /// Keys of the action map a modal is shown with: which callback runs for which way out of the
    /// modal.
    /// </summary>
    public enum ModalAction
    {
        // The modal was dismissed (close button, back key, tap outside).
        Close,
        // The modal's main button was pressed.
        Submit,
        // A secondary button of the modal, such as the store button of a currency warning.
        Generic,
        // Runs when the modal is hidden, right after the hide itself.
        Hidden
    }
}
