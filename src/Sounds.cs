/*
 * Static wrappers that play or stop Master Audio sound groups. Play takes any group name, and the
 * other methods take theirs from Strings.Sound. Almost every play uses PlaySoundAndForget; click
 * and diceRoll first check MasterAudio.SoundsReady, and Play skips empty names. diceRoll uses
 * PlaySound, and two pairs end playback with StopAllOfSound on the same group.
 */
#pragma warning disable 1591

/// <summary>
/// Warning 1591, disabled above, is about missing XML comments, and none of these public members
/// has one.
/// </summary>
public static class Sounds
{

    /// <summary>
    /// Only this method takes the group name from the caller instead of from Strings.Sound.
    /// </summary>
    public static void Play(string groupName)
    {
        // Null or empty names return without any MasterAudio call.
        if (!string.IsNullOrEmpty(groupName))
        {
            // Volume 1 with default values for the remaining arguments, the pattern nearly every
            // method below repeats.
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(groupName, 1f, default(System.Nullable<float>), default(float), default(string));
        }
    }
    /// <summary>
    /// Unlike most methods here, click does nothing until MasterAudio reports SoundsReady.
    /// </summary>
    public static void click()
    {
        if (DarkTonic.MasterAudio.MasterAudio.SoundsReady)
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_clickBtn, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    /// <summary>
    /// Starts se_ui_diceRoll1 with PlaySound instead of PlaySoundAndForget, and diceRollStop ends
    /// it by group name.
    /// </summary>
    public static void diceRoll()
    {
        // Also gated on SoundsReady, so a roll before audio is ready makes no MasterAudio call and
        // diceRollStop has nothing of it to stop.
        if (DarkTonic.MasterAudio.MasterAudio.SoundsReady)
            DarkTonic.MasterAudio.MasterAudio.PlaySound(Strings.Sound.se_ui_diceRoll1, 1f, default(System.Nullable<float>), default(float), default(string), false, false);
    }

    /// <summary>
    /// Stops all instances of se_ui_diceRoll1, however many diceRoll calls started them, with no
    /// SoundsReady check.
    /// </summary>
    public static void diceRollStop()
    {
        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound(Strings.Sound.se_ui_diceRoll1);
    }

    /// <summary>
    /// Plays se_ui_diceRoll2, a separate group, so diceRollStop does not stop it.
    /// </summary>
    public static void diceShootAndDrop()
    {
        // This method and the play methods after it skip the SoundsReady check that click and
        // diceRoll make.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_diceRoll2, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    /// <summary>
    /// Each call starts a fresh instance, and no method here stops this group.
    /// </summary>
    public static void Walking()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_char_walk, 1f, default(System.Nullable<float>), default(float), default(string));
    }


    /// <summary>
    /// se_ui_HUDUp1, 2 and 3 differ only in which Strings.Sound entry they play.
    /// </summary>
    public static void se_ui_HUDUp1()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_HUDUp1, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    /// <summary>
    /// Plays se_ui_HUDUp2 alone, and no method here stops it.
    /// </summary>
    public static void se_ui_HUDUp2()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_HUDUp2, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_HUDUp3()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_HUDUp3, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_fanfare1()
    {
        // Plays se_ui_fanfare1 once per call, and there is no stop method for it.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_fanfare1, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_stamp()
    {
        // Nothing is returned, so callers cannot tell whether the group actually played.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_stamp, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_charSelect()
    {
        // Same call shape as every other fire-and-forget wrapper; only the group differs.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_charSelect, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_craft()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_craft, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    /// <summary>
    /// se_ui_setJewel plays its own group, and only the name tells it apart from the equip sounds.
    /// </summary>
    public static void se_ui_setJewel()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_setJewel, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_setEquip1()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_setEquip1, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    /// <summary>
    /// se_ui_setEquip1 and se_ui_setEquip2 are separate groups, so callers pick one explicitly.
    /// </summary>
    public static void se_ui_setEquip2()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_setEquip2, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_skillBtn()
    {
        // The three skill wrappers each play their own Strings.Sound entry and stop nothing.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_skillBtn, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_skillBuildup()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_skillBuildup, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_skillEquip()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_skillEquip, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_charPartySet()
    {
        // Plays se_ui_charPartySet with volume 1 and default trailing arguments.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_charPartySet, 1f, default(System.Nullable<float>), default(float), default(string));
    }
    public static void se_ui_mailGet()
    {
        // Plays se_ui_mailGet, and like the rest it calls MasterAudio even before SoundsReady.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_mailGet, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    //Dungeon

    public static void se_dungeon_battleEnter()
    {
        // Plays se_dungeon_battleEnter fire-and-forget with no readiness guard.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_battleEnter, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_clearMission()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_clearMission, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_trapFire()
    {
        // Each dungeon wrapper maps one method to one Strings.Sound group and has no stop
        // counterpart.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_trapFire, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_charHeal()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_charHeal, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_dkAppear()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_dkAppear, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_cardSpin()
    {
        // Plays se_dungeon_cardSpin; unlike diceRoll, no dedicated method stops it.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_cardSpin, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_cardBad()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_cardBad, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    //Dungeon Summary

    public static void se_ui_firework()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_firework, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_gaugeUp()
    {
        // Pairs with se_ui_gaugeUp_stop, which stops every instance this method has started.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_gaugeUp, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_gaugeUp_stop()
    {
        // StopAllOfSound on se_ui_gaugeUp ends all its instances at once, whichever call began
        // them.
        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound(Strings.Sound.se_ui_gaugeUp);
    }
    
    public static void se_ui_gradeStar()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_gradeStar, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_LVUp()
    {
        // Plays se_ui_LVUp once per call at volume 1.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_LVUp, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_resultClear()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_resultClear, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_resultFail()
    {
        // se_ui_resultClear and se_ui_resultFail are independent groups, and the caller chooses
        // which one to play.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_resultFail, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_useGoldkey()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_useGoldkey, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    //Job Promotion
        
    public static void se_ui_promotion_start()
    {
        // Promotion start and complete are separate groups, and this class never stops start
        // before complete plays.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_promotion_start, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_promotion_complete()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_promotion_complete, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_battleWin()
    {
        // se_dungeon_battleWin follows the promotion wrappers but plays a dungeon group.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_battleWin, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_canon()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_canon, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_dungeon_dkAlarm()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_dungeon_dkAlarm, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_pvp_enter_effect()
    {
        // PvP wrappers use the same volume-1, default-argument call as the rest.
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_pvp_enter_effect, 1f, default(System.Nullable<float>), default(float), default(string));
    }

    public static void se_ui_pvp_burstmode()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(Strings.Sound.se_ui_pvp_burstmode, 1f, default(System.Nullable<float>), default(float), default(string));
    }
}
