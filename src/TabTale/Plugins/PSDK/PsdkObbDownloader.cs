/*
 * Fetches the Google Play main expansion (OBB) file at startup, driven by settings in the
 * psdk_google.json streaming asset. Download first checks that the config's remoteAssets mode is
 * obb, then asks the platform downloader for the expansion directory and the main OBB path. If the
 * OBB is missing, it sets the licence key, and on non-Play installs a test URL and remote file
 * size, then calls FetchOBB and blocks until the path appears. If the OBB already exists, it
 * checks that the file opens and, if it does not and permission is lacking, requests
 * READ_EXTERNAL_STORAGE through a separate activity and blocks until reading succeeds. The
 * downloader instance and parsed config values are cached in static fields that all methods share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkObbDownloader
    {
        /// <summary>
        /// Tri-state cache for ShouldSplitBinaries: -1 means not decided yet, 0 means no and 1
        /// means the mode is obb.
        /// </summary>
        private static short m_ShouldSplitBinaries = -1;
        private const string psdkConfigFile = "psdk_google.json";
        /// <summary>
        /// Shared downloader, set by Download or created lazily by GetMainOBBPath or
        /// GetMainObbFileName if one of them runs first.
        /// </summary>
        private static IGooglePlayObbDownloader m_obbDownloader;
        /// <summary>
        /// Cached remoteAssets.url; null means it has not been read yet or the last read failed, so
        /// a failed read is retried on the next call.
        /// </summary>
        private static string m_RemoteAssetsUrl;
        private static string m_GooglePlayLicenseKey;
        /// <summary>
        /// Runs synchronously on the caller's thread, so a caller such as Awake is held for the
        /// whole download. Returns true only after a fetch was started and the main OBB path showed
        /// up; it returns false when no fetch was needed or possible, including when the OBB is
        /// already present.
        /// </summary>
        public static bool Download()
        {
            if (!ShouldSplitBinaries())
            {
                Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader.Download no configuration to download OBB !");
                return false;
            }

            Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader.Download Start");
            // The downloader is stored before the availability check, so later GetMainOBBPath
            // calls reuse it even if this method returns early.
            m_obbDownloader = GooglePlayObbDownloadManager.GetGooglePlayObbDownloader();

            if (!GooglePlayObbDownloadManager.IsDownloaderAvailable())
            {
                Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: Use GooglePlayDownloader only on Android device!");
                return false;
            }

            string expPath = m_obbDownloader.GetExpansionFilePath();

            if (expPath == null)
            {
                Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: External storage is not available!");
                return false;
            }

            string mainPath = m_obbDownloader.GetMainOBBPath();
            // Logs only the part after the expansion directory, for example expPath '/a/obb' and
            // mainPath '/a/obb/x.obb' log 'Main = .../x.obb'.
            Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));

            if (mainPath == null)
            {
                // A licence key is required before fetching; if the config gives none, the method
                // returns false without downloading.
                m_obbDownloader.PublicKey = GooglePlayLicenseKeyFromPsdkConfig();
                if (m_obbDownloader.PublicKey == null)
                {
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: Didn't get Google Play License Key from psdk_google.json !");
                    return false;
                }

                // The URL and file name are only logged here and used to build the test URL below;
                // null values are tolerated.
                String url = RemoteAssetUrlFromPsdkConfig();
                String ObbFileName = GetMainObbFileName();
                if (url != null)
                {
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader:" + url);
                }
                else
                {
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: remoteUrl in null");
                }

                if (ObbFileName != null)
                {
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader:" + ObbFileName);
                }
                else
                {
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: ObbFileName in null");
                }

                #region ObbSizeExtraction

                string installer = null;
                List<string> allowedInstallers =
                new List<string>
                {
                "com.android.vending",
                "com.google.android.feedback"
                };
                //  installerName
                //  Retrieves name of the app that installed the current application.
                installer = Application.installerName;
                Debug.Log("IPIPIP unity android installer:" + Application.installerName);
                // we dont read OBB size if the app is installed from play store
                if (string.IsNullOrEmpty(installer) || !allowedInstallers.Contains(installer))
                {
                    if ((url != null) && (ObbFileName != null))
                    {
                        // Built as url/filename, for example 'base' and 'main.obb' give
                        // 'base/main.obb'; if either is null, the downloader's existing
                        // TestObbFullUrl is used unchanged.
                        m_obbDownloader.TestObbFullUrl = url + "/" + ObbFileName;
                    }

                    // we do this only if the apk was not downloaded from the play store
                    m_obbDownloader.TestObbFileSize = ReadRemoteTestObbFileSize(m_obbDownloader.TestObbFullUrl);
                    Debug.Log("TabTale.Plugins.PSDK.PsdkObbDownloader: OBB file size:" + m_obbDownloader.TestObbFileSize);
                }
                #endregion

                m_obbDownloader.FetchOBB();

                // Polls every 2 seconds with no timeout until the downloader reports a main OBB
                // path.
                while (m_obbDownloader.GetMainOBBPath() == null)
                {
                    Debug.Log("PsdkObbDownloader: Waiting for obb expansion file !");
                    Thread.Sleep(2000);

                }
                return true;
            }

            // The OBB already exists, so the method only makes sure it can be read, asking for
            // storage permission when opening fails and the permission is not granted.
            RequestReadExternalStorageIfNeeded();

            return false;
        }

        /// <summary>
        /// Returns true only if a main OBB path exists and the file opens for reading; any
        /// exception while opening is logged and counted as unreadable.
        /// </summary>
        private static bool CanReadOBBFile()
        {
            string obbFilePath = GetMainOBBPath();
            if (obbFilePath == null)
            {
                Debug.Log("PsdkObbDownloader: didn't find OBB file !");
                return false;
            }

            bool IsFileReadable = false;
            try
            {
                using (var obbStream = new FileStream(obbFilePath, FileMode.Open, FileAccess.Read))
                {
                    if (obbStream.CanRead)
                    {
                        IsFileReadable = true;
                    }
                    else
                    {
                        Debug.Log("PsdkObbDownloader: opened OBB as stream, but cannot read it !");
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("PsdkObbDownloader: failed to open OBB as stream, got exception !");
                Debug.LogException(ex);
            }
            Debug.Log("PsdkObbDownloader: Is OBB file can be read:" + IsFileReadable);
            return IsFileReadable;
        }

        private static void RequestReadExternalStorageIfNeeded()
        {
            // CanReadOBBFile is checked first, so no permission request is made when the file
            // already opens.
            if ((!CanReadOBBFile()) && (!AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.READ_EXTERNAL_STORAGE")))
            {

                Debug.Log("PsdkObbDownloader: Need READ_EXTERNAL_STORAGE persmission for reading OBB, requesting  !");
                RequestReadExternalStoragePermission();
            }
        }
        /// <summary>
        /// Launches the helper activity named below to ask for the permission, then blocks in
        /// 2-second polls, first until the permission is granted and then until the OBB file opens.
        /// Neither loop has a timeout.
        /// </summary>
        public static void RequestReadExternalStoragePermission()
        {
            string activityClassName = "com.unity3d.plugin.downloader.UnityUtilityActivity";
            RequestReadExternalStoragePermissionInNewActivity(activityClassName);
            while (!AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Debug.Log("PsdkObbDownloader: Waiting for android.permission.READ_EXTERNAL_STORAGE permission !");
                Thread.Sleep(2000);
            }
            if (CanReadOBBFile())
            {
                Debug.Log("PsdkObbDownloader: Obb File can be read !");
            }
            else
            {
                Debug.Log("PsdkObbDownloader: Obb File CANNOT be read !");
                while (!CanReadOBBFile())
                {
                    Debug.Log("PsdkObbDownloader: Waiting for permission to read OBB file !");
                    Thread.Sleep(2000);
                }
            }
        }

        /// <summary>
        /// Looks up the permission in the parallel permissions and isGranted arrays and returns the
        /// matching flag, for example permissions ['A','B'] with isGranted [true,false] gives false
        /// for 'B'. A permission that is not listed counts as not granted, and isGranted must be at
        /// least as long as permissions.
        /// </summary>
        private static bool WasPermissionGranted(string permission, string[] permissions,
                                                  bool[] isGranted)
        {
            for (int i = 0; i < permissions.Length; i++)
            {
                if (permissions[i] == permission)
                {
                    return isGranted[i];
                }
            }
            return false;
        }
        /// <summary>
        /// should not be called before Download() is called!
        /// </summary>
        /// <returns></returns>
        public static string GetMainOBBPath()
        {
            // Creates the downloader lazily if none exists yet; returns null when the manager
            // supplies none.
            if (m_obbDownloader == null) { m_obbDownloader = GooglePlayObbDownloadManager.GetGooglePlayObbDownloader(); }
            if (m_obbDownloader != null)
            {
                return m_obbDownloader.GetMainOBBPath();
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Reads psdk_google.json from streaming assets on every call; the parsed values are cached
        /// by the callers instead.
        /// </summary>
        private static string ReadPsdkGoogleconfig()
        {
            string psdkGoogleDotJsonString = null;

            if (psdkGoogleDotJsonString == null)
            {
                psdkGoogleDotJsonString = PsdkUtils.ReadStreamingAssetsFile(psdkConfigFile);
            }
            return psdkGoogleDotJsonString;
        }

        /// <summary>
        /// Checks if according to the psdk_google 'remoteAssets' , the binaries shoudl be downloaded via OBB or from http (workbench format)
        /// </summary>
        /// <returns>true if binaries should be downloaded via OBB</returns>
        public static bool ShouldSplitBinaries()
        {
            // A cached 0 or 1 answers at once without rereading the file.
            if (m_ShouldSplitBinaries >= 0)
            {
                return (m_ShouldSplitBinaries > 0);
            }

            string psdkGoogleDotJsonString = ReadPsdkGoogleconfig();
            if (psdkGoogleDotJsonString == null)
            {
                // An unreadable file or a failed parse returns false without caching, so the next
                // call tries again; a missing key caches 0.
                return false;
            }
            IDictionary<string, object> dic = Json.Deserialize(psdkGoogleDotJsonString) as IDictionary<string, object>;
            if (dic == null)
            {
                Debug.LogError("Didn't manage to read psdk_google.json !!");
                return false;
            }

            if (!dic.ContainsKey("remoteAssets"))
            {
                Debug.LogError("psdk_google.json does not contain remoteAssets key!!");
                m_ShouldSplitBinaries = 0;
                return false;
            }
            IDictionary<string, object> remoteSettingsDic = dic["remoteAssets"] as IDictionary<string, object>;
            if (!remoteSettingsDic.ContainsKey("mode"))
            {
                Debug.LogError("psdk_google.json does not contain remoteAssets:url key!!");
                m_ShouldSplitBinaries = 0;
                return false;
            }

            // The comparison ignores case, so 'OBB' and 'Obb' count as obb; any other mode caches
            // 0.
            string mode = remoteSettingsDic["mode"] as String;
            if (mode.ToLower().Equals("obb"))
            {
                m_ShouldSplitBinaries = 1;
            }
            else
            {
                m_ShouldSplitBinaries = 0;
            }
            return (m_ShouldSplitBinaries > 0);
        }

        /// <summary>
        /// Returns remoteAssets.url from the config and caches it; it returns null if any level is
        /// missing or the value is not a string, and a null result is not cached.
        /// </summary>
        public static string RemoteAssetUrlFromPsdkConfig()
        {
            if (m_RemoteAssetsUrl != null)
            {
                return m_RemoteAssetsUrl;
            }

            string psdkGoogleDotJsonString = ReadPsdkGoogleconfig();
            if (psdkGoogleDotJsonString == null)
            {
                Debug.LogError("Didn't manage to read psdk_google.json !!");
                return null;
            }
            IDictionary<string, object> dic = Json.Deserialize(psdkGoogleDotJsonString) as IDictionary<string, object>;
            if (dic == null)
            {
                Debug.LogError("Didn't manage to read psdk_google.json !!");
                return null;
            }

            if (!dic.ContainsKey("remoteAssets"))
            {
                Debug.LogError("psdk_google.json does not contain remoteAssets key!!");
                return null;
            }
            IDictionary<string, object> remoteSettingsDic = dic["remoteAssets"] as IDictionary<string, object>;
            if (!remoteSettingsDic.ContainsKey("url"))
            {
                Debug.LogError("psdk_google.json does not contain remoteAssets:url key!!");
                return null;
            }

            m_RemoteAssetsUrl = remoteSettingsDic["url"] as String;
            return m_RemoteAssetsUrl;
        }

        /// <summary>
        /// Returns the name of the OBB to be dowwnloded
        /// </summary>
        /// <returns></returns>
        public static string GetMainObbFileName()
        {
            // Creates the downloader lazily in the same way as GetMainOBBPath, returning null if
            // none is available.
            if (m_obbDownloader == null) { m_obbDownloader = GooglePlayObbDownloadManager.GetGooglePlayObbDownloader(); }
            if (m_obbDownloader != null)
            {
                return m_obbDownloader.GetMainOBBFileName();
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Reads global.googlePlayLicenceKey straight from the streaming asset and caches it; like
        /// the URL reader, it returns null on any missing level or a non-string value and caches
        /// nothing then.
        /// </summary>
        private static string GooglePlayLicenseKeyFromPsdkConfig()
        {
            if (m_GooglePlayLicenseKey != null)
            {
                return m_GooglePlayLicenseKey;
            }

            string psdkGoogleDotJsonString = PsdkUtils.ReadStreamingAssetsFile(psdkConfigFile);
            if (psdkGoogleDotJsonString == null)
            {
                Debug.LogError("Didn't manage to read psdk_google.json!!");
                return null;
            }
            IDictionary<string, object> dic = Json.Deserialize(psdkGoogleDotJsonString) as IDictionary<string, object>;
            if (dic == null)
            {
                Debug.LogError("Didn't manage to read psdk_google.json !!");
                return null;
            }

            if (!dic.ContainsKey("global"))
            {
                Debug.LogError("psdk_google.json does not contain global key!!");
                return null;
            }
            IDictionary<string, object> globalSettingsDic = dic["global"] as IDictionary<string, object>;
            if (!globalSettingsDic.ContainsKey("googlePlayLicenceKey"))
            {
                Debug.LogError("psdk_google.json does not contain remoteAccess:url key!!");
                return null;
            }

            m_GooglePlayLicenseKey = globalSettingsDic["googlePlayLicenceKey"] as String;
            return m_GooglePlayLicenseKey;
        }
        /// <summary>
        /// Fetches the given URL with '.size.txt' appended and parses its UTF-8 body as a 64-bit
        /// integer, for example 'base/main.obb' reads 'base/main.obb.size.txt', and a body of
        /// '12345' gives 12345. Returns -1 on timeout, request error or any exception.
        /// </summary>
        private static long ReadRemoteTestObbFileSize(string remoteTestObbFileUrl)
        {
            try
            {
                remoteTestObbFileUrl += ".size.txt";
                int guardTimeInSeconds = 5;
                var startGuardTime = DateTime.Now;
                var www = new WWW(remoteTestObbFileUrl);
                Debug.Log("trying to read url: " + remoteTestObbFileUrl);
                // Spins on the calling thread while the request runs, comparing elapsed time
                // against the 5-second guard on each pass.
                while (!www.isDone)
                {
                    if ((DateTime.Now - startGuardTime).Seconds > guardTimeInSeconds)
                    {
                        Debug.LogError("PsdkObbDownloader: tomeout, Didnt manage to read obb size :" + www.error);
                        return -1;
                    }
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("PsdkObbDownloader: Didnt manage to read obb size :" + www.error);
                    return -1;
                }
                // Non-numeric content throws and falls through to the catch, giving -1; leading or
                // trailing whitespace is accepted by the parse.
                return Convert.ToInt64(System.Text.Encoding.UTF8.GetString(www.bytes));

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return -1;
        }
        /// <summary>
        /// Starts the given activity class from the current Unity activity and passes the Unity
        /// activity's class name as the 'unityplayer.Activity' extra. Failures are logged, and the
        /// method returns without throwing.
        /// </summary>
        private static void RequestReadExternalStoragePermissionInNewActivity(string activityClassName)
        {
            try { 
                AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (unityPlayerClass == null)
                {
                    Debug.LogError("PsdkObbDownloader: activity class is null !");
               
                    return;
                }
                // The running activity comes from UnityPlayer's static currentActivity field.
                AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                if (currentActivity == null)
                {
                    Debug.LogError("PsdkObbDownloader: activity is null !");
           
                    return;
                }

                // Explicit intent for the activity class named by activityClassName, started from the
                // current Unity activity.
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", currentActivity,new AndroidJavaClass(activityClassName));
         
                intent.Call<AndroidJavaObject>("addFlags", 0x10000);  // 0x10000 is Intent.FLAG_ACTIVITY_NO_ANIMATION 
                intent.Call<AndroidJavaObject>("putExtra", "unityplayer.Activity", currentActivity.Call<AndroidJavaObject>("getClass").Call<String>("getName"));

                try
                {
                    // Failures to start the activity, such as a class not declared in the
                    // manifest, are caught separately so they get their own log message.
                    currentActivity.Call("startActivity", intent);
                }
                catch (Exception ex)
                {
                    Debug.LogError("PsdkObbDownloader: Exception occurred while attempting to start DownloaderActivity - is the AndroidManifest.xml incorrect?\n" + ex.Message);
                }
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
