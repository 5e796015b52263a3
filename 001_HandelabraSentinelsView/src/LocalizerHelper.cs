/*
 * Translates I2 terms, optionally scoped to a category, and fills in placeholder values wrapped in
 * braces.
 */
using System.Collections.Generic;

public class LocalizerHelper
{
    public LocalizerHelper(string category)
    {
        CurrentCategory = category;
    }
    
    public string CurrentLanguage
    {
        get
        {
            return I2.Loc.LocalizationManager.CurrentLanguage;
        }
    }
    
    public string CurrentCategory { get; private set; }

    /// <summary>
    /// With category "Menu" and term "Start", the lookup uses "Menu/Start"; with a null category,
    /// the term is used unchanged.
    /// </summary>
    public string Translate(string term)
    {
        if (CurrentCategory != null)
        {
            term = $"{CurrentCategory}/{term}";
        }
        
        return I2.Loc.LocalizationManager.GetTermTranslation(term, false);
    }

    public string Translate(string term, Dictionary<string, string> variableReplacements)
    {
        var translation = Translate(term);
        
        // Every key replaces all of its "{key}" occurrences; a text "Found {count} cards" with
        // count "3" becomes "Found 3 cards".
        foreach (var key in variableReplacements.Keys)
        {
            translation = translation.Replace($"{{{key}}}", variableReplacements[key]);
        }
        
        return translation;
    }

    public string Translate(string term, string variable1, string replacement1)
    {
        return Translate(term, new Dictionary<string, string>() { { variable1, replacement1 } });
    }
}
