/*
 * Stores translations per language, each holding phrases looked up by string key, with each phrase
 * recording its key, text and language.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// This table is per component instance, while the language fields below are static and shared.
    /// </summary>
    public Dictionary<SystemLanguage, Translate> Translates = new Dictionary<SystemLanguage, Translate>();

    public class Translate
    {
        public Dictionary<string, Phrase> Phrases = new Dictionary<string,Phrase>();
    }

    public class Phrase
    {
        public string Key;
        public string Value;
        public SystemLanguage Lang;
    }

    private static SystemLanguage CurrentLanguage;
    public static SystemLanguage CurrentLanguage_;
}
