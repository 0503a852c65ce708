/*
 * Swaps the scene's fonts to match the chosen language. SwitchLanguage stores the language code
 * and maps it to a font family. SwitchFont then points the three reference fonts at the matching
 * concrete fonts through their replacement field, so every label that uses a reference font
 * changes together. Awake registers the single instance.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour
{
    #region serializefield

    [SerializeField]
    private UIFont referenceContentFont;

    [SerializeField]
    private UIFont referenceTitleFont;

    [SerializeField]
    private UIFont referenceBoldFont;

    [SerializeField]
    private UIFont latinTitleFont;

    [SerializeField]
    private UIFont latinContentFont;

    [SerializeField]
    private UIFont latinBoldFont;

    [SerializeField]
    private UIFont orientalTitleFont;

    [SerializeField]
    private UIFont orientalContentFont;

    [SerializeField]
    private UIFont cyriliqueTitleFont;

    [SerializeField]
    private UIFont cyriliqueContentFont;

    #endregion


    /// <summary>
    /// The code is kept even when no instance exists yet, so it can still be read after the scene's
    /// FontSwitcher appears.
    /// </summary>
    public static string lngCode = "";

    public static FontSwitcher Instance
    {
        get 
        {
            // A missing instance is logged but still returned as null, so callers must check for
            // null themselves.
            if (m_instance == null)
            {
                DB_Debug.AddLogError("No instance of FontSwitcher available");
            }
            return m_instance; 
        }
    }
    static FontSwitcher m_instance;

    void Awake()
    {
        m_instance = this;
    }


    /// <summary>
    /// Hands a language chosen in the settings (ClickButtonLang) on to the scene's fonts.
    /// </summary>
    public static void SwitchLanguage(string _lngCode)
    {
        lngCode = _lngCode;
        // "ru" maps to Cyrilique, and "ja", "zh" or "ko" map to Oriental. Any other code,
        // including an empty one, maps to Latin. Without an instance only lngCode is updated.
        if (m_instance != null)
            m_instance.SwitchFont(lngCode == "ru" ? FontType.Cyrilique : lngCode == "ja" || lngCode == "zh" || lngCode == "ko" ? FontType.Oriental : FontType.Latin);
    }

    public void SwitchFont(FontType font)
    {       
        switch (font)
        {
            case FontType.Latin:
                referenceTitleFont.replacement      = latinTitleFont;
                referenceContentFont.replacement    = latinContentFont;
                referenceBoldFont.replacement       = latinBoldFont;
                break;
            case FontType.Oriental:
                referenceTitleFont.replacement      = orientalTitleFont;
                referenceContentFont.replacement    = orientalContentFont;
                // The Oriental set has no bold font field, so bold text reuses the Oriental
                // content font.
                referenceBoldFont.replacement       = orientalContentFont;
                break;
            case FontType.Cyrilique:
                referenceTitleFont.replacement      = cyriliqueTitleFont;
                referenceContentFont.replacement    = cyriliqueContentFont;
                // The Cyrillic set likewise reuses its content font for bold text.
                referenceBoldFont.replacement       = cyriliqueContentFont;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Different types of Font
    /// </summary>
    public enum FontType
    {
        Latin,
        Cyrilique,
        Oriental
    }

    public enum FontCategory
    {
        Title,
        Content,
        Bold
    }
}
