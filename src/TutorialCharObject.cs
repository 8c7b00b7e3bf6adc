using UnityEngine;

/// <summary>
/// The NPC figure that the tutorial and quest popups show beside their speech, made from the
/// prefab that the NPC table names under the tutorial UI folder.
/// </summary>
public class TutorialCharObject : MonoBehaviour
{
    /// <summary>
    /// Makes the NPC under parent at the given scale. With isClearParent the NPCs put there before
    /// are removed first, so a popup filled again shows one figure.
    /// </summary>
    public static TutorialCharObject SetCharObject(bool isClearParent, string prefab, double scale, RectTransform parent, ISceneLogic scene)
    {
        if (isClearParent)
        {
            foreach (TutorialCharObject old in parent.GetComponentsInChildren<TutorialCharObject>())
                Destroy(old.gameObject);
        }

        GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TutorialCharObjectPrefixString + prefab);
        parent.AddChild(go);
        go.transform.localScale = Vector3.one * (float)scale;
        return go.GetOrAddComponent<TutorialCharObject>();
    }
}
