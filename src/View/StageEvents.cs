/*
 * Holds the FrontShown and FrontHidden UnityEvents, which are created in the constructor so
 * subscribers never find them null.
 */
using UnityEngine.Events;

namespace View
{
  public class StageEvents
  {
    public UnityEvent FrontShown { get; private set; }
    public UnityEvent FrontHidden { get; private set; }

    public StageEvents()
    {
      FrontHidden = new UnityEvent();
      FrontShown = new UnityEvent();
    }
  }
}
