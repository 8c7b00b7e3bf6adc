using UnityEngine;

/// <summary>
/// Base of the popups. While active a popup is in GameDataManager's popup list, so the back key
/// (SceneLogic's default back handling) closes the front one.
/// </summary>
public class PopupUI : _UI
{
    protected virtual void OnEnable()
    {
        // A popup that a manager has already listed (AlertManager does so) is not listed twice.
        if (!GameDataManager.inst.m_PopupList.Contains(this))
            GameDataManager.inst.m_PopupList.Add(this);
    }

    protected virtual void OnDisable()
    {
        GameDataManager.inst.m_PopupList.RemoveAll(popup => popup == this);
    }
}
