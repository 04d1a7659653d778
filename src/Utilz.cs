/*
 * Static helpers for the UI: random strings, Unix time conversion, number formatting with K/M/B
 * suffixes, bet rounding, width-based text trimming, an animated counter and a runtime text-entry
 * overlay. ShowStats picks a style by magnitude and defers to ShortNumber for large values;
 * ShowStatsFancy calls ShowStats for every intermediate value and for the floating delta label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using nModule;
using Newtonsoft.Json;

public static class Utilz
{
    private const string glyphs = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    /// <summary>
    /// Draws len characters from the 62 glyphs using Unity's random generator; len of zero or less
    /// gives an empty string.
    /// </summary>
    public static string RandomString(int len)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < len; i++)
        {
            builder.Append(glyphs[UnityEngine.Random.Range(0, glyphs.Length)]);
        }
        return builder.ToString();
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        try
        {
            // Unix timestamp is seconds past epoch
            var time = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            // The result is shifted to the device's local zone; a timestamp outside DateTime's
            // range throws, which is logged and mapped to DateTime.MinValue.
            time = time.AddSeconds(unixTimeStamp).ToLocalTime();
            return time;
        }
        catch
        {
            Debug.LogErrorFormat("[Utilz.UnixTimeStampToDateTime] Not possible to convert Unix time stamp ({0}) to DateTime!", unixTimeStamp);
            return DateTime.MinValue;
        }
    }

    public static string TimestampFormat(DateTime time)
    {
        // Invariant culture keeps the separators fixed regardless of device locale.
        return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    public static string SetCommas(this long value)
    {
        // N0 uses the current culture's group separator, e.g. 1234567 gives "1,234,567" in English
        // locales.
        return value.ToString("N0");
    }

    public static string SetCommas(this int value)
    {
        return SetCommas((long)value);
    }

    public static string Truncate(this string value, int maxChars = 100)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        // Example: "abcdef" with maxChars 3 gives "abc...", so a cut result is maxChars plus three
        // characters long.
        return value.Length <= maxChars ? value :
            value.Substring(0, maxChars) + "...";
    }

    /// <summary>
    /// Appends two dots instead of three, so a cut result is maxChars plus two long.
    /// </summary>
    public static string Truncate(string value, int maxChars, bool twoDots)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        return value.Length <= maxChars ? value :
            value.Substring(0, maxChars) + "..";
    }

    public static void ClearContainer(Transform container)
    {
        // Destroy takes effect at the end of the frame, so children remain listed during the loop.
        for (var i = container.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(container.GetChild(i).gameObject);
        }
    }

    public static bool IsValidUrl(string url)
    {
        Uri uriResult;
        return Uri.TryCreate(url, UriKind.Absolute, out uriResult)
            && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
    }

    public static string Capitalize(string giftName)
    {
        // Upper-cases only the first character in the current culture; an empty string makes
        // Substring(0, 1) throw.
        return giftName.Substring(0, 1).ToUpper() + giftName.Substring(1);
    }

    public static string ShowStats(float value, bool skipAbbreviation = false)
    {
        if (skipAbbreviation)
            return Mathf.RoundToInt(value).ToString("N0");

        // Below 1000 the float's default text is used, so 12.5 keeps its decimal.
        if (value < 1000)
            return value + string.Empty;

        if (value < 1000000)
        {
            // From 100,000 up to a million, ShortNumber with N0 drops decimals: 250,400 becomes
            // 250.4, formatted "250", then "250K".
            if (value > 100_000)
                return ShortNumber(value, "N0");

            // From 1000 to 100,000 keeps two decimals of thousands: 12,346 becomes 1234.6, rounds
            // to 1235, then 12.35 gives "12.35K".
            value = Mathf.Round(value / 10) / 100;
            return value + "K";
        }

        // A million and above keeps up to two decimals: 2,500,000 gives "2.50", trimmed to "2.5M".
        return ShortNumber(value, "N2");
    }

    public static string ShortNumber(float value, string format)
    {
        // Groups digits in threes: 2,500,000 has log10 of about 6.4, floor 6, magnitude 2, divisor
        // one million; magnitudes above 3 get no suffix.
        int magnitude = (int)(Math.Floor(Math.Log10(value)) / 3);
        double divisor = Math.Pow(10, magnitude * 3);

        double shortNumber = value / divisor;

        string extension = string.Empty;

        switch (magnitude)
        {
            case 0:
                extension = string.Empty;
                break;

            case 1:
                extension = "K";
                break;

            case 2:
                extension = "M";
                break;

            case 3:
                extension = "B";
                break;
        }

        string text = shortNumber.ToString(format);
        var divider = System.Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        // Trailing zeros are trimmed only when a decimal separator is present, so "250" is not cut
        // to "25".
        text = text.Contains(divider.ToString()) ? text.TrimEnd('0').TrimEnd(divider) : text;
        text += extension;

        return text;
    }

    /// <summary>
    /// Pulses the text's scale stepCount times, each pulse showing a value lerped toward valueB,
    /// while a cloned label showing the signed difference floats, grows and fades over timeCopy.
    /// </summary>
    public static void ShowStatsFancy(Text txt, float valueA, float valueB, bool skipAbbreviation = false, float timeStep = .11f, float timeCopy = 2f, int stepCount = 5, float scaleEnd = 1.06f, float scaleEndCopy = 1.7f)
    {
        if (valueA == valueB)
            return;

        var step = 1f;
        var valueLerp = valueA;
        var diff = valueB > valueA ? valueB - valueA : valueA - valueB;
        var endCopy = UnityEngine.Object.Instantiate(txt.gameObject, txt.rectTransform.parent, false).GetComponent<Text>();
        endCopy.text = (valueB > valueA ? "+" : "-") + Utilz.ShowStats(Mathf.Abs(diff), skipAbbreviation);

        // Differences up to 50,000 jump to the final value in a single pulse.
        if (diff <= 50_000)
        {
            stepCount = 1;
        }

        DOTween.Sequence()
            .Append(txt.rectTransform.DOScale(new Vector3(scaleEnd, scaleEnd, 1), timeStep / 2).OnComplete(() =>
            {
                // step starts at 1, so with five steps from 0 to 100,000 the pulses show 20,000,
                // 40,000 and so on up to valueB.
                valueLerp = Mathf.Lerp(valueA, valueB, step / stepCount);
                txt.text = Utilz.ShowStats(valueLerp, skipAbbreviation);
                step++;
            }))
            .SetLoops(stepCount)
            .Append(txt.rectTransform.DOScale(Vector3.one, timeStep / 2))
            .SetLoops(stepCount);

        DOTween.Sequence()
           .Append(endCopy.rectTransform.DOAnchorPosY(0, timeCopy, false).SetEase(new AnimationCurve(
           new Keyframe(0, 0, 0, 0),
           new Keyframe(0.25f, -0.45f, 0, 0),
           new Keyframe(1, 1, 0, 0))
                ))
           .Insert(0, endCopy.rectTransform.DOScale(scaleEndCopy, timeCopy))
           .Insert(0, endCopy.DOColor(new Color(endCopy.color.r, endCopy.color.g, endCopy.color.b, 0), timeCopy).SetEase(Ease.InCubic))
           .OnComplete(() =>
           {
               // The clone exists only for this animation and is removed when it ends.
               UnityEngine.Object.Destroy(endCopy.gameObject);
           });
    }

    public static T StringToEnum<T>(string value) where T : struct, IConvertible
    {
        // Enum.Parse is case-sensitive and throws on a name the enum lacks.
        return (T)Enum.Parse(typeof(T), value);
    }

    public static int ParseBet(int value) => ParseBet((float)value);
    public static int ParseBet(float value)
    {
        // Below 10,000 rounds to the nearest hundred, else to the nearest thousand: 4,560 gives
        // 4,600, 12,400 gives 12,000.
        if (value < 10000)
            return Mathf.RoundToInt(value / 100) * 100;

        return Mathf.RoundToInt(value / 1000) * 1000;
    }

    public static string ParseBetText(float value)
    {
        // Below 950 shows the truncated integer; up to 10,000 shows one decimal of thousands:
        // 2,460 becomes 24.6, rounds to 25, giving "2.5K".
        if (value < 950)
            return (int)value + string.Empty;

        if (value < 10000)
        {
            value = Mathf.Round(value / 100) / 10;
            return value + "K";
        }

        // From 10,000 shows whole thousands: 12,400 gives "12K".
        value = Mathf.Round(value / 1000);
        return value + "K";
    }

    public static float GetTextWidth(Text comp, string text)
    {
        // Huge extents keep wrapping from limiting the measured preferred width.
        TextGenerationSettings settings = comp.GetGenerationSettings(new Vector2(10000000f, 10000000f));
        var generator = comp.cachedTextGenerator;
        return generator.GetPreferredWidth(text, settings);
    }

    public static string TrimTextByWidth(Text comp, string text, float width, int cutMoreChars = 0)
    {
        TextGenerationSettings settings = comp.GetGenerationSettings(new Vector2(10000000f, 10000000f));
        var generator = comp.cachedTextGenerator;
        var preffered = generator.GetPreferredWidth(text, settings);

        // Drops one character at a time until the text fits, then removes cutMoreChars more
        // regardless of fit.
        while (preffered > width)
        {
            text = text.Remove(text.Length - 1);
            preffered = generator.GetPreferredWidth(text, settings);
        }

        for (var i = 0; i < cutMoreChars; i++)
        {
            text = text.Remove(text.Length - 1);
        }

        return text;
    }

    public static GamePlatform GetPlatform()
    {
        // Any platform other than the iPhone player, the editor included, counts as Android.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return GamePlatform.ANDROID;

            case RuntimePlatform.IPhonePlayer:
                return GamePlatform.IOS;

            default:
                return GamePlatform.ANDROID;
        }
    }

    public static void EditorInput(Vector2 offset, Action<string> callback)
    {
        // A full-screen dimmed button backs the input; clicking it submits the text and destroys
        // the whole overlay, input included.
        var canvasContainer = new GameObject("EditorInput", typeof(RectTransform), typeof(Image), typeof(Button));
        var btnCancel = canvasContainer.GetComponent<Button>();
        btnCancel.image.color = new Color(0, 0, 0, .5f);
        var btnCancelTransform = canvasContainer.transform as RectTransform;
        // Parents to the canvas reached through nModule.Game.STATE.VIEW, so that state must exist
        // before this is called.
        btnCancelTransform.SetParent(nModule.Game.STATE.VIEW.canvas.transform, false);
        btnCancelTransform.anchorMin = Vector2.zero;
        btnCancelTransform.anchorMax = Vector2.one;

        var inputContainer = new GameObject("InputName", typeof(RectTransform), typeof(InputField));
        var txtContainer = inputContainer.GetComponent<InputField>();
        txtContainer.transform.SetParent(btnCancelTransform, false);
        var txtTransform = txtContainer.transform as RectTransform;
        txtTransform.anchorMax = txtTransform.anchorMin = new Vector2(.5f, .5f);
        txtTransform.anchoredPosition = offset;
        txtTransform.sizeDelta = new Vector2(500, 150);

        var textContainer = new GameObject("InputText", typeof(RectTransform), typeof(Text));
        var inpText = textContainer.GetComponent<Text>();
        inpText.transform.SetParent(txtContainer.transform, false);
        var inpTransform = inpText.transform as RectTransform;
        inpTransform.anchorMin = Vector2.zero;
        inpTransform.anchorMax = Vector2.one;
        // The OS Arial font is created at size 1; best fit sizes the text up to 55.
        inpText.font = Font.CreateDynamicFontFromOSFont("Arial", 1);
        inpText.fontStyle = FontStyle.Bold;
        inpText.resizeTextForBestFit = true;
        inpText.resizeTextMaxSize = 55;
        inpText.fontSize = 55;
        inpText.alignment = TextAnchor.MiddleCenter;
        txtContainer.targetGraphic = inpText;
        txtContainer.textComponent = inpText;
        // The field is prefilled with the profile's current name.
        txtContainer.text = nModule.Game.STATE.CONT.profile.person.Name;
        txtContainer.Select();
        txtContainer.selectionFocusPosition = txtContainer.text.Length - 1;
        btnCancel.onClick.AddListener(() =>
        {
            // The callback receives the displayed Text component's content.
            callback(inpText.text);
            UnityEngine.Object.Destroy(btnCancel.gameObject);
        });
    }
}
