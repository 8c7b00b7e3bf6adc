using System;
using UnityEngine.UI;

/// <summary>
/// A button whose touch runs the action a screen gives it in code (QuantityCounter's minus and
/// plus), in place of listeners wired one by one.
/// </summary>
public class TouchableButton : Button
{
    public Action onTouchAction;

    protected override void Awake()
    {
        base.Awake();
        // The action is read at the touch, so it may be set or replaced after Awake.
        onClick.AddListener(() =>
        {
            if (onTouchAction != null)
                onTouchAction();
        });
    }
}
