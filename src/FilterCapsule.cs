/*
 * Holds one screen filter's settings and writes each effect out as a text line. Each Set method
 * turns on its use flag, stores the end position relative to Tile and keeps the start and end
 * values as rounded ints. The matching Get method scales those ints back and writes
 * "end,type/start/end" with "." decimals, using type codes 0 to 5 for grayscale, chromatic
 * aberration, negative, glitch, scan lines and hue shift, and 6 for twist. The Get methods read
 * the fields whether or not the use flag is set.
 */
using UnityEngine;
using System;
using SimpleFileBrowser;

[System.Serializable]
public class FilterCapsule
{
    public Transform indicator;
    /// <summary>
    /// Reference position: every end field is stored as end minus Tile and written back as that
    /// plus Tile, so changing Tile moves every written end with it.
    /// </summary>
    public int Tile = 0;
    public bool useGrayScale = false;
    public bool useChromatic = false;
    public bool useNegative = false;
    public bool useLines = false;
    public bool useArtifacts = false;
    public bool useHueShift = false;
    public float endGrayScale;
    public float endChromatic;
    public float endNegative;
    public float endLines;
    public float endArtifacts;
    public float endHueShift;

    /// <summary>
    /// Start values are kept as rounded ints at a fixed scale per effect (degrees, percent,
    /// ten-thousandths or tenths), so a written value keeps only that precision.
    /// </summary>
    public int sGrayScaleColor = 0;
    public int sGrayScaleSaturation = 0;
    public int sGrayScaleIntensity = 0;
    public int sChromaticAberrationXOffset = 0;
    public int sChromaticAberrationYOffset = 0;
    public int sNegativeIntensity = 0;
    public int sScanLinesIntensity = 0;
    /// <summary>
    /// This default is written as 3.5 by GetGlitch when SetGlitch was never called.
    /// </summary>
    public int sArtifactsIntensity = 35;
    public int sHueShift = 0;

    public int eGrayScaleColor = 0;
    public int eGrayScaleSaturation = 0;
    public int eGrayScaleIntensity = 0;
    public int eChromaticAberrationXOffset = 0;
    public int eChromaticAberrationYOffset = 0;
    public int eNegativeIntensity = 0;
    public int eScanLinesIntensity = 0;
    public int eArtifactsIntensity = 0;
    public int eHueShift = 0;
    public bool useTwist = false;

    /// <summary>
    /// Copies field by field; indicator is a Transform, so the copy points at the same object.
    /// </summary>
    public FilterCapsule Copy()
    {
        return new FilterCapsule()
        {
            indicator = this.indicator,
            Tile = this.Tile,
            useGrayScale = this.useGrayScale,
            useChromatic = this.useChromatic,
            useNegative = this.useNegative,
            useLines = this.useLines,
            useArtifacts = this.useArtifacts,
            useHueShift = this.useHueShift,
            endGrayScale = this.endGrayScale,
            endChromatic = this.endChromatic,
            endNegative = this.endNegative,
            endLines = this.endLines,
            endArtifacts = this.endArtifacts,
            endHueShift = this.endHueShift,
            sGrayScaleColor = this.sGrayScaleColor,
            sGrayScaleSaturation = this.sGrayScaleSaturation,
            sGrayScaleIntensity = this.sGrayScaleIntensity,
            sChromaticAberrationXOffset = this.sChromaticAberrationXOffset,
            sChromaticAberrationYOffset = this.sChromaticAberrationYOffset,
            sNegativeIntensity = this.sNegativeIntensity,
            sScanLinesIntensity = this.sScanLinesIntensity,
            sArtifactsIntensity = this.sArtifactsIntensity,
            sHueShift = this.sHueShift,
            eGrayScaleColor = this.eGrayScaleColor,
            eGrayScaleSaturation = this.eGrayScaleSaturation,
            eGrayScaleIntensity = this.eGrayScaleIntensity,
            eChromaticAberrationXOffset = this.eChromaticAberrationXOffset,
            eChromaticAberrationYOffset = this.eChromaticAberrationYOffset,
            eNegativeIntensity = this.eNegativeIntensity,
            eScanLinesIntensity = this.eScanLinesIntensity,
            eArtifactsIntensity = this.eArtifactsIntensity,
            eHueShift = this.eHueShift,
            useTwist = this.useTwist
        };
    }

    public void SetGrayScale(float end, Color startValue, Color endValue)
    {
        useGrayScale = true;
        float hue1 = 0; float saturation1 = 0; float brightness1 = 0;
        float hue2 = 0; float saturation2 = 0; float brightness2 = 0;
        // With Tile 40 and end 52.5, 12.5 is stored, and GetGrayScale writes 52.5 again.
        endGrayScale = end - this.Tile;
        // The brightness from RGBToHSV is dropped, and only hue in whole degrees, saturation in
        // percent and alpha as intensity are kept. A red of (1, 0, 0, 0.5) stores 0, 100 and 50.
        Color.RGBToHSV(startValue, out hue1, out saturation1, out brightness1);
        sGrayScaleColor = Mathf.RoundToInt(hue1 * 360);
        sGrayScaleSaturation = Mathf.RoundToInt(saturation1 * 100);
        sGrayScaleIntensity = Mathf.RoundToInt(startValue.a * 100);
        Color.RGBToHSV(endValue, out hue2, out saturation2, out brightness2);
        eGrayScaleColor = Mathf.RoundToInt(hue2 * 360);
        eGrayScaleSaturation = Mathf.RoundToInt(saturation2 * 100);
        eGrayScaleIntensity = Mathf.RoundToInt(endValue.a * 100);

    }
    public string GetGrayScale()
    {
        // All values, the end position too, use "." as the decimal separator, so a comma-decimal
        // culture cannot add extra commas to the line.
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Colors are rebuilt at full brightness, so a dark red of (0.5, 0, 0) that was set earlier
        // is written as 1, 0, 0.
        Color startValue = Color.HSVToRGB(sGrayScaleColor / 360.0f, sGrayScaleSaturation / 100.0f, 1.0f);
        Color endValue = Color.HSVToRGB(eGrayScaleColor / 360.0f, eGrayScaleSaturation / 100.0f, 1.0f);
        // The line reads end,0/r,g,b,intensity/r,g,b,intensity, with intensity taken back from
        // percent.
        return string.Format("{0},0/{1},{2},{3},{4}/{5},{6},{7},{8}", (endGrayScale + this.Tile).ToString(customCulture),
            startValue.r.ToString(customCulture), startValue.g.ToString(customCulture),
            startValue.b.ToString(customCulture), (sGrayScaleIntensity / 100.0f).ToString(customCulture),
            endValue.r.ToString(customCulture), endValue.g.ToString(customCulture),
            endValue.b.ToString(customCulture), (eGrayScaleIntensity / 100.0f).ToString(customCulture));
    }

    public void SetChromaticAberration(float end, Vector2 startValue, Vector2 endValue)
    {
        useChromatic = true;
        endChromatic = end - this.Tile;
        // Stored in ten-thousandths: an offset of 0.00123 is stored as 12 and written as 0.0012.
        sChromaticAberrationXOffset = Mathf.RoundToInt(startValue.x * 10000);
        sChromaticAberrationYOffset = Mathf.RoundToInt(startValue.y * 10000);
        eChromaticAberrationXOffset = Mathf.RoundToInt(endValue.x * 10000);
        eChromaticAberrationYOffset = Mathf.RoundToInt(endValue.y * 10000);
    }
    public string GetChromaticAberration()
    {
        // Cloning gives a writable copy, so only the copy's separator changes and CurrentCulture
        // stays as it was.
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Type code 1, followed by the start x,y and then the end x,y.
        return string.Format("{0},1/{1},{2}/{3},{4}", (endChromatic + this.Tile).ToString(customCulture),
            (sChromaticAberrationXOffset / 10000.0f).ToString(customCulture), (sChromaticAberrationYOffset / 10000.0f).ToString(customCulture),
            (eChromaticAberrationXOffset / 10000.0f).ToString(customCulture), (eChromaticAberrationYOffset / 10000.0f).ToString(customCulture));
    }

    public void SetNegative(float end, float startValue, float endValue)
    {
        useNegative = true;
        endNegative = end - this.Tile;
        // Stored in percent: 0.756 is stored as 76 and written as 0.76.
        sNegativeIntensity = Mathf.RoundToInt(startValue * 100);
        eNegativeIntensity = Mathf.RoundToInt(endValue * 100);
    }
    public string GetNegative()
    {
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Type code 2, then the start and end intensity divided back from percent.
        return string.Format("{0},2/{1}/{2}", (endNegative + this.Tile).ToString(customCulture), (sNegativeIntensity / 100.0f).ToString(customCulture), (eNegativeIntensity / 100.0f).ToString(customCulture));
    }

    public void SetGlitch(float end, float startValue, float endValue)
    {
        useArtifacts = true;
        endArtifacts = end - this.Tile;
        // Stored in tenths: 3.46 is stored as 35 and written as 3.5.
        sArtifactsIntensity = Mathf.RoundToInt(startValue * 10);
        eArtifactsIntensity = Mathf.RoundToInt(endValue * 10);
    }
    public string GetGlitch()
    {
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Type code 3, with the tenths divided back by 10.
        return string.Format("{0},3/{1}/{2}", (endArtifacts + this.Tile).ToString(customCulture), (sArtifactsIntensity / 10.0f).ToString(customCulture), (eArtifactsIntensity / 10.0f).ToString(customCulture));
    }

    public void SetScanLines(float end, float startValue, float endValue)
    {
        useLines = true;
        endLines = end - this.Tile;
        sScanLinesIntensity = Mathf.RoundToInt(startValue * 100);
        eScanLinesIntensity = Mathf.RoundToInt(endValue * 100);
    }
    public string GetScanLines()
    {
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Type code 4, with the start and end intensity in hundredths.
        return string.Format("{0},4/{1}/{2}", (endLines + this.Tile).ToString(customCulture), (sScanLinesIntensity / 100.0f).ToString(customCulture), (eScanLinesIntensity / 100.0f).ToString(customCulture));
    }

    public void SetHueShifting(float end, float startValue, float endValue)
    {
        useHueShift = true;
        endHueShift = end - this.Tile;
        // Stored in whole degrees of a turn: 0.25 is stored as 90 and written back as 0.25, while
        // 0.001 rounds to 0.
        sHueShift = Mathf.RoundToInt(startValue * 360);
        eHueShift = Mathf.RoundToInt(endValue * 360);
    }
    public string GetHueShifting()
    {
        System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        customCulture.NumberFormat.NumberDecimalSeparator = ".";
        // Type code 5, with the degrees divided back by 360.
        return string.Format("{0},5/{1}/{2}", (endHueShift + this.Tile).ToString(customCulture), (sHueShift / 360.0f).ToString(customCulture), (eHueShift / 360.0f).ToString(customCulture));
    }

    public string GetTwist()
    {
        // Convert.ToInt32 turns the flag into 1 or 0, which gives "1,6/1/1" or "0,6/1/1". The
        // first field is the flag rather than a position, and Tile is not used.
        return Convert.ToString(Convert.ToInt32(useTwist)) + ",6/1/1";
    }
}
