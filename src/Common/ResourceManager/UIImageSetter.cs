/*
 * On start, looks up m_UIImageKeyName in the UI image table and puts the matching atlas sprite on
 * the sibling Image. The existing sprite is kept when the key is empty or no sprite is found.
 */
namespace Common.ResourceManager
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class UIImageSetter : MonoBehaviour
    {
        public string m_UIImageKeyName;

        void Start()
        {
            if (!string.IsNullOrEmpty(m_UIImageKeyName))
            {
                string itemPath = Datatable.Inst.dtUIImage.GetML(m_UIImageKeyName);
                Sprite imageItem = SceneLogicInfo.current.GetSprite(itemPath.GetAtlasName(), itemPath.GetSpriteName());
                if( imageItem != null )
                    GetComponent<Image>().sprite = imageItem;
            }
        }
    }
}
