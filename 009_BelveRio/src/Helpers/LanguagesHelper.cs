/*
 * Works out the current culture name through a chain of fallbacks and builds fixed-length caption
 * arrays, padding with empty strings up to CountCaptionEntries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using PrinoVia.Helpers;

namespace BelveRio.Helpers;

public static class LanguagesHelper
{
    /// <summary>
    /// Public and writable, so changing it alters the default length used by both array builders
    /// below.
    /// </summary>
    public static int CountCaptionEntries = 10;

    /// <summary>
    /// Tries the process default culture, then the current thread's UI culture, then en-US. An
    /// empty Name, as the invariant culture has, counts as missing and moves on to the next source.
    /// Exceptions are logged and the next source is tried.
    /// </summary>
    public static string DetermineCurrentLanguage()
    {
        var cultureDictionary = new Dictionary<Languages, string>
        {
            { Languages.English, "en-US" },
            { Languages.German, "de-DE" },
            { Languages.French, "fr-FR" }
        };

        var languageOutString = "";
        try
        {
            if (CultureInfo.DefaultThreadCurrentCulture != null)
            {
                languageOutString = CultureInfo.DefaultThreadCurrentCulture.Name;
            }
        }
        catch (Exception exception)
        {
            Logger.Log(exception);
        }

        if (string.IsNullOrWhiteSpace(languageOutString))
        {
            try
            {
                languageOutString = Thread.CurrentThread.CurrentUICulture.Name;
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        if (string.IsNullOrWhiteSpace(languageOutString))
        {
            languageOutString = cultureDictionary[Languages.English];
        }

        return languageOutString;
    }

    /// <summary>
    /// A count of 0 means CountCaptionEntries, and predefined texts beyond the count are dropped.
    /// An empty slot at userLanguageIndexIn copies slot 0. For example, count 3, texts ["Hi"] and
    /// index 2 give ["Hi", "", "Hi"]. Index 0 never triggers this.
    /// </summary>
    public static string[] CreateEmptyStrings(int countIn = 0, string[] preDefinedTextArrayIn = null, int userLanguageIndexIn = 0)
    {
        if (countIn == 0)
        {
            countIn = CountCaptionEntries;
        }

        var outList = new List<string>(countIn);
        for (var i = 0; i < countIn; i++)
        {
            outList.Add(preDefinedTextArrayIn != null && i < preDefinedTextArrayIn.Length ? preDefinedTextArrayIn[i] : string.Empty);
        }

        if (userLanguageIndexIn > 0 && userLanguageIndexIn < outList.Count && preDefinedTextArrayIn != null)
        {
            if (string.IsNullOrEmpty(outList[userLanguageIndexIn]))
            {
                outList[userLanguageIndexIn] = outList[0];
            }
        }

        return outList.ToArray();
    }

    /// <summary>
    /// Extends a supplied caption list with empty strings up to the maximum caption count.
    /// </summary>
    public static string[] ExpandCaptionList(string[] captionList)
    {
        // Longer input is kept whole, not truncated. Three captions gain seven empty ones.
        var outList = new List<string>(CountCaptionEntries);
        outList.AddRange(captionList);

        for (var i = captionList.Length; i < CountCaptionEntries; i++)
        {
            outList.Add(string.Empty);
        }

        return outList.ToArray();
    }
}
