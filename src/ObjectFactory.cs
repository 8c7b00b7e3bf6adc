using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the game's objects from the prefabs under Resources (the paths of Strings.Path): UI,
/// effects, projectiles and the Spine characters, each put on its own actor object.
/// </summary>
public class ObjectFactory : Singleton<ObjectFactory>
{
    Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();

    /// <summary>
    /// True once Init has made the resources ready.
    /// </summary>
    public bool IsOK { get; private set; }

    public Coroutine Init(DownLoadSlider slider)
    {
        return StartCoroutine(InitRoutine(slider));
    }

    IEnumerator InitRoutine(DownLoadSlider slider)
    {
        // Bundles are fetched only when the resource list names some; else Resources serves all.
        if (PublishOption.IsOption(PublishOption.OptionType.UseBundle) && GameResourceManager.Inst.resfiles.Count > 0)
            yield return StartCoroutine(Singleton<AssetBundleManager>.Instance.InitRoutine(slider));
        IsOK = true;
    }

    public T LoadObject<T>(string path, bool cash = true) where T : Object
    {
        Object obj;
        if (m_Cache.TryGetValue(path, out obj) && obj is T)
            return (T)obj;
        T loaded = Resources.Load<T>(path);
        if (loaded == null)
            Debug.LogError("ObjectFactory: no resource at " + path);
        else if (cash)
            m_Cache[path] = loaded;
        return loaded;
    }

    public GameObject CreateGameObject(string path)
    {
        GameObject prefab = LoadObject<GameObject>(path);
        return prefab == null ? null : Instantiate(prefab);
    }

    public GameObject CreateUI(string name)
    {
        return CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPrefab, name));
    }

    public Sprite[] LoadAtlas(string path)
    {
        return Resources.LoadAll<Sprite>(path);
    }

    public void UnloadUnusedAssets()
    {
        m_Cache.Clear();
        Resources.UnloadUnusedAssets();
    }

    public static void SafeDestroy(GameObject go)
    {
        if (go != null)
            Destroy(go);
    }

    #region characters
    /// <summary>
    /// A character of the tables that nobody owns (enemies, bosses, previews) at a level.
    /// </summary>
    public LDHandler.CharacterInfo CreateDefaultCharacterInfo(int dtCharacterId, int level)
    {
        LDHandler.CharacterInfo info = new LDHandler.CharacterInfo();
        info.dtCharacterId = dtCharacterId;
        info.unitId = info.dtCharacter.unitId;
        info.skinId = info.dtCharacter.defaultSkinId;
        info.level = level;
        return info;
    }

    /// <summary>
    /// The actor is its own object; the Spine character (SpineData) hangs under it, so a cached
    /// character can be taken back and handed to another actor.
    /// </summary>
    public T CreateSpineActor<T>(SpineData spData) where T : SpineActor
    {
        T actor = new GameObject(spData.name).AddComponent<T>();
        actor.SetSnapShot(spData);
        return actor;
    }

    public T CreateSpineActor<T>(LDHandler.CharacterInfo info) where T : SpineActor
    {
        return CreateSpineActor<T>(info.FindSkinData().prefab);
    }

    public T CreateSpineActor<T>(string prefab) where T : SpineActor
    {
        GameObject go = CreateGameObject(Strings.GetResourcePath(Strings.Path.Character, prefab));
        return CreateSpineActor<T>(go.GetOrAddComponent<SpineData>());
    }

    public CombatActor CreateCombatActor(LDMember member)
    {
        CombatActor actor = CreateSpineActor<CombatActor>(member.CharacterInformation);
        actor.m_MemberData = member;
        member.m_MemberActor = actor;
        foreach (SimulationActiveSkill skill in CombatSkills(member.CharacterInformation))
        {
            GameSkill gameSkill = new GameObject("GameSkill").AddComponent<GameSkill>();
            gameSkill.SimulationSkill = skill;
            actor.AddSkill(gameSkill);
        }
        return actor;
    }

    /// <summary>
    /// A player's character fights with its job's set skills; a monster (no user) with the active
    /// skills of its job row's defaultSkillSetIds, at their default level.
    /// </summary>
    static List<SimulationActiveSkill> CombatSkills(LDHandler.CharacterInfo info)
    {
        if (info.User != null)
            return info.MyJob.GetEquipSkills();
        List<SimulationActiveSkill> skills = new List<SimulationActiveSkill>();
        foreach (int setId in info.MyJob.dtJob.defaultSkillSetIds.GetInts())
        {
            _Datatable.JobSkillSet set;
            if (!Datatable.Inst.dtJobSkillSet.TryGetValue(setId, out set) || (SkillType)set.skillType == SkillType.passive)
                continue;
            SimulationActiveSkill skill = new SimulationActiveSkill();
            skill.skillId = set.skillId;
            skill.level = set.defaultLevel;
            skill.skillSetId = setId;
            skill.OnUpdated();
            skills.Add(skill);
        }
        return skills;
    }
    #endregion

    #region effects
    public VFX CreateVFX(_Datatable.SkillVFX data)
    {
        return new GameObject("VFX").AddComponent<VFX>().SetVFXData(data);
    }

    public GameEffect CreateEffect(string name)
    {
        return CreateGameObject(Strings.GetResourcePath(Strings.Path.Effect, name)).GetOrAddComponent<GameEffect>();
    }

    public Projectile CreateProjectile(string name)
    {
        return CreateGameObject(Strings.GetResourcePath(Strings.Path.Projectile, name)).GetOrAddComponent<Projectile>();
    }
    #endregion
}
