/*
 * Controls the single dice button: SetEnable switches its effect object, active image, dice sprite
 * opacity and input together, and ShowTouchScaleAnimation plays a short press bounce.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class DiceButton : MonoSingle<DiceButton> 
{
    [SerializeField]
    private GameObject effectObject;
    [SerializeField]
    private Image activeButtonImage;
    [SerializeField]
    private Image disableButtonImage;

    [SerializeField]
    private Image diceImage;

    protected override void Awake()
    {
        base.Awake(); 

        SetEnable(false);
    }

    public DiceButton SetDiceImage(Sprite _sprite)
    {
        diceImage.sprite = _sprite;
        return this;
    }

    public void SetEnable(bool bEnable)
    {
        if (bEnable)
        {
            effectObject.SetActive(true);
            activeButtonImage.gameObject.SetActive(true);
            diceImage.color = new Color(1, 1, 1, 1);
        }
        else
        {
            effectObject.SetActive(false);
            activeButtonImage.gameObject.SetActive(false);
            diceImage.color = new Color(1, 1, 1, 0.7f);
        }
        // The object must also carry an EventTrigger, which RequireComponent does not add; both it
        // and the Button are switched so neither input path fires while disabled.
        GetComponent<EventTrigger>().enabled = bEnable;
        GetComponent<Button>().interactable = bEnable;
    }

    public void ShowTouchScaleAnimation()
    {
        // Three chained 0.07 s tweens: shrink to 0.8, grow to 1.2, settle at 1, about 0.21 s in
        // all.
        LeanTween.scale(gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.07f).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.07f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.07f);
            });
        });
    }
}
