using System;

using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Created lazily on first use of Instance, which loads the save from PlayerPrefs at that moment.
/// </summary>
public class SaveManager
{


    private const string SAVE_PREFS_KEY = "GameSave";
    
	#region LOCAL SAVING
	
    [SerializeField]
    private SaveData saveData;

    #endregion


    #region singleton

    private static SaveManager instance;

    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Assigned before OnCreation, so code reached while loading that reads Instance
                // gets this object instead of building another.
                instance = new SaveManager();
                instance.OnCreation();
            }

            return instance;
        }
    }

    public static bool InstanceExists => instance != null;
    #endregion

    public static SaveData Data
    {
        get
        {
            return SaveManager.Instance.saveData;
        }
        set 
        {
            SaveManager.Instance.saveData = value;
        }
    }


    /// <summary>
    /// Resets the save data, And saves the save data local 
    /// </summary>
    public void ClearSaveData ()
	{
        // Only the JSON key is rewritten; other PlayerPrefs keys are left as they are.
        this.saveData = new SaveData();
        this.saveData.SetDefaultValuesIfNeeded();

        // We need to update working save only
        this.SaveLocally();
	}

    /// <summary>
    /// Get Saved Data
    /// </summary>
    /// <returns></returns>
    public SaveData GetLocallySavedData()
    {
        SaveData data = this.LoadSaveData();
        data.SetDefaultValuesIfNeeded();
        return data;
    }

    /// <summary>
    /// Writes the whole save as indented JSON under one key on every call. With no data, it only
    /// records a breadcrumb.
    /// </summary>
    public void SaveLocally()
	{
		if (this.saveData != null)
		{
		    string json = JsonConvert.SerializeObject(saveData, Formatting.Indented);
            PlayerPrefs.SetString(SAVE_PREFS_KEY, json);
        }
        else
		{
			TabTale.Plugins.PSDK.IPsdkCrashTool crash_monitoring = TabTale.Plugins.PSDK.PSDKMgr.Instance.GetCrashMonitoringToolService();
			if (crash_monitoring != null)
			{
				crash_monitoring.AddBreadCrumb("saveData == null @ SaveLocally... " + Environment.StackTrace.ToString());
			}
		}
	}

    /// <summary>
    /// Init Local Saving.
    /// </summary>
    private void OnCreation()
    {
        this.saveData = this.GetLocallySavedData();
    }
    /// <summary>
    /// Load Saved Data - local
    /// </summary>
    /// <returns></returns>
    private SaveData LoadSaveData() 
    {
        string fileString = null;

        string loaded = PlayerPrefs.GetString (SAVE_PREFS_KEY, string.Empty);
        // An empty string counts as no save at all.
        if (!string.IsNullOrEmpty(loaded))
        {
            fileString = loaded;
        }

		if (fileString == null)
		{
			//This is a first time deploy case. The player has no data.
			return new SaveData();
		}
        // Malformed JSON, like a literal "null" document, falls back to a fresh save.
        SaveData data = null;
        try
        {
            data = JsonConvert.DeserializeObject<SaveData>(fileString);
        }
        catch (JsonException e)
        {
            Debug.LogError("Unreadable save, starting a fresh one: " + e.Message);
        }

        return data ?? new SaveData();
    }

}
