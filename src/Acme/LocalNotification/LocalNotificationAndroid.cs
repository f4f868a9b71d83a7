using UnityEngine;

//Класс для работы с Local Notifications на платформе android
namespace Acme.LocalNotification
{
    internal class LocalNotificationAndroid
    {
        #if UNITY_ANDROID
        private static string fullClassName = "com.acme.sdk.push.PushManager";
		
        public static void SendNotification(int id, long delay, string title, string message)
        {
            using (AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName))
                if (notificationManager != null)
                    notificationManager.CallStatic("StartPush", id, delay, title, message);
        }

        public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message)
        {
            using (AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName))
                if (notificationManager != null)
                    notificationManager.CallStatic("StartRepeatPush", id, delay, timeout, title, message);
        }
		
        public static void SendPushInTime(int id, int hour, string title, string message)
        {
            using (AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName))
                if (notificationManager != null)
                    notificationManager.CallStatic("StartPushInTime", id, hour, title, message);
        }

        public static void CancelNotification(int id)
        {
            using (AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName))
                if (notificationManager != null)
                    notificationManager.CallStatic("StopPush", id);
        }
#endif
    }
}
