using UnityEngine;
using System;

namespace Assets.SimpleAndroidNotifications {
    /// <summary>
    /// Notification parameters model class.
    /// Can be used as single representation of notification, and queued with NotificationManager.
    /// </summary>
    public class NotificationParams {

        /// <summary>
        /// Notification id on schedule
        /// Needed for editing or cancelling
        /// </summary>
        public int Id;

        /// <summary>
        /// Must be set to show notification.
        /// </summary>
        public TimeSpan Delay;

        /// <summary>
        /// Title is displayed in pull-down area both on the lock screen and in the status bar.
        /// </summary>
        public string Title;

        /// <summary>
        /// Description of notification.
        /// Displayed in pulled-down status bar.
        /// </summary>
        public string Message;


        /// <summary>
        /// Text that scrolls across the screen on the status bar when the notification first arrives.
        /// </summary>
        public string Ticker;

        /// <summary>
        /// Small icon is shown on small screens (such as mobile phone) in status bar and at on any screen as small badge. Also it is shown near the times.
        /// </summary>
        public NotificationIcon SmallIcon;

        /// <summary>
        /// Color of the small icon.
        /// On Android 5 and above, small icon is shown on the lock screen.
        /// If not assigned, color value is random.
        /// </summary>
        public Color SmallIconColor;

        /// <summary>
        /// Larg icon is shown in pull-down area.
        /// Icon should be stored in Android/res/drawable folder.
        /// Set only icon name
        /// For example "main_icon_cookie".
        /// Only images allowed
        /// </summary>
        public string LargeIcon;

        /// <summary>
        /// Set true, if nofication should play default notification sound.
        /// True for default.
        /// </summary>
        public bool Sound = true;

        /// <summary>
        /// Set true, if device should Vibrate on notification.
        /// True for default.
        /// </summary>
        public bool Vibrate = true;

        /// <summary>
        /// Set true, if notification has to flash notification light.
        /// True for default.
        /// </summary>
        public bool Light = true;
    }
}
