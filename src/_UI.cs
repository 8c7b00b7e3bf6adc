/*
 * Gives UI panels a shared show and hide. A UIAnimationSetter on the same object handles both
 * calls with its own animation; otherwise the object is simply activated, destroyed or
 * deactivated.
 */
using UnityEngine;

public class _UI : MonoBehaviour
{
    public virtual void Show()
    {
        UIAnimationSetter animation = GetComponent<UIAnimationSetter>( );
        if (animation != null)
        {
            animation.Show();
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    public virtual void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        UIAnimationSetter animation = GetComponent<UIAnimationSetter>();
        if (animation != null)
        {
            animation.Hide(isFinishDisable, isDestroy);
        }
        else
        {
            // Destroying takes precedence over isFinishDisable, and when both are false nothing
            // happens.
            if (isDestroy)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }

            if (isFinishDisable)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
