/*
 * Shows a PVP message that slides and fades in, then fades out and destroys itself after three
 * seconds. A static reference keeps only the newest message on screen, because each new message
 * hides the previous one before taking its place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpMessage : MonoBehaviour
{
    /// <summary>
    /// The most recently started message, which the next message to start will hide.
    /// </summary>
    static PvpMessage ExistMessage;

    public GameObject   m_SetPos;
    public Text         m_Message;

    void Start()
    {
        if( ExistMessage != null )
        {
            ExistMessage.Hide();
        }

        ExistMessage = this;

        Show();

        LeanTween.delayedCall( gameObject, 3.0f, () =>
        {
            Hide();
        });
    }

    void Update()
    {
        
    }

    private void Show()
    {
        CanvasGroup group = gameObject.GetOrAddComponent<CanvasGroup>();
        group.alpha = 0f;
        
        LeanTween.moveLocal(m_SetPos, Vector3.zero, 0.3f);
        LeanTween.value(gameObject, 0f, 1f, 0.3f).setOnUpdate((float val) =>
        {
            group.alpha = val;
        });
    }

    private void Hide()
    {
        // Stops the pending three-second call and any fade-in still running on this object, so
        // only this fade-out runs; starting from the current alpha avoids a visible jump.
        LeanTween.cancel( gameObject );
        
        CanvasGroup group = gameObject.GetOrAddComponent<CanvasGroup>();

        LeanTween.value(gameObject, group.alpha, 0f, 0.1f).setOnUpdate((float val) =>
        {
            group.alpha = val;
        })
        .setOnComplete(()=>
        {
            Destroy(gameObject);
        });
    }
}
