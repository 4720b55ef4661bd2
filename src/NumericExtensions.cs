/*
 * Integer rounding helpers that work on multiples of a modulus, with float overloads that truncate
 * first.
 */
using System;
using Utilities;
using UnityEngine;

public static class NumericExtensions {
    public static int RemoveRemainder(this float number, int mod) {
        // The cast truncates toward zero, so 47.9 is handled as 47.
        return ((int)number).RemoveRemainder(mod);
    }

    public static int Ceiling(this float number, int mod) {
        return ((int)number).Ceiling(mod);
    }

    public static int RemoveRemainder(this int number, int mod) {
        // Rounds toward zero to a multiple: 47 with mod 10 gives 40, and -47 gives -40 because C#
        // % keeps the sign.
        return (number - (number % mod));
    }

    public static int RemoveRemainderAfterDigits(this int number, int digits) {
        // Counts digits from log10: 4567 has 4, so with digits 2 the multiplier is 100 and the
        // result is 4500.
        var numberSize = (int)Math.Log(number, 10) + 1;
        if (numberSize < digits) {
            return number;
        }

        var multiplier = (int)Math.Pow(10, numberSize - digits);

        return number.RemoveRemainder(multiplier);
    }

    public static int Ceiling(this int number, int mod) {
        var remainder = number % mod;
        if (remainder == 0) return number;

        // Moves up to the next multiple: 41 with mod 10 gives 50.
        return number + (mod - remainder);
    }

    public static int RoundTo(this int number, int mod) {
        // Math.Round rounds halves to even: 25 with mod 10 gives 2.5, which rounds to 2 and yields
        // 20.
        return ((int)Math.Round((float)number / (float)mod)) * mod;
    }

    public static T SwitchOnEven<T>(this int number, T evenChoice, T oddChoice) {
        return (number % 2 == 0) ? evenChoice : oddChoice;
    }
}
