/*
 * Callers read whether banners are switched on from the dashboard, show or hide them, schedule a
 * notification after a delay, or cancel all notifications.
 */
using System;
using UnityEngine;

/// <summary>
/// Banner and notification services behind PluginManager.
/// </summary>
public interface IPluginServices
{
    bool AreBannersActivatedFromDashboard { get; }
    void ShowBanners();
    void HideBanners();
    void SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights,
                                       string bigIcon, string soundName, MonoBehaviour handler, params string[] messageCallbacks);
    void CancelAllNotifications();
}
