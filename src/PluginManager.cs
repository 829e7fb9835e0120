/*
 * Static facade for banner ads and local notifications. Every call goes through one
 * IPluginServices object, a RealServices created on first use. RealServices talks to the TabTale
 * PSDK banner service and the Android notification helper. Its banner methods log instead of
 * throwing when the SDK manager or banner service is missing.
 */
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;
using Assets.SimpleAndroidNotifications;

public static class PluginManager
{
    private static IPluginServices services;

    private static IPluginServices Services
    {
        get
        {
            // Built on first access and reused for every later call.
            if (services == null)
            {
                services = new RealServices();
            }

            return services;
        }
    }

    public static bool AreBannersActivatedFromDashboard { get { return Services.AreBannersActivatedFromDashboard; } }

    public static void ShowBanners()
    {
        Services.ShowBanners();
    }

    public static void HideBanners()
    {
        Services.HideBanners();
    }

    public static void SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights,
                                       string bigIcon, string soundName, MonoBehaviour handler, params string[] messageCallbacks)
    {
        Services.SendNotification(delay, title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, handler, messageCallbacks);
    }

    public static void CancelAllNotifications()
    {
        Services.CancelAllNotifications();
    }
}

public class RealServices : IPluginServices
{
    /// <summary>
    /// Fetched again from PSDKMgr on every read rather than stored, so it always reflects the SDK's
    /// current service.
    /// </summary>
    private IPsdkBanners bannerServices { get { return PSDKMgr.Instance != null ? PSDKMgr.Instance.GetBannersService() : null; } }
    /// <summary>
    /// Reports false while the SDK manager or its banner service is unavailable rather than
    /// throwing.
    /// </summary>
    public bool AreBannersActivatedFromDashboard { get { return bannerServices != null ? bannerServices.IsActive() : false; } }

    public void HideBanners()
    {
        // A missing manager and a missing banner service log different messages, so the two cases
        // can be told apart in the console.
        if(PSDKMgr.Instance == null)
        { 
            GameConsole.Log("No PSDKMgr !");
            return;
        }

        if(PSDKMgr.Instance.GetBannersService() != null)
        {
            PSDKMgr.Instance.GetBannersService().Hide();
        }
        else
        {
            GameConsole.Log("Banners - HideBanners - banner service null");
        }
    }

    public void ShowBanners()
    {
        if(PSDKMgr.Instance == null)
        { 
            GameConsole.Log("No PSDKMgr !");
            return;
        }

        // Uses the same checks as HideBanners before showing.
        if(PSDKMgr.Instance.GetBannersService() != null)
        { 
            PSDKMgr.Instance.GetBannersService().Show();
        }
        else
        {
            GameConsole.Log("Banners - ShowBanners - banner service null");
        }
    }

    public void SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights,
                                       string bigIcon, string soundName, MonoBehaviour handler, params string[] messageCallbacks)
    {
        // Scheduled to appear after delay, using the app icon and the Message notification icon.
        NotificationManager.SendWithAppIcon(delay, title, message, bgColor, NotificationIcon.Message);
    }

    public void CancelAllNotifications()
    {
        NotificationManager.CancelAll();
    }

}
