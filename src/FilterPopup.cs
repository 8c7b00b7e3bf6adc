/*
 * Builds a popup of filter buttons, either one per equipment type or one per subtype listed for a
 * given type. Each button is created from a prefab, given a localized label and a sprite looked up
 * in the UI image table, and laid out in a three-column grid under addTargetObject. Choosing a
 * button runs the caller's callback with the chosen value and then hides the popup. Hide destroys
 * the filter buttons, so the next show starts from an empty grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FilterPopup : PopupUI 
{
    [SerializeField]
    private GameObject addTargetObject;
    
    private Sprite tempSprite;

    /// <summary>
    /// In the grid, rows start at y = 100 and step down by 70, and the columns sit at x = -200, 0
    /// and 200.
    /// </summary>
    private float startPositionY = 100f;
    private float typeOffsetX = 200f;
    private float typeOffsetY = 70f;

    string typeDTString = "ENUM_EQUIPTYPE_";
    string subTypeDTString = "ENUM_EQUIPTYPESUB_";

    public void ShowTypeFilterPopup(Action<EquipType> filterCB, bool isCheckEnable, ISceneLogic _logic)
    {
        int objectIndex = 0;
        // Walks enum values from 0 up to the member count and skips none; objectIndex counts only
        // placed buttons, so the skip leaves no gap in the grid.
        for (int i=0; i<System.Enum.GetNames(typeof(EquipType)).Length; ++i)
        {
            EquipType equipType = (EquipType)i;

            if (equipType == EquipType.none)
                continue;

            GameObject typeButtonObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.FilterButtonCellPrefab);

            string testImageName = Datatable.Inst.dtUIImage[Strings.Prefix.enumEquipType + ((EquipType)i).ToString().ToUpper()].resourceName;
            tempSprite = _logic.GetSprite(testImageName.GetAtlasName(), testImageName.GetSpriteName());

            typeButtonObject.GetComponent<FilterButton>().SetFilterButton(equipType,  Datatable.Inst.dtUIText.GetML(string.Format("{0}{1}",typeDTString, ((EquipType)i).ToString().ToUpper())), tempSprite, (index)=>
            {
                filterCB((EquipType)index);
                Hide();
            });

            addTargetObject.AddChild(typeButtonObject);

            Vector3 tempPosition;

            // The column comes from objectIndex % 3 and the row from objectIndex / 3; for
            // objectIndex 4 that is the middle column of the second row, at (0, 30).
            if (objectIndex % 3 == 0)
                tempPosition = new Vector3(-typeOffsetX, 0f, 0f);
            else if (objectIndex % 3 == 1)
                tempPosition = new Vector3(0f, 0f, 0f);
            else
                tempPosition = new Vector3(typeOffsetX, 0f, 0f);

            tempPosition = new Vector3(tempPosition.x, startPositionY - (objectIndex / 3) * typeOffsetY);

            typeButtonObject.transform.localPosition = tempPosition;

            ++objectIndex;
        }

        this.gameObject.SetActive(true);
    }

    public void ShwoSubTypeFilterPopup(EquipType _EquipType ,Action<EquipTypeSub> filterCB, ISceneLogic _logic)
    {
        // A type with no entry in the equip type table gets no popup at all.
        if (!Datatable.Inst.dtItemEquipType.ContainsKey((int)_EquipType))
            return;

        int objectIndex = 0;

        // typeSub is a comma-separated list of subtype numbers, and each one becomes a button in
        // list order.
        string[] equipTypeSub = Datatable.Inst.dtItemEquipType[(int)_EquipType].typeSub.Split(',');
        for (int i = 0; i < equipTypeSub.Length; ++i)
        {
            int typeSubIndex = int.Parse(equipTypeSub[i]);

            EquipTypeSub typeSub = (EquipTypeSub)typeSubIndex;

            GameObject typeButtonObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.FilterButtonCellPrefab);

            string testImageName = Datatable.Inst.dtUIImage[Strings.Prefix.enumEquipSubType + ((EquipTypeSub)typeSubIndex).ToString().ToUpper()].resourceName;
            tempSprite = _logic.GetSprite(testImageName.GetAtlasName(), testImageName.GetSpriteName());

            typeButtonObject.GetComponent<FilterButton>().SetFilterButton(typeSub, Datatable.Inst.dtUIText.GetML(string.Format("{0}{1}",subTypeDTString, ((EquipTypeSub)typeSubIndex).ToString().ToUpper())), tempSprite, (index) =>
            {
                filterCB((EquipTypeSub)index);
                Hide();
            });

            addTargetObject.AddChild(typeButtonObject);

            Vector3 tempPosition;

            if (objectIndex % 3 == 0)
                tempPosition = new Vector3(-typeOffsetX, 0f, 0f);
            else if (objectIndex % 3 == 1)
                tempPosition = new Vector3(0f, 0f, 0f);
            else
                tempPosition = new Vector3(typeOffsetX, 0f, 0f);

            tempPosition = new Vector3(tempPosition.x, startPositionY - (objectIndex / 3) * typeOffsetY);

            typeButtonObject.transform.localPosition = tempPosition;

            ++objectIndex;
        }

        this.gameObject.SetActive(true);
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public void Hide()
    {
        // Buttons are destroyed before the base hide so they do not pile up across shows.
        foreach (FilterButton temp in this.GetComponentsInChildren<FilterButton>())
        {
            Destroy(temp.gameObject);
        }
        base.Hide();
    }
}
