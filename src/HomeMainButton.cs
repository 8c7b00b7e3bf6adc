/*
 * A Button subclass that shows either a normal or a highlighted animation object as the button is
 * pressed and released. When isOpen is false, Start and every pointer event force the highlighted
 * look instead of toggling it. SetLockButton shows the lock icon, disables interaction and greys
 * the name. For lock levels 1 to 998 it also shows a level label and clears isOpen, so later
 * presses keep the highlighted look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomeMainButton : Button
{
    [SerializeField]
    GameObject normalAnimation;
    [SerializeField]
    GameObject highlightedAnimation;
    [SerializeField]
    Image lockImage;
    [SerializeField]
    Image newImage;
    [SerializeField]
    Image nameBGImage;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text lockLevelText;

    public int mainHomeIndex;

    /// <summary>
    /// Once false, pointer down and up no longer toggle the animations; they call ButtonNotOpenInit
    /// instead.
    /// </summary>
    public bool isOpen = true;

    protected override void Start()
    {
        base.Start();

        if (!isOpen)
        {
            ButtonNotOpenInit();
            return;
        }

        if (normalAnimation != null && highlightedAnimation != null)
        {
            normalAnimation.SetActive(true);
            highlightedAnimation.SetActive(false);
        }
    }

    public void SetLockButton(bool isLockButton, int lockLevel = 0)
    {
        if (lockImage == null)
        {
            Debug.LogWarning(gameObject.name + "lock image is null");
            return;
        }

        lockImage.gameObject.SetActive(isLockButton);
        interactable = !isLockButton;
        nameText.color = isLockButton ? Color.gray : Color.white;

        // Levels 0 and 999 or above show no label and leave isOpen unchanged. For example,
        // lockLevel 5 shows the common level text followed by ".5". Only this branch changes
        // isOpen; calling with false leaves it as it was.
        if(isLockButton && lockLevel != 0 && lockLevel < 999)
        {
            this.lockLevelText.text = string.Format("{0}.{1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL), lockLevel);
            this.lockLevelText.gameObject.SetActive(true);
            this.isOpen = false;
        }

        if (normalAnimation != null && highlightedAnimation != null)
        {
            // A locked button shows the highlighted animation, and an unlocked one shows the
            // normal animation.
            normalAnimation.SetActive(!isLockButton);
            highlightedAnimation.SetActive(isLockButton);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (!isOpen)
        {
            ButtonNotOpenInit();
            return;
        }

        if (normalAnimation != null && highlightedAnimation != null)
        {
            normalAnimation.SetActive(false);
            highlightedAnimation.SetActive(true);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (!isOpen)
        {
            ButtonNotOpenInit();
            return;
        }

        if (normalAnimation != null && highlightedAnimation != null)
        {
            normalAnimation.SetActive(true);
            highlightedAnimation.SetActive(false);
        }
    }

    public void SetNewImageActive(bool isActive)
    {
        // Places the badge to the left of centre by a third of its own width plus half the name's
        // width. For example, a 30-wide badge and a 100-wide name give -10 - 50 = -60.
        newImage.transform.SetLocalPosX(-(newImage.preferredWidth / 3f) - nameText.preferredWidth / 2f);
        newImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// This is the fixed look used for buttons that are not open: the highlighted animation stays
    /// on whatever the pointer does.
    /// </summary>
    private void ButtonNotOpenInit()
    {
        normalAnimation.SetActive(false);
        highlightedAnimation.SetActive(true);
    }
}
