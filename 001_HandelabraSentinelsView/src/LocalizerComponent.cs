/*
 * Registers a localization source with I2 and sets the active language when the object starts.
 */
using UnityEngine;
using I2.Loc;

public class LocalizerComponent : MonoBehaviour
{
    public static string ENGLISH = "English";
    public static string TABLET = "-Tablet";
    public static string PC = "-PC";
    
    /// <summary>
    /// Produces "English-Tablet" and "English-PC".
    /// </summary>
    public static string[] SupportedLanguages = { $"{ENGLISH}{TABLET}", $"{ENGLISH}{PC}" };

    public LanguageSource LanguageSource;
    public string CurrentLanguage;
    
    private void Start()
    {
        if (LanguageSource != null)
        {
            LocalizationManager.AddSource(LanguageSource);
        }
        
        else
        {
            Debug.LogWarning("No language source provided.");
        }
        
        // Any value put in this field beforehand is replaced, so the tablet variant is always
        // selected.
        CurrentLanguage = $"{ENGLISH}{TABLET}";
        
        LocalizationManager.CurrentLanguage = CurrentLanguage;
    }
}
