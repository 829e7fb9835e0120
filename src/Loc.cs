/*
 * Loads translations from a pipe-separated text asset. The header row names the columns, and each
 * later row holds a string ID followed by one cell per language. Setting CurrentLanguage rebuilds
 * the ID-to-index map and the translation array, saves the chosen name and raises
 * onLanguageChanged with the previous name. The static Get overloads read the singleton's tables
 * by index or by string ID. OnCreation chooses the starting language from the system language
 * before anything else asks for text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loc : SingletonMonoPersistent<Loc> {

	[System.Serializable]
	public class LanguageInfo {
		public string languageNameKey;
		public KeyCode key;
		public UnityEngine.Font[] fonts;
		public string[] fontNames;
		public bool unloadWhenNotUsed;
	}

	[System.Serializable]
	public class LanguageInfoDictionary : EditorDictionary<SystemLanguage, LanguageInfo, LanguageInfoPair> {}


	[System.Serializable]
	public class LanguageInfoPair : EditorPair<SystemLanguage, LanguageInfo> {}

	public TextAsset LanguageData;
	
	private string currentLanguage;

    /// <summary>
    /// Holds the translations of the current language, indexed by the values in stringIDToInt; each
    /// load replaces the whole array.
    /// </summary>
    public string[] dictionary;
    
	
    /// <summary>
    /// Setting reloads the whole file even when the name is unchanged, then raises
    /// onLanguageChanged with the name held before the load. The stored name can differ from value
    /// when that language is not in the header.
    /// </summary>
    public string CurrentLanguage {
        get { return currentLanguage; }
        set {

			string previousLanguage = currentLanguage;
			
			LoadLanguage(value);
			
			if (onLanguageChanged != null) {
				onLanguageChanged(previousLanguage);
			}
        }
    }
	
	public LanguageInfoDictionary languageInfo;

	#region CUSTOM API
	/// <summary>
	/// The translation becomes the format string, so literal braces in it must be doubled and
	/// placeholders such as {0} take objs.
	/// </summary>
	public static string Get(int key, params System.Object[] objs) {
		return string.Format(SingletonMonoPersistent<Loc>.Instance.GetTranslation(key), objs);
	}
	public static string Get(int key) {
		return SingletonMonoPersistent<Loc>.Instance.GetTranslation(key);
	}
	/// <summary>
	/// An ID with no entry returns the key text itself, so a missing string shows its ID instead of
	/// throwing.
	/// </summary>
	public static string Get(string key) {
		
		if (SingletonMonoPersistent<Loc>.Instance.stringIDToInt.ContainsKey(key)) {
			return Get(SingletonMonoPersistent<Loc>.Instance.stringIDToInt[key]);	
		}
		return string.Empty + key + string.Empty;
	}
	
	public static string Get(string key, params System.Object[] objs) {
		return string.Format(Get(key), objs);
	}
	#endregion

	public delegate void EventHandlerLanguageChange(string aPrevLanguage);
	public EventHandlerLanguageChange onLanguageChanged;

	/// <summary>
	/// Maps trimmed text IDs to translation indexes; it is cleared at the start of every load.
	/// </summary>
	Dictionary<string, int> stringIDToInt = new Dictionary<string, int>();


	/// <summary>
	/// A missing ID returns 0, which is also the index of the first data row.
	/// </summary>
	public int GetStringID(string textID) {

		if (stringIDToInt.ContainsKey(textID)) {
			return stringIDToInt[textID];
		} else {
            
            Debug.LogWarning("Cannot find int id for " + textID);

			return 0;
		}
	}

	/// <summary>
	/// Plain array indexing: an index outside the loaded table throws.
	/// </summary>
	public string GetTranslation(int key) {
        return dictionary[key];
    }

    /// <summary>
    /// Each assignment reloads the file, so Chinese Traditional and Spanish systems load twice and
    /// raise onLanguageChanged twice. Spanish uses es_ES only on an exact plugin match and es_LA
    /// otherwise.
    /// </summary>
    protected override void OnCreation() {

        CurrentLanguage = Application.systemLanguage.ToString();

        //traditional chinese is not recognized by unity, so we need to set it via plugin
        if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
            CurrentLanguage = PreciseLocale.GetLanguageID();
        }

        if (Application.systemLanguage == SystemLanguage.Spanish) {
            if (PreciseLocale.GetLanguageID() == "es_ES") {
                CurrentLanguage = "es_ES";
            }
            else {
                CurrentLanguage = "es_LA";
            }
        }
    }

    private void LoadLanguage (string aLanguageName) {

		List<string> translations = new List<string>();

		stringIDToInt.Clear();
        
        TextAsset data = LanguageData;
        
		using (System.IO.StringReader reader = new System.IO.StringReader(data.text)) {
			
			string header = reader.ReadLine();

			char[] splitIdentifier = new char[1] { '|' };
			
			string[] headerValues;

			headerValues = header.Split(splitIdentifier, System.StringSplitOptions.RemoveEmptyEntries);
			
			int langIndex = -1;
			
			// The header position found here is reused to pick cells in every row. For example,
			// header ID|English|French with French gives 2, so the row play|Play|Jouer yields
			// Jouer.
			for (int i = 0, iMax = headerValues.Length; i < iMax; ++i) {
				
				if (headerValues[i].Equals(aLanguageName)) {
					
					langIndex = i;
					
					break;
				}
			}

			// A missing name falls back to column 1 but records English as the current name.
			if (langIndex == -1) {
				
				langIndex = 1; //default to 1st language if the seected langauge is not found
				
				currentLanguage = SystemLanguage.English.ToString();
				
				Debug.LogWarning("Couldn't find language " + aLanguageName + " setting to default as english");
			} else {
				currentLanguage = aLanguageName;
			}

            SaveManager.Data.language = currentLanguage;

            int index = 0;
			
			string currentLine;
			while ((currentLine = reader.ReadLine()) != null) {
				
				try {

					// Empty cells are removed by the split, so later cells in that row shift one
					// column left. A row with too few cells throws and is skipped by the catch
					// without advancing index.
					headerValues = currentLine.Split(splitIdentifier, System.StringSplitOptions.RemoveEmptyEntries);
					
					// Escaped \n and \t sequences in the file become real newline and tab
					// characters.
					string translation = headerValues[langIndex].Replace("\\n", "\n").Replace("\\t", "\t");

					string textID = headerValues[0].Trim();
	
					// The first of several duplicate IDs wins; a duplicate's text still fills its
					// row, so the indexes stay in line with the rows.
					if (stringIDToInt.ContainsKey(textID)) {
                        Debug.LogError("key " + textID + " already present");
					} else {
						stringIDToInt.Add(textID, index);
					}
					translations.Add(translation);

					index++;

				} catch (System.Exception e) {
					Debug.LogError("Shit has hit the fan at row " + currentLine + " " + e.Message);
				}
			}

			reader.Close();

			dictionary = translations.ToArray();
		}
	}

    

	/// <summary>
	/// Waits one frame, then asks Unity to unload assets that nothing references.
	/// </summary>
	IEnumerator UnloadResources()
	{
		yield return null;
        Resources.UnloadUnusedAssets();
	}
}
