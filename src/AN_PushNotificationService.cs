/// <summary>
/// Push notification backend choice; Google is zero, the enum's default value.
/// </summary>
public enum AN_PushNotificationService{
	Google,
	OneSignal,
	Parse
}
