/*
 * Asset holding key and text pairs for one language; lookups scan the array linearly.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LanguageDictionary", menuName = "Custom/Language Dictionary")]
public class LanguageDictionary : ScriptableObject
{
    [Serializable]
    public class TextElement
    {
        public string text;
        public string key;
    }
    public TextElement[] textElements;
    
    public string GetTranslation(string _key) //Takes te translation from the elements
    {
        // The first element with an equal key wins, so later duplicates are never reached; no
        // match returns null.
        foreach (TextElement element in textElements)
        {
            if (element.key == _key)
            {
                return element.text;
            }
        }
        return null;
    }
}
