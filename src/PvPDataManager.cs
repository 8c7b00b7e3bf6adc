/// <summary>
/// Data holders for PVP: a ranked player's record and appearance with a nested job, the current
/// user's season results, a season's start, end and reward group, and a record of a claimed season
/// reward.
/// </summary>
public class PVPRankerInfo {

    public class Job {
        public int level;
        public int dtJobId;
        public int grad;
    }

    public long uidUser;
    public int rank;
    public int pvpPoint;
    public long lastAt;

    /// <summary>
    /// Results are counted separately for attacks made and for defences against others, each as
    /// wins, draws and losses.
    /// </summary>
    public int attackLose;
    public int attackDraw;
    public int defenceLose;

    public int attackWin;
    public int defenceDraw;
    public int defenceWin;

    public string        nickname;
    public string        uniqueName;
    public int           SkinId;
    public long          lastLogin;
    public int           CharacterId;
    public int           WeaponId;
    public Job           job;
    public int           ArmorId;
    public int           level;
    public int           UnitId;
}

public class PVPUserInfo {
    public int attackLose;
    public int season;
    public int attackDraw;
    public long uidUser;
    public int pvpPoint;
    public long lastAt;

    public int defenceLose;
    public int attackWin;
    public int defenceDraw;
    public int defenceWin;

    public int rank;
}

public class PVPSeasonInfo {

    public int seasonId;
    public long startDate;
    public long endDate;
    public int pvpRewardGroupId;
}

public class PvPPreviousRewardInfo {

    public long uidUser;
    public int seasonId;
    public long getRewardAt;
    public int pvpRewardId;
}
