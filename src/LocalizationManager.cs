/*
 * Loads a table of translated strings from an XML resource and returns text by id in the language
 * chosen at init. init builds language-code to id to text dictionaries by reading, through
 * reflection, the field named after each language code on every XML node. It then maps a language
 * name such as "English" to its code, and GetText looks the id up in that language. The static
 * helper reads the device language through the Android Locale class and falls back to Unity's own
 * value when that call fails.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using UnityEngine;

public class LocalizationManager
{
    #region Singleton
    public static LocalizationManager instance;

    /// <summary>
    /// Created on first access with no strings loaded, so init must run before GetText.
    /// </summary>
    public static LocalizationManager i
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Language code to (string id to text); null until init creates it.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> localizedContent;

    // Supported languages
    private string[] languages = {
        "en",
        "de",
        "fr",
        "es",
        "pt",
        "it"
    };

    /// <summary>
    /// Language names as spelled in the SystemLanguage enum, mapped to the codes used as XML field
    /// names.
    /// </summary>
    private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();

    //get strings
    public string GetText(string ID)
    {
        // A missing language or id is logged and returns an empty string; only
        // KeyNotFoundException is caught.
        try
        {
            return localizedContent[_currentLanguage][ID];
        }
        catch (KeyNotFoundException nfEx)
        {
            Debug.Log(nfEx.Message);
            return string.Empty;
        }
    }

    // Default to English-US
    private string _currentLanguage = "en";

    public LocalizationManager()
    {
        unityLanguages.Add("English", "en");
        unityLanguages.Add("German", "de");
        unityLanguages.Add("French", "fr");
        unityLanguages.Add("Spanish", "es");
        unityLanguages.Add("Portuguese", "pt");
        unityLanguages.Add("Italian", "it");
    }

    public void initStrings()
    {
        XmlSerializer xs = new XmlSerializer(typeof(XMLLocalizedStringContainer));
        TextAsset textAsset = Resources.Load("localized_texts/text") as TextAsset;

        Stream s = new MemoryStream(textAsset.bytes, false);

        XMLLocalizedStringContainer localizedStringContainer = xs.Deserialize(s) as XMLLocalizedStringContainer;

        s.Close();

        for (int i = 0; i < languages.Length; i++)
        {
            Dictionary<string, string> internalDict = new Dictionary<string, string>();

            string currentCountryCode = languages[i];

            for (int j = 0; j < localizedStringContainer.xmlLocalizedStringNodes.Count; j++)
            {
                // Each node's type needs a public field named exactly after the language code. Its
                // value becomes the text for the node's id, and a repeated id makes Add throw.
                Type type = localizedStringContainer.xmlLocalizedStringNodes[j].GetType();
                FieldInfo field = type.GetField(currentCountryCode);
                string text = (string)field.GetValue(localizedStringContainer.xmlLocalizedStringNodes[j]);
                internalDict.Add(localizedStringContainer.xmlLocalizedStringNodes[j].id, text);
            }

            localizedContent.Add(currentCountryCode, internalDict);
        }
    }

    //get current language
    //For whatever reason the builtin unity Application.systemLanguage gives incorrect output depending on the android activity used.
    // This uses the locale java class to get the correct system language instead
    // Got idea from: http://answers.unity3d.com/questions/436753/android-system-language.html
    public static SystemLanguage GetApplicationSystemLanguage()
    {
        string str = "English";
        try
        {
            AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");         //get locale class
            AndroidJavaObject localeInstance = localeClass.CallStatic<AndroidJavaObject>("getDefault");     //from locale class, call default language (english?)
            AndroidJavaObject usLocale = localeClass.GetStatic<AndroidJavaObject>("US");                    //call us

            str = localeInstance.Call<string>("getDisplayLanguage", usLocale);                       //get display language in US locale
        }
        catch
        {
            return Application.systemLanguage;
        }
      
        SystemLanguage result;
        try
        {
            // The English display name, for example "German", is parsed as a SystemLanguage
            // member; a name with no matching member gives Unknown.
            result = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), str);
        }
        catch
        {
            result = SystemLanguage.Unknown;
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the dictionaries on every call, so calling it again adds no duplicate languages. A
    /// name missing from unityLanguages falls back to "en".
    /// </summary>
    public void init(string currentLanguage)
    {
        localizedContent = new Dictionary<string, Dictionary<string, string>>();

        initStrings();

        string outString = string.Empty;
        if (unityLanguages.TryGetValue(currentLanguage, out outString))
        {
            _currentLanguage = outString;
        }
        else
        {
            _currentLanguage = "en";
        }
    }
}
