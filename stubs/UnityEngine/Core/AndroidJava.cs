// Stand-in for the Unity engine (AndroidJavaObject, AndroidJavaClass): off Android the Java bridge is absent, so making one throws,
// as in the engine's editor. On Android (GAME_PLATFORM=Android) the bridge answers what GameManager.CountryCode asks of the phone
// (UnityPlayer's activity, its telephony service, that service's country) from this machine's culture.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected string javaClass;

        public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: the Java bridge exists only on Android (" + className + ")"); }
        protected AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName, args);
        public void CallStatic(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T CallStatic<T>(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T Get<T>(string fieldName) => throw new InvalidOperationException("no Java bridge");
        public void Set<T>(string fieldName, T val) => throw new InvalidOperationException("no Java bridge");
        public T GetStatic<T>(string fieldName) => (T)Answer(fieldName);
        public void SetStatic<T>(string fieldName, T val) => throw new InvalidOperationException("no Java bridge");
        public void Dispose() { }

        static AndroidJavaObject Of(string className) => new AndroidJavaObject { javaClass = className };

        // The phone's members that the program reads; any other is missing, as Java would say.
        object Answer(string member, params object[] args)
        {
            switch (javaClass + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return Of("android.app.Activity");
                case "android.app.Activity.TELEPHONY_SERVICE": return "phone";
                case "android.app.Activity.getSystemService" when "phone".Equals(args[0]): return Of("android.telephony.TelephonyManager");
                // The country of the machine's culture, in lower case as Android gives it; the invariant culture (a
                // container's C locale) has the region "IV", no country, so the phone gives none, as with no network.
                case "android.telephony.TelephonyManager.getNetworkCountryIso":
                    return CultureInfo.CurrentCulture.Equals(CultureInfo.InvariantCulture) ? "" : RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant();
            }
            throw new Exception("AndroidJavaObject: " + javaClass + " has no member " + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new Exception("AndroidJavaClass: the Java bridge exists only on Android (" + className + ")");
            javaClass = className;
        }
    }
}
