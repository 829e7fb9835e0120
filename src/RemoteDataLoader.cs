/*
 * Picks the game configuration at start-up and signals when it is ready. Init matches the
 * last-used config name from save data to a bundled TextAsset and falls back to defaultConfig. In
 * debug with forceLocalConfig it deserializes the selected file directly. Otherwise it asks
 * TabTaleManager which config to use, and LoadGLD loads the named bundled file or else the saved
 * one. The callback passed to Init runs once a config has been deserialized.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteDataLoader : SingletonFromGameManager<RemoteDataLoader>
{
    [SerializeField]
    private OpsDebugOptions debugOptions;
    private TextAsset savedConfig;
    public List<TextAsset> configFiles;
    public float configDownloadTimeout = 10f;
    public string defaultConfig;
    public bool forceLocalConfig;
    public int selectedConfigIndex;
    [HideInInspector]
    public int selectedFileIndex;
    private System.Action onGldLoadedChain;

    public void Init(System.Action onGldLoaded)
    {
        // On first run save data holds no name, so the default is stored and saved.
        if(SaveManager.Data.lastLoadedGLD == null)
        {
            SaveManager.Data.lastLoadedGLD = defaultConfig;
            SaveManager.Instance.SaveLocally();
        }

        // Names must equal TextAsset.name exactly; the first match wins.
        foreach(TextAsset file in configFiles)
        {
            if(file.name == SaveManager.Data.lastLoadedGLD)
            {
                savedConfig = file;
                break;
            }
        }

        // If defaultConfig matches no file either, savedConfig stays null and the remote branch
        // below throws on savedConfig.name.
        if(savedConfig == null)
        {
            // A saved name that matches no bundled file is replaced by the default and saved.
            SaveManager.Data.lastLoadedGLD = defaultConfig;
            SaveManager.Instance.SaveLocally();

            foreach (TextAsset file in configFiles)
            {
                if(file.name == SaveManager.Data.lastLoadedGLD)
                {
                    savedConfig = file;
                    break;
                }
            }
        }

        if (OperationalManager.Instance.isDebug && forceLocalConfig)
        {
            // Keeps the index inside the list; for example, index 7 with three files becomes 2,
            // and a negative index becomes 0.
            selectedConfigIndex = Mathf.Clamp(selectedConfigIndex, 0, configFiles.Count - 1);
            OperationalManager.Log("Forced to get local config file: " + configFiles[selectedConfigIndex]);
            Constants.Instance.DeserializeConfig(configFiles[selectedConfigIndex].text, "ForceLocalConfig(==DEBUG MODE ONLY==)");

            if(onGldLoaded != null)
                onGldLoaded();
        }
        else
        {
            Anl.Log(Anl.Event.uiInteraction, 
                Anl.Params.UIAction, "initLoad",
                Anl.Params.UILocation, "abTestStart",
                Anl.Params.UIName, "N/A",
                Anl.Params.UIType, "N/A", 
                Anl.Params.missionID, "N/A",
                Anl.Params.missionType, "N/A"
            );

            // The callback is kept for LoadGLD, and the handler is subscribed before the request
            // is sent so the reply reaches it.
            onGldLoadedChain = onGldLoaded;
            OperationalManager.Log("Sending DDNA Enagage");
            TabTaleManager.Instance.OnRetrieveCalled += LoadGLD;
            TabTaleManager.Instance.SendDDNAEngageNeedGLD(savedConfig.name, configDownloadTimeout);
        }
    }

    private void LoadGLD(string gldName)
    {
        OperationalManager.Log("Retrieving file: " + gldName);
        bool isFileLoaded = false;
        foreach(var config in configFiles)
        {
            if(config.name == gldName)
            {
                Constants.Instance.DeserializeConfig(config.text, "Got Local Config after engagement");
                // Only a name that matches a bundled file is recorded as last loaded.
                SaveManager.Data.lastLoadedGLD = gldName;
                SaveManager.Instance.SaveLocally();
                isFileLoaded = true;
                break;
            }
        }

        if(!isFileLoaded)
        {
            OperationalManager.Log("Failed retrieving config file: " + gldName + ". Retrieving default config file: " + SaveManager.Data.lastLoadedGLD);
            // An unknown name leaves lastLoadedGLD unchanged and loads the config resolved in
            // Init.
            Constants.Instance.DeserializeConfig(savedConfig.text, "Got Local Config after engagement sent invalid config file");

        }

        SaveManager.Instance.SaveLocally();
        // Unsubscribing stops later retrieve events from reloading the config or running the
        // callback again.
        TabTaleManager.Instance.OnRetrieveCalled -= LoadGLD;

        if(onGldLoadedChain != null)
            onGldLoadedChain();
    }
}
