using System.Globalization;
using UnityEngine;

/// <summary>
/// Colors written as hex strings, "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
/// </summary>
public static class HexColor
{
    public static Color HexToRGB(string hex)
    {
        hex = hex.TrimStart('#');
        float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }
}
