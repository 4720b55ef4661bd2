/*
 * Date helpers for epoch milliseconds and for the next given weekday.
 */
using System;
using UnityEngine;

public static class DateTimeExtensions {
    public static long MillisecondsSinceEpoch(this DateTime dateTime) {
        return Convert.ToInt64(Math.Floor((dateTime.ToUniversalTime() - Gilbert.Epoch).TotalMilliseconds));
    }

    public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek) {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;

        // A target equal to the start day moves a full week ahead, so from a Monday, Next(Monday)
        // gives the following Monday at midnight.
        if (target <= start) target += 7;
        return from.AddDays(target - start) - from.TimeOfDay;
    }
}
