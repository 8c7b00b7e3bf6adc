using System;
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;

/// <summary>
/// A story scene of the tutorial and the quests, over the scene's popup canvas. The StoryEvent row
/// names its first line (startDialogue), each StoryDialogue row the next one (nextDialogueId, 0 at
/// the end); a tap on the screen moves on, a line with a showTime moves on by itself. When the last
/// line is passed, or the scene is skipped, the object goes and endCB runs.
/// </summary>
public class TutorialStory : _Manager
{
    [SerializeField] RectTransform leftCharRect;
    [SerializeField] RectTransform rightCharRect;
    [SerializeField] Image bgImage;
    [SerializeField] Image centerImage;
    [SerializeField] Text nameText;
    [SerializeField] Text dialogueText;
    [SerializeField] Button nextButton;
    [SerializeField] Button skipButton;

    ISceneLogic _scene;
    Action _endCB;
    public int storyId;
    public StoryDialogue dialogue;

    /// <summary>
    /// A story id of 0 or one missing from the table shows nothing and runs endCB at once, so a quest
    /// without a dialogue goes straight on. startCB runs when the first line shows; isHideSkip keeps
    /// the skip button off even where the table allows a skip.
    /// </summary>
    public static TutorialStory ShowTutorialStory(ISceneLogic scene, int storyId, bool isHideSkip, Action startCB, Action endCB)
    {
        StoryEvent story;
        if (!Datatable.Inst.dtStoryEvent.TryGetValue(storyId, out story) || !Datatable.Inst.dtStoryDialogue.ContainsKey(story.startDialogue))
        {
            if (storyId != 0)
                Debug.LogWarning("no story " + storyId);
            if (endCB != null)
                endCB();
            return null;
        }

        TutorialStory view = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TutorialStoryPrefab).GetOrAddComponent<TutorialStory>();
        view.FindForegoundCanvas(CanvasType.PopupUI);
        if (view.canvas_ != null)
            view.canvas_.AddChild(view.gameObject);
        view.transform.SetAsLastSibling();
        view._scene = scene;
        view._endCB = endCB;
        view.storyId = storyId;
        view.nextButton.onClick.AddListener(view.Next);
        view.skipButton.onClick.AddListener(view.TouchSkipButton);
        view.skipButton.gameObject.SetActive(story.skipFlag && !isHideSkip);
        view.ShowDialogue(story.startDialogue);
        if (startCB != null)
            startCB();
        return view;
    }

    void ShowDialogue(int dialogueId)
    {
        CancelInvoke("Next");
        dialogue = Datatable.Inst.dtStoryDialogue[dialogueId];
        SetChar(leftCharRect, dialogue.leftCharType, dialogue.leftChar, dialogue.leftCharSize);
        SetChar(rightCharRect, dialogue.rightCharType, dialogue.rightChar, dialogue.rightCharSize);
        SetImage(bgImage, dialogue.bgImageType, dialogue.bgImage);
        SetImage(centerImage, dialogue.centerImageType, dialogue.centerImage);
        nameText.text = dialogue.charName;
        dialogueText.text = dialogue.dialogue;
        if (dialogue.showTime > 0)
            Invoke("Next", (float)dialogue.showTime);
    }

    void SetChar(RectTransform parent, int type, string prefab, double size)
    {
        bool isShow = type != 0 && !string.IsNullOrEmpty(prefab);
        parent.gameObject.SetActive(isShow);
        if (isShow)
            TutorialCharObject.SetCharObject(true, prefab, size, parent, _scene);
    }

    void SetImage(Image image, int type, string sprite)
    {
        bool isShow = type != 0 && !string.IsNullOrEmpty(sprite);
        image.gameObject.SetActive(isShow);
        if (isShow)
            image.sprite = _scene.GetSprite(sprite);
    }

    public void Next()
    {
        if (dialogue == null)
            return;
        if (Datatable.Inst.dtStoryDialogue.ContainsKey(dialogue.nextDialogueId))
            ShowDialogue(dialogue.nextDialogueId);
        else
            End();
    }

    public void TouchSkipButton()
    {
        AlertManager.inst.ShowAlertView(TextConst.TUTORIAL_POPUP_SKIP_TITLE, TextConst.TUTORIAL_POPUP_SKIP_TEXT,
            new TextConst[] { TextConst.TUTORIAL_POPUP_SKIP_BUTTON, TextConst.COMMON_POPUP_CANCEL }, false, (view, btn) => End());
    }

    void End()
    {
        CancelInvoke("Next");
        Action cb = _endCB;
        _endCB = null;
        dialogue = null;
        Destroy(gameObject);
        if (cb != null)
            cb();
    }
}
