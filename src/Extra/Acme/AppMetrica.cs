/*
 * Sends analytics events through a Java class on Android. Callers pass an event name constant and
 * a JSON string as the parameter.
 */
using Extra.Acme.Utils;
using UnityEngine;

namespace Extra.Acme
{
    public class AppMetrica : MonoBehaviour
    {
        public class AppMetricaEvents
        {
            public static string StartLevel = "GAME.level.start";
            public static string CompleteLevel = "GAME.level.complete";
            public static string Action = "GAME.level.action";
            public static string ErrorAction = "GAME.level.error.action";

            public static string Menu = "MENU.click.first";
            public static string Tips = "GAME.level.hint";
        }

       

        const string JavaClassPath = "com.acme.sdk.Analytics";
        
        /// <summary>
        /// Creates the Java class for each call and disposes of it through the using block right
        /// after the static Send call.
        /// </summary>
        public static void SendEventJson(string eventName, string param)
        {
            D.Log("Send AppMetric:", eventName, param);
            using (AndroidJavaClass java = new AndroidJavaClass(JavaClassPath))
                java.CallStatic("Send", eventName, param);
        }

    }
}
