/*
 * Switches particle emission on or off through the emission module.
 */
using UnityEngine;

public static class ParticleSystemExtensions {
    public static void DisableEmission(this ParticleSystem sys) {
        sys.SetEmissionEnabled(false);
    }

    public static void EnableEmission(this ParticleSystem sys) {
        sys.SetEmissionEnabled(true);
    }

    public static void SetEmissionEnabled(this ParticleSystem sys, bool enabled) {
        // The module is a struct, but setting enabled on this copy still changes the system, as
        // with Unity's other particle modules.
        var emitModule = sys.emission;
        emitModule.enabled = enabled;
    }
}
