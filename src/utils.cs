/*
 * Static helpers that turn text into floats, one for a single digit and one for a general number
 * in the invariant culture.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class utils : MonoBehaviour
{
    // Constructors

    public utils()
    {
    }

    /// <summary>
    /// Multiplies f by a single digit from "1" to "9": ("3", 0.5) gives 1.5, while "0", "10" or any
    /// other text gives 0.
    /// </summary>
    public static float toFloat(string str, float f)
    {
        float retorno = 0f;
        if (str == "1")
            retorno = 1 * f;
        if (str == "2")
            retorno = 2 * f;
        if (str == "3")
            retorno = 3 * f;
        if (str == "4")
            retorno = 4 * f;
        if (str == "5")
            retorno = 5 * f;
        if (str == "6")
            retorno = 6 * f;
        if (str == "7")
            retorno = 7 * f;
        if (str == "8")
            retorno = 8 * f;
        if (str == "9")
            retorno = 9 * f;
        return retorno;
    }

    /// <summary>
    /// Parses a number written in the invariant culture ("100", "12.5", "-44.516411"); like toFloat, a
    /// text that is no number gives 0.
    /// </summary>
    public static float StringToFloat(string str)
    {
        float retorno;
        // On failure TryParse leaves retorno at 0, and the invariant culture keeps "." as the
        // decimal point whatever the system locale.
        float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out retorno);
        return retorno;
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
