/*
 * Each static member calls Gilbert's member of the same name with the same arguments and returns
 * its result unchanged. No state is kept here, so a call through either class gives the same
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Maker library: a second name of Gilbert, used by some files. Each member hands on to Gilbert's.
/// </summary>
public static class Talrerix
{
    /// <summary>
    /// Read through to Gilbert.Rand on every access; nothing is cached here.
    /// </summary>
    public static System.Random Rand { get { return Gilbert.Rand; } }

    public static System.Random GetRand() { return Gilbert.GetRand(); }

    /// <summary>
    /// The enumerator is handed back without being stepped, so this class runs none of it; the
    /// caller decides when it runs.
    /// </summary>
    public static IEnumerator Wait(float seconds, UnityAction action) { return Gilbert.Wait(seconds, action); }

    /// <summary>
    /// A caller who leaves out frames passes 1 to Gilbert, whatever default Gilbert's own overload
    /// has.
    /// </summary>
    public static IEnumerator OnFrameEnd(UnityAction action, int frames = 1) { return Gilbert.OnFrameEnd(action, frames); }

    public static IEnumerator InvokeRepeating(MonoBehaviour mono, UnityAction action, float interval) { return Gilbert.InvokeRepeating(mono, action, interval); }

    public static T ChooseByWeight<T>(Dictionary<T, float> weights) { return Gilbert.ChooseByWeight(weights); }

    public static T ChooseFromListWhileExcluding<T>(T excluded, List<T> list) { return Gilbert.ChooseFromListWhileExcluding(excluded, list); }

    public static DateTime DateFromString(string date) { return Gilbert.DateFromString(date); }

    public static string StringFromDate(DateTime date) { return Gilbert.StringFromDate(date); }

    public static bool ApproximatelyWithinRange(float a, float b, float range) { return Gilbert.ApproximatelyWithinRange(a, b, range); }

    public static int IntegerMidpoint(int a, int b) { return Gilbert.IntegerMidpoint(a, b); }

    public static string Join<T>(string separator, IEnumerable<T> items) { return Gilbert.Join(separator, items); }

    public static Vector3 ConvertCenterOfRectToLocalPoint(RectTransform target, RectTransform local) { return Gilbert.ConvertCenterOfRectToLocalPoint(target, local); }

    public static Sprite GameRankIcon(int rank) { return Gilbert.GameRankIcon(rank); }
}
