/*
 * Picks one of the two Adjust SDK environments: Sandbox or Production.
 */
namespace com.adjust.sdk {
    public enum AdjustEnvironment {
        Sandbox, 
        Production, 
    }
}
