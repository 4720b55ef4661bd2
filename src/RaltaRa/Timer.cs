using System;
using System.Collections;
using UnityEngine;

namespace RaltaRa {

  public class Timer : SingletonMonoBehaviour<Timer>
  {
    // Calls the callback once after waitTime seconds
    public static void SetTimeout(float waitTime, Action callback) {
      // Runs on the shared Timer object, so the wait continues across scene loads.
      Instance.StartCoroutine(SetTimeoutCoroutine(waitTime, callback));
    }

    // Calls the callback every waitTime seconds for as long as it returns true
    public static void InvokeRepeating(float waitTime, Func<bool> callback) {
      Instance.StartCoroutine(RepeatingCoroutine(waitTime, callback));
    }

    static IEnumerator SetTimeoutCoroutine(float waitTime, Action callback) {
      yield return new WaitForSeconds(waitTime);
      callback();
    }

    /// <summary>
    /// The first call comes after one full wait, not immediately. The loop ends only when the
    /// callback returns false.
    /// </summary>
    static IEnumerator RepeatingCoroutine(float waitTime, Func<bool> callback) {
      while (true) {
        yield return new WaitForSeconds(waitTime);
        if (!callback()) {
          break;
        }
      }
    }
  }

}
