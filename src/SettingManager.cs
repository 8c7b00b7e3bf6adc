/*
 * Process-wide player preferences kept in one SettingData object and persisted as encoded JSON in
 * local storage. The static instance is built when the class is first used, and its constructor
 * loads the file. Properties read and write the in-memory object, and only SaveSettingData writes
 * back to disk. The volume setters also push the new value to live audio straight away.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class SettingManager
{
    public SettingManager(){
        settingDataPath = "SettingData.json";
        // If the file is missing or empty, the initializer defaults in SettingData stay in effect.
        LoadSettingData();
    }

    static SettingManager _inst = new SettingManager();

    public static SettingManager Inst
    {
        get { return _inst; }
    }



    public float bgmVolume
    {
        get { 
            return settingData.bgmVolume; 
        }
        set {

            foreach (MusicController controller in MusicController.m_List)
            {
                // Each controller keeps its own base volume scaled by the setting. For example, a
                // base of 0.5 with a setting of 0.8 plays at 0.4.
                controller.m_Audio.volume = controller.m_Volume * value;
            }

            foreach (MusicController_Ambience controller in MusicController_Ambience.m_List)
            {
                controller.m_Audio.volume = controller.m_Volume * value;
            }

            settingData.bgmVolume = value;
        }

    }

    public float seVolume
    {
        get
        {
            return settingData.seVolume;
        }
        set
        {
            // Sound effects take the raw value as the MasterAudio master volume.
            MasterAudio.Instance._masterAudioVolume = value;
            settingData.seVolume = value;
        }
    }

    /// <summary>
    /// The collection properties return the live objects, so callers change settings in place; the
    /// changes persist only after SaveSettingData.
    /// </summary>
    public Dictionary<int, long> popupDisableDic{
        get { 
            return settingData.popupDisableDic;
        }
    }

    public List<int> noticeReadIds
    {
        get { 
            return settingData.noticeReadIds;
               }
    }
    public Dictionary<int, int> helpReadDic
    {
        get { 
            return settingData.helpReadIdDic;
              }
    }

    public bool isUsePush
    {
        get
        {
            return settingData.isUsePush;
        }
        set
        {
            settingData.isUsePush = value;
        }
    }


    // Which pushes the player takes, under the isUsePush master switch.
    public bool isEnableEnergyPush { get { return settingData.isEnableEnergyPush; } set { settingData.isEnableEnergyPush = value; } }
    public bool isEnableBattleEnergyPush { get { return settingData.isEnableBattleEnergyPush; } set { settingData.isEnableBattleEnergyPush = value; } }
    public bool isEnableEventPush { get { return settingData.isEnableEventPush; } set { settingData.isEnableEventPush = value; } }
    public bool isEnableRareBoxPush { get { return settingData.isEnableRareBoxPush; } set { settingData.isEnableRareBoxPush = value; } }

    public bool isWorldMapDungeonFlag
    {
        get
        {
            return settingData.isWorldMapDungeonFlag;
        }
        set
        {
            settingData.isWorldMapDungeonFlag = value;
        }
    }

    public bool isBattleAutoSkill
    {
        get
        {
            return settingData.isBattleAutoSkill;
        }
        set
        {
            settingData.isBattleAutoSkill = value;
        }
    }

    public bool isBattleSpeed
    {
        get
        {
            return settingData.isBattleSpeed;
        }
        set
        {
            settingData.isBattleSpeed = value;
        }
    }



    string settingDataPath;

    SettingData settingData = new SettingData();
    /// <summary>
    /// The field initializers are the defaults when no file has been loaded; for example, both
    /// volumes start at 1 and push is on.
    /// </summary>
    public class SettingData {
        public bool isWorldMapDungeonFlag;
        public bool isBattleAutoSkill;
        public bool isBattleSpeed;
        public float bgmVolume = 1f;
        public float seVolume = 1f;
        public bool isUsePush = true;
        public bool isEnableEnergyPush = true;
        public bool isEnableBattleEnergyPush;
        public bool isEnableEventPush;
        public bool isEnableRareBoxPush = true;
        public Dictionary<int, long> popupDisableDic = new Dictionary<int, long>();
        public List<int> noticeReadIds = new List<int>();
        public Dictionary<int, int> helpReadIdDic = new Dictionary<int, int>();

    }

    public bool IsExitSettingDataFile()
    {
        return System.IO.File.Exists(AL.PersistentStore.GetPath(settingDataPath));
    }

    /// <summary>
    /// Returns false for a missing or empty file. Otherwise it undoes the save format (ALEDecode,
    /// then UTF-8, then JSON) and copies the fields into the existing settingData.
    /// </summary>
    public bool LoadSettingData()
    {
        if (IsExitSettingDataFile())
        {
            byte[] enData = AL.Util.ReadFile(AL.PersistentStore.GetPath(settingDataPath));
            if(enData == null || enData.Length == 0)
            {
                return false;
            }
            enData = AL.Util.ALEDecode(enData);
            string contents = AL.Util.Utf8Decode(enData);
            AL.Util.GetFields(settingData, AL.Util.JsonDecode(contents));
            return true;
        }
        return false;
    }

    public void SaveSettingData()
    {
        // Applies the reverse of LoadSettingData's steps (JSON, UTF-8, ALEEncode) and writes to
        // the same path.
        string json = AL.Util.JsonEncode2(settingData);
        byte[] originData = AL.Util.Utf8Encode(json);
        originData = AL.Util.ALEEncode(originData);

        AL.Util.WriteFile(AL.PersistentStore.GetPath(settingDataPath), originData, true);
    }

}
