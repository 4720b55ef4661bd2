/*
 * Maps each TextType heading level to a font size and a font. Sizes run from 65 for H0 down to 11
 * for H11, and any other value falls back to the H6 size of 23. Both fonts are loaded from
 * Resources once, when the class is first used.
 */
using UnityEngine;

public static class TextHelper {
    private static readonly Font HeaderFont = (Font)Resources.Load("Fonts/OpenSans-Bold");
    private static readonly Font BodyFont = (Font)Resources.Load("Fonts/OpenSans-Bold");

    private const int S0 =  65;
    private const int S1 =  46;
    private const int S2 =  38;
    private const int S3 =  35;
    private const int S4 =  30;
    private const int S5 =  26;
    private const int S6 =  23;
    private const int S7 =  20;
    private const int S8 =  18;
    private const int S9 =  15;
    private const int S10 = 12;
    private const int S11 = 11;

    /// <summary>
    /// TextFormatter's point labels read this table for their rich-text size tag.
    /// </summary>
    public static int GetSize(TextType type) {
        switch (type) {
            case TextType.H0: return S0;
            case TextType.H1: return S1;
            case TextType.H2: return S2;
            case TextType.H3: return S3;
            case TextType.H4: return S4;
            case TextType.H5: return S5;
            case TextType.H6: return S6;
            case TextType.H7: return S7;
            case TextType.H8: return S8;
            case TextType.H9: return S9;
            case TextType.H10: return S10;
            case TextType.H11: return S11;
            default: return S6;
        }
    }

    /// <summary>
    /// Every level from H0 to H11 maps to HeaderFont; only values outside them get BodyFont.
    /// </summary>
    public static Font GetFont(TextType type) {
        switch (type) {
            case TextType.H0: return HeaderFont;
            case TextType.H1: return HeaderFont;
            case TextType.H2: return HeaderFont;
            case TextType.H3: return HeaderFont;
            case TextType.H4: return HeaderFont;
            case TextType.H5: return HeaderFont;
            case TextType.H6: return HeaderFont;
            case TextType.H7: return HeaderFont;
            case TextType.H8: return HeaderFont;
            case TextType.H9: return HeaderFont;
            case TextType.H10: return HeaderFont;
            case TextType.H11: return HeaderFont;
            default: return BodyFont;
        }
    }
}
