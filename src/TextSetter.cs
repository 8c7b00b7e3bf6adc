/*
 * Setting targetValue shifts the object vertically by the difference from the previous value.
 */
using UnityEngine;

public class TextSetter : MonoBehaviour
{
    private float _targetValue;
    [HideInInspector]
    public float targetValue
    {
        get { return _targetValue; }
        set
        {
            gameObject.transform.AddLocalPosY(value - _targetValue);
            _targetValue = value;
        }
    }
}
