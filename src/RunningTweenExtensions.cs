/// <summary>
/// Cancels a tween through its LeanTween id and does nothing for null; callOnComplete is passed on
/// to LeanTween.cancel.
/// </summary>
public static class RunningTweenExtensions {
    public static void Cancel(this RunningTween tween, bool callOnComplete = false) {
        if (tween != null) {
            LeanTween.cancel(tween.Id, callOnComplete);
        }
    }
}
