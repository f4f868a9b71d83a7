namespace Acme.LocalNotification
{
    /// <summary>
    /// The reminder to come back and play, through the phone's notification service. Only Android
    /// builds (UNITY_ANDROID, which the game's build defines) have one; elsewhere both calls do
    /// nothing.
    /// </summary>
    public class LocalNotificationsManager
    {
        private const int LevelNotificationId = 1;

        /// <summary>
        /// Schedules the reminder, due after delay seconds.
        /// </summary>
        public void Level1_SendNotification(long delay)
        {
#if UNITY_ANDROID
            LocalNotificationAndroid.SendNotification(LevelNotificationId, delay, "A door is waiting", "Come back and open the next room!");
#endif
        }

        public static void CancelLevelNotif()
        {
#if UNITY_ANDROID
            LocalNotificationAndroid.CancelNotification(LevelNotificationId);
#endif
        }
    }
}
