using UnityEngine;

/// <summary>
/// The camera that draws effects over the UI; effects are put under it and directions take their
/// world camera from it through MonoSingle.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UIEffectCamera : MonoSingle<UIEffectCamera>
{
}
