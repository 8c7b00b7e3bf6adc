using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers of the game's own data: image names, reward items, skills, lists. An image name joins
/// the atlas and the sprite with a slash ("common/icon_gold"); the last slash divides them.
/// </summary>
public static partial class GameExtendsMethod
{
    #region sprites
    public static string GetAtlasName(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;
        int slash = str.LastIndexOf('/');
        return slash < 0 ? string.Empty : str.Substring(0, slash);
    }

    public static string GetSpriteName(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;
        return str.Substring(str.LastIndexOf('/') + 1);
    }

    public static Sprite FindSprite(this Sprite[] sprites, string name)
    {
        return Array.Find(sprites, sprite => sprite.name == name);
    }

    /// <summary>
    /// The sprite of the atlas's sprites with that name; when it has none (the stand-in's atlases hold
    /// no sprites), a warning and a blank sprite of that name, as the atlas would have given.
    /// </summary>
    public static Sprite GetSprite(Sprite[] sprites, string atlas, string sprite)
    {
        Sprite ret = sprites.FindSprite(sprite);
        if (ret == null)
        {
            Debug.LogWarning("No sprite " + sprite + " in atlas " + atlas);
            ret = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            ret.name = sprite;
        }
        return ret;
    }

    public static void SetButtonColor(this Button button, Color color)
    {
        button.image.color = color;
    }

    /// <summary>
    /// A button that can't be used now shows gray.
    /// </summary>
    public static void SetButtonEnableColor(this Button button, bool isEnable)
    {
        button.SetButtonColor(isEnable ? Color.white : Color.gray);
    }

    public static Canvas FindParentCanvas(Transform trans)
    {
        return trans.GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// Where a world position seen by the camera falls on the canvas, from the canvas's centre.
    /// </summary>
    public static Vector2 WorldToCanvasPosition(this RectTransform canvas, Camera camera, Vector2 worldPos)
    {
        Vector3 viewport = camera.WorldToViewportPoint(worldPos);
        Vector2 size = canvas.sizeDelta;
        return new Vector2(viewport.x * size.x - size.x * 0.5f, viewport.y * size.y - size.y * 0.5f);
    }

    public static void SetDirectionLayerInfo(this List<GameEffect> effects)
    {
        foreach (GameEffect effect in effects)
            effect.SetDirectionLayerInfo();
    }

    public static void RestoreDirectionLayerInfo(this List<GameEffect> effects)
    {
        foreach (GameEffect effect in effects)
            effect.RestoreDirectionLayerInfo();
    }
    #endregion

    #region text values
    /// <summary>
    /// "3,5,8" gives [3, 5, 8]; an empty text gives an empty list.
    /// </summary>
    public static List<int> GetInts(this string str, char separator = ',')
    {
        List<int> ret = new List<int>();
        if (string.IsNullOrEmpty(str))
            return ret;
        foreach (string part in str.Split(separator))
        {
            if (part.Trim().Length > 0)
                ret.Add(int.Parse(part.Trim()));
        }
        return ret;
    }

    /// <summary>
    /// "1,2.5,0" gives (1, 2.5, 0); missing parts are 0.
    /// </summary>
    public static Vector3 GetVector(this string str)
    {
        float[] xyz = new float[3];
        string[] parts = string.IsNullOrEmpty(str) ? new string[0] : str.Split(',');
        for (int i = 0; i < parts.Length && i < 3; ++i)
            xyz[i] = float.Parse(parts[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    /// <summary>
    /// "1,0.5,0" gives the colour (1, 0.5, 0); a missing alpha is 1.
    /// </summary>
    public static Color GetColor(this string str)
    {
        Vector3 rgb = str.GetVector();
        string[] parts = (str ?? string.Empty).Split(',');
        float alpha = parts.Length > 3 ? float.Parse(parts[3].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 1f;
        return new Color(rgb.x, rgb.y, rgb.z, alpha);
    }

    public static int ParseToInt(this object value)
    {
        return Convert.ToInt32(value);
    }

    /// <summary>
    /// The grade the server gives ("S", "A"...) as a rank; NONE for anything else.
    /// </summary>
    public static SimulationDungeon.RANK_TYPE ToDungeonRank(this string grade)
    {
        SimulationDungeon.RANK_TYPE rank;
        return Enum.TryParse(grade, out rank) ? rank : SimulationDungeon.RANK_TYPE.NONE;
    }

    public static string[] LocalizingStrings()
    {
        return Enum.GetNames(typeof(GameLanguages));
    }
    #endregion

    #region lists
    public static T GetAtSafe<T>(this List<T> list, int index)
    {
        return index >= 0 && index < list.Count ? list[index] : default(T);
    }

    public static bool IsExist(this List<Point> points, Point point)
    {
        return points.Exists(p => p.x == point.x && p.y == point.y);
    }

    public static int SellPrice(this List<EquipmentItemCell> cells)
    {
        int price = 0;
        foreach (EquipmentItemCell cell in cells)
            price += Datatable.Inst.dtItemEquip[cell.Itemdata.dtItemEquipId].sellPrice;
        return price;
    }
    #endregion

    #region rewards
    /// <summary>
    /// Adds a reward ({"gold": 100, "material": {"id": count}...}) to the player.
    /// </summary>
    public static void ApplyRewardItems(this IDictionary items)
    {
        AchievementObjects.CheckRewardDic(items);
    }

    public static bool IsExistFellowInRewardItems(this IDictionary items)
    {
        return items.Contains("fellow");
    }

    public static int GetRewardGoldCount(IDictionary items)
    {
        return items["gold"] != null ? Convert.ToInt32(items["gold"]) : 0;
    }

    /// <summary>
    /// The rare boxes won go to the player's boxes, by their id.
    /// </summary>
    public static void ApplyRewardRareBoxes(this IList boxes)
    {
        foreach (object box in boxes)
            LDHandler.Inst.m_PlayUser.Boxes.UpdateValue(((IDictionary)box)["id"], box);
    }

    static string RewardTextKey(RewardType type)
    {
        return "ENUM_REWARDTYPE_" + (type == RewardType.rarebox ? "RARE_BOX" : type.ToString().ToUpper());
    }

    /// <summary>
    /// Item rewards use their own row's image; the others the shared image of the reward type.
    /// </summary>
    static string RewardThumbnail(RewardType type, int id)
    {
        switch (type)
        {
            case RewardType.material: return Datatable.Inst.dtItemMaterial[id].thumbnail;
            case RewardType.recipe: return Datatable.Inst.dtItemRecipe[id].thumbnail;
            case RewardType.equip: return Datatable.Inst.dtItemEquip[id].thumbnail;
            case RewardType.fellow: return Datatable.Inst.dtCharacter[id].FindDefaultSkinData().thumbnail;
            case RewardType.enchant:
            case RewardType.book:
            case RewardType.key:
            case RewardType.ticket:
            case RewardType.chronoglass: return Datatable.Inst.dtItemUse[id].thumbnail;
            default: return Datatable.Inst.dtUIImage.GetML(RewardTextKey(type));
        }
    }

    public static Sprite GetThumbnailSprite(this RewardType type, int id, ISceneLogic scene)
    {
        return scene.GetSprite(RewardThumbnail(type, id));
    }

    public static string GetRewardName(this RewardType type, int id)
    {
        switch (type)
        {
            case RewardType.material: return Datatable.Inst.dtItemMaterial[id].itemName;
            case RewardType.recipe: return Datatable.Inst.dtItemRecipe[id].itemName;
            case RewardType.equip: return Datatable.Inst.dtItemEquip[id].itemName;
            case RewardType.fellow: return Datatable.Inst.dtCharacter[id].FindUnitData().unitName;
            case RewardType.enchant:
            case RewardType.book:
            case RewardType.key:
            case RewardType.ticket:
            case RewardType.chronoglass: return Datatable.Inst.dtItemUse[id].itemName;
            default: return Datatable.Inst.dtUIText.GetML(RewardTextKey(type));
        }
    }
    #endregion

    #region characters, skills, dungeons
    public static string FindAniClipName(LDMember member, string aniType)
    {
        return member.CharacterInformation.FindAniClipName(aniType);
    }

    public static string FindAniClipName(LDHandler.CharacterInfo info, string aniType)
    {
        return info.FindAniClipName(aniType);
    }

    public static _Datatable.ItemEquip FindWeaponEquipData(LDMember member)
    {
        return member.CharacterInformation.FindWeaponEquipData();
    }

    public static _Datatable.ItemEquip FindWeaponEquipData(LDHandler.CharacterInfo info)
    {
        return info.FindWeaponEquipData();
    }

    /// <summary>
    /// The player's own character: the one of the unit of the leader type.
    /// </summary>
    public static LDHandler.CharacterInfo FindLeaderCharacter(this AL.NetDictionary<int, LDHandler.Unit> units)
    {
        foreach (LDHandler.Unit unit in units.Values)
        {
            if (unit.dtUnitData.unitType == (int)UnitType.LEADER)
                return unit.CharacterInformation;
        }
        return null;
    }

    /// <summary>
    /// A skill's row is keyed "&lt;skillId&gt;LV&lt;level&gt;"; null when the table has none.
    /// </summary>
    public static _Datatable.Skill FindSkillData(Dictionary<string, _Datatable.Skill> skills, int skillId, int level)
    {
        _Datatable.Skill skill;
        skills.TryGetValue(skillId + "LV" + level, out skill);
        return skill;
    }

    public static _Datatable.Skill FindSkillData(Dictionary<string, _Datatable.Skill> skills, SimulationSkill skill)
    {
        return FindSkillData(skills, skill.skillId, skill.level);
    }

    public static List<GameSkill> FindEffectTypeSkill(List<GameSkill> skills, SkillEffectType effectType)
    {
        return skills.FindAll(skill => skill.SimulationSkill.SkillData.IsExistEffectType(effectType));
    }

    public static GameSkill FindFirstCanUseSkill(this List<GameSkill> skills, LDHandler.CharacterInfo info)
    {
        return skills.Find(skill => skill.CanUseSkill(info));
    }

    /// <summary>
    /// The furthest dungeon reached: the highest id; null when there is none.
    /// </summary>
    public static SimulationDungeon FindLastDungeon(AL.NetDictionary<int, SimulationDungeon> dungeons)
    {
        SimulationDungeon last = null;
        foreach (SimulationDungeon dungeon in dungeons.Values)
        {
            if (last == null || last.id < dungeon.id)
                last = dungeon;
        }
        return last;
    }
    #endregion

    /// <summary>
    /// Puts a UI object under parent, at target's position, with a local scale of one.
    /// </summary>
    public static void SetMonoUI(GameObject obj, Transform parent, Transform target)
    {
        obj.transform.SetParent(parent, false);
        obj.transform.position = target.position;
        obj.transform.localScale = Vector3.one;
    }
}
