using UnityEngine;

public static class CanvasExtensions {
    /// <summary>
    /// Destroys the canvas a frame later, so the components that need it and are destroyed in this
    /// frame go first.
    /// </summary>
    public static void DestroyAfterFrame(this Canvas canvas) {
        Valrovan.Instance.OnFrameEnd(() => Object.Destroy(canvas));
    }
}
