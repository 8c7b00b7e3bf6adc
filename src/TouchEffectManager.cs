/*
 * Spawns a touch-effect prefab under effectAddObject on each press and keeps the newest one under
 * the pointer while the button is held. Start loads the prefab, and Update does nothing until it
 * has loaded.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;


public class TouchEffectManager : MonoBehaviour
{
    [SerializeField]
    GameObject effectAddObject;
    [SerializeField]
    Camera effectCamera;

    GameObject _obj;
    GameObject lastObj;

    void Start()
    {
        _obj = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.TouchEffect);
    }

    void Update()
    {
        if (_obj == null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // New effects stop once this object's own transform has more than four children; the
            // count is of this.transform, not effectAddObject.
            if(this.transform.childCount > 4)
            {
                return;
            }
            lastObj = Instantiate(_obj) as GameObject;
            if (effectAddObject != null)
            {
                effectAddObject.AddChild(lastObj);
            }
            else
            {
                
                Debug.LogError("effectAddObject is null");
            }
        }
        if (Input.GetMouseButton(0) && lastObj != null)
        {
            Vector3 mpos = Input.mousePosition;
            // effectCamera converts the screen position of the held pointer into the world
            // position of the latest effect.
            lastObj.transform.position = effectCamera.ScreenToWorldPoint(mpos);
        }

    }
    public void DeleteTouchEffect()
    {
        // Walks the children of effectAddObject and destroys each one through
        // ObjectFactory.SafeDestroy.
        for (int i = 0; i < effectAddObject.transform.childCount; i++ )
        {
            Transform t = effectAddObject.transform.GetChild(i);
            if (t != null)
            {
                ObjectFactory.SafeDestroy(t.gameObject);
            }
        }
    }
}
