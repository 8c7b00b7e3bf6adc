// Stand-in for the Android Native plug-in's Google Play services part: GooglePlayConnection, GooglePlayManager,
// GooglePlusAPI and the results and templates they hand out. It answers as a device without Play services would:
// no device account, connecting fails with SERVICE_MISSING, so no player is ever signed in and nothing is loaded.
// GPConnectionState, GPAchievementState and GPAchievementType are the plug-in's own enums (files of src/).
using System;
using System.Collections.Generic;

public enum GP_ConnectionResultCode { SUCCESS = 0, SERVICE_MISSING = 1 }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
    public bool IsSuccess => code == GP_ConnectionResultCode.SUCCESS;
}

public class GooglePlayResult
{
    public bool IsSucceeded { get; }
    public GooglePlayResult(bool succeeded) { IsSucceeded = succeeded; }
}

public class GooglePlayerTemplate
{
    public string playerId;
}

public class GPAchievement
{
    public string Id, Name, Description;
    public GPAchievementType Type;
    public GPAchievementState State;
    public int CurrentSteps, TotalSteps;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static event Action<GPConnectionState> ActionConnectionStateChanged = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };

    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;
    public bool IsConnected => State == GPConnectionState.STATE_CONNECTED;

    public void Connect()
    {
        SetState(GPConnectionState.STATE_CONNECTING);
        SetState(GPConnectionState.STATE_DISCONNECTED);
        ActionPlayerDisconnected(); // as the plug-in does when a connection fails
        ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SERVICE_MISSING });
    }

    static void SetState(GPConnectionState s)
    {
        State = s;
        ActionConnectionStateChanged(s);
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };

    public List<GPAchievement> Achievements { get; } = new List<GPAchievement>();
    public List<string> deviceGoogleAccountList { get; } = new List<string>();
    public string loadedAuthToken { get; private set; }
    public string currentAccount { get; private set; }
    /// The signed-in player: none.
    public GooglePlayerTemplate player { get; private set; }

    public void RetrieveDeviceGoogleAccounts() => ActionAvailableDeviceAccountsLoaded(deviceGoogleAccountList);

    public void ShowAchievementsUI() { } // no Play Games screen on this machine
    public void LoadAchievements() => ActionAchievementsLoaded(new GooglePlayResult(GooglePlayConnection.Instance.IsConnected));

    public void UnlockAchievement(string achievementId)
    {
        var a = Achievements.Find(x => x.Id == achievementId);
        if (a != null) a.State = GPAchievementState.STATE_UNLOCKED;
    }
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount() { } // no account is ever signed in
}
