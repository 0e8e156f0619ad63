/*
 * Sets a text component's font, material and string for the current language: SetText asks
 * GnogLocalisation for the loaded language, swaps in the matching font and material from the
 * scene's GnogLocalisation, then looks up localisationString in SmartLocalization and writes it,
 * shaping Arabic first. Start runs it once and passes the object and Events.EvtChangeLanguage to
 * Gnog.Utility.AddSendMessageComponent; MsgChangeLanguage reruns it only while the component is
 * enabled.
 */
using UnityEngine;
using SmartLocalization;

public class GnogTextLanguage : MonoBehaviour {
 
    public TextMesh  textMesh;
    public UnityEngine.UI.Text textUi;

    /// <summary>
    /// Key looked up in SmartLocalization; left empty, SetText changes only the font and material.
    /// </summary>
    public string localisationString = string.Empty;

    /// <summary>
    /// Lets other code skip the SetText call in Start; it has no effect while localisationString is
    /// empty.
    /// </summary>
    [HideInInspector] public bool suppressStartSetText;
    
    private void MsgChangeLanguage() {
        if(this.enabled) {
            SetText();
        }
    }
    
    /// <summary>
    /// Looks up components only when neither field is set, so assigning one in the inspector leaves
    /// the other null; when both exist, textMesh wins throughout SetText.
    /// </summary>
    private void CheckNullTexts() {
        if(null == textMesh && null == textUi) {
            textMesh = GetComponent<TextMesh>();
            textUi   = GetComponent<UnityEngine.UI.Text>();
        }
    }
    
    public void SetText() {
        GnogLanguages gnogLanguage = GnogLocalisation.GetCurrentGnogLanguage();

        CheckNullTexts();

        // Fonts change only if a GnogLocalisation exists in the scene; without one the string is
        // still replaced but the text keeps its current font.
        GnogLocalisation gnogLoc = FindObjectOfType<GnogLocalisation>();

        if(gnogLoc)	{

            switch(gnogLanguage) {
                
				case GnogLanguages.Arabic:
                    if(textMesh) {
                        textMesh.font = gnogLoc.fntArabic;
                        // A TextMesh draws with its renderer's material, so the font's material is
                        // set on the renderer as well as the font on the mesh.
                        textMesh.GetComponent<Renderer>().sharedMaterial = gnogLoc.matDynamicArabic;
                    }
                    else if(textUi) {
                        textUi.font = gnogLoc.fntArabic;
                        textUi.material = gnogLoc.matDynamicArabic;
                    }
                    break;

                case GnogLanguages.Japanese:
                    if(textMesh) {
                        textMesh.font = gnogLoc.fntJapanese;
                        textMesh.GetComponent<Renderer>().sharedMaterial = gnogLoc.matDynamicJapanese;
                    }
                    else if(textUi) {
                        textUi.font = gnogLoc.fntJapanese;
                        textUi.material = gnogLoc.matDynamicJapanese;
                    }
                    break;

                case GnogLanguages.Russian:
                    if(textMesh) {
                        textMesh.font = gnogLoc.fntRussian;
                        textMesh.GetComponent<Renderer>().sharedMaterial = gnogLoc.matDynamicRussian;
                    }
                    else if(textUi) {
                        textUi.font = gnogLoc.fntRussian;
                        textUi.material = gnogLoc.matDynamicRussian;
                    }
                    break;

                default:
                    if(textMesh) {
                        textMesh.font = gnogLoc.fntBariolRegular;
                        textMesh.GetComponent<Renderer>().sharedMaterial = gnogLoc.matDynamicMulti;
                    }
                    else if(textUi) {
                        textUi.font = gnogLoc.fntBariolRegular;
                        textUi.material = gnogLoc.matDynamicMulti;
                    }
                    break;
            }           
        }

        if(string.Empty == localisationString) {
            return;
        }

        if(GnogLanguages.Arabic == gnogLanguage) {	
			string origString = LanguageManager.Instance.GetTextValue( localisationString );
			// Turns the two-character sequence backslash-n stored in the localisation data into a
			// real line break.
			origString = origString.Replace("\\n", "\n");
			// Arabic needs shaping and reordering before Unity can draw it. The "\\n" replace
			// is applied before shaping on this path.
			string arabicString = ArabicSupport.ArabicFixer.Fix(origString);
				
			if(textMesh)
			    textMesh.text = arabicString;
			else
				textUi.text = arabicString;
		}
		else {
			///
			/// Fix any new lines or other lingual differences.
			///	
			string textString = LanguageManager.Instance.GetTextValue(localisationString);
			textString = textString.Replace("\\n", "\n");
				
			if (textMesh)
				textMesh.text = textString;
			else
				textUi.text = textString;
		}
    }
    
    void Start() {
        CheckNullTexts();

        if(false == suppressStartSetText || string.Empty == localisationString) {
            SetText();
        }

		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtChangeLanguage);
    }
}
