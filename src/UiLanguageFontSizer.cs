using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Sets a Text font size picked by the current localization language.
/// </summary>
public class UiLanguageFontSizer : MonoBehaviour {

    public string[] languages				= null;
    /// <summary>
    /// Paired by index with languages; languages must be at least as long as fontSizes.
    /// </summary>
    public int[] fontSizes				    = null;
    public Text text						= null;

    public void ApplyFontSize() {

        if (text == null) {
            text							= GetComponent<Text>();
        }
		
		// A language with no entry yields size 0.
		text.fontSize						= GetFontSize();
    }

    /// <summary>
    /// Empty string means the current language; a null argument would throw at Equals.
    /// </summary>
    public int GetFontSize(string language = "") {

		// set the current language if string empty
		if(language.Equals(string.Empty)) {
			language = LocalizationManager.CurrentLanguage;
		}

        // get the fontsize by the language
        for (int i = 0; i < fontSizes.Length; i++) {

			if (languages[i].Equals(language)) {
				return fontSizes [i];
			}
		}
			
		// returns 0 if nothing found
		return 0;
    }
}
