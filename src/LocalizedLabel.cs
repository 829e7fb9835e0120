/*
 * Fills a TextMeshPro and/or legacy UI Text label on the same object with a translation from Loc,
 * and refreshes it whenever Loc raises onLanguageChanged. Awake resolves textID to an index unless
 * SetID already set one, then localizes and subscribes. OnDestroy unsubscribes only while Loc
 * still exists.
 */
using UnityEngine;
using TMPro;

public class LocalizedLabel : MonoBehaviour {


    [SerializeField]
    TextMeshProUGUI label;
    [SerializeField]
    UnityEngine.UI.Text labelOld; // for old text labels

    public bool localizeSuffix;
    public string sufix = string.Empty;
    
    public bool localizePrefix;
    public string prefix = string.Empty; 
    
    public string textID;
    /// <summary>
    /// -1 means unset; Awake looks up textID only while the value is still -1.
    /// </summary>
    int textIDInt = -1;	// int refference to text id

	public void SetID(int aTextID) {
		textIDInt = aTextID;

        // Appends the raw sufix with no space and no prefix; a later language change re-renders
        // through Localize instead.
        this.SetText(SingletonMonoPersistent<Loc>.Instance.GetTranslation(textIDInt) + this.sufix);
	}

    void SetText(string aText) {

        if (label)
            label.text = aText;
        if (labelOld)
            labelOld.text = aText;
    }

    void Awake() {
        
        if (textIDInt == -1) {
            textIDInt = SingletonMonoPersistent<Loc>.Instance.GetStringID(textID);
        }

		// These lookups replace any serialized references with the components found on this
		// object.
		label = GetComponent<TextMeshProUGUI>();
		labelOld = GetComponent<UnityEngine.UI.Text>();

        Localize ();
		SingletonMonoPersistent<Loc>.Instance.onLanguageChanged += OnLanguageChanged;
	}

    void OnDestroy () {
		if (SingletonMonoPersistent<Loc>.InstanceExists) {
			SingletonMonoPersistent<Loc>.Instance.onLanguageChanged -= OnLanguageChanged;
		}
    }

	void OnLanguageChanged(string aPrevLanguage) {
        Localize();
	}

    /// <summary>
    /// With both flags set, keys P, T and S render as Get(P), a space, Get(T), a space, then
    /// Get(S).
    /// </summary>
    void Localize() {
        
        string suffixText = string.Empty;
        string prefixText = string.Empty;

        string translation = string.Empty;

        if (localizeSuffix) {
            suffixText = " " + Loc.Get(this.sufix);
        }

        if (localizePrefix) {
            prefixText = Loc.Get(this.prefix) + " "; 
        }

        translation = Loc.Get(textIDInt);

        SetText(string.Format("{0}{1}{2}", prefixText, translation, suffixText));
    }
}
