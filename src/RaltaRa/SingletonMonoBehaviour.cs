/*
 * Gives a component type one lazily created instance: the first Instance access builds a new
 * object kept across scene loads and adds the component to it.
 */
using UnityEngine;

namespace RaltaRa {

  public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T: Component
  {
      private static T instance_;
      
      public static T Instance {
      get {
        if (instance_ == null) {
            var go = new GameObject(typeof(T).ToString());
            DontDestroyOnLoad(go);
            instance_ = go.AddComponent<T>();
        }
        return instance_;
      }
    }
  }

}
