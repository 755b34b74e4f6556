/*
 * Fills UI texts from a language dictionary asset. At start it picks the asset whose name equals
 * the game manager's language. UpdateTexts then writes each element's translation by key and
 * records that language back on the game manager.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DictionaryManager : MonoBehaviour //This code may look kind of weird but it works
{
    public GameManager GM;
    public LanguageDictionary[] langDic = new LanguageDictionary[11];
    public TMP_Text LangTxt;

    [System.Serializable]
    public class TextElement
    {
        public TMP_Text text;
        public string key;
    }

    public TextElement[] textElements;

    void Start()
    {
        foreach (LanguageDictionary dictionary in langDic)
        {
            if (dictionary.name == GM.language)
            {
                UpdateTexts(dictionary);
            }
        }
    }

    public void UpdateTexts(LanguageDictionary languageDictionary)
    {
        GM.language = languageDictionary.name;
        foreach (TextElement element in textElements)
        {
            // A key missing from the dictionary yields null, which is written to the label as it
            // is.
            string translation = languageDictionary.GetTranslation(element.key);
            element.text.text = translation;
        }
    }

    public void LanguageTextInOption(string language) //Changes the display texture and saves the game
    {
        LangTxt.text = language;
        GM.Save();
    }
}
