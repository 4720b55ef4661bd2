using UnityEngine;

public class MasterAudioTrigger : MonoBehaviour
{
    public void TriggerSound(string eventName)
    {
        // Fires the named Master Audio custom event, using the world origin as its position.
        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent(eventName, Vector3.zero, true);
    }
}
