/*
 * Fills a library detail popup for one unit. It resolves the unit's default character and looks
 * for an owned copy among the play user's characters. From that copy, or from a level-1 default,
 * it spawns a Spine actor and sets the star grade, then draws a five-point stat shape. The shape's
 * vertices are UI objects whose positions are projected from the UI camera into the actor camera's
 * world, so the n-gon rendered there lines up with the UI layout. Tabs switch between the stat
 * object and the story object, and both receive the ids resolved in SetData, which must run before
 * TouchMenuButton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Strings;
using static LDHandler;
using static _Datatable;

public class LibraryCharInfoPopup : PopupUI
{
    [SerializeField]
    private Button statButton;

    [SerializeField]
    private Button storyButton;

    [SerializeField]
    private Image statActiveImage;

    [SerializeField]
    private Image storyActiveImage;

    [SerializeField]
    private LibraryCharStatObject charStatObject;

    [SerializeField]
    private GameObject nGon;

    [SerializeField]
    private GameObject[] positionGameObjects;

    [SerializeField]
    private GameObject[] nGonPositionGameObjects;

    [SerializeField]
    private LibraryCharStoryObject charStoryObject;

    [SerializeField]
    private CharacterInfoTopBox characterInfoTopBox;

    [SerializeField]
    private SpriteChangebyLevel starImage;

    [SerializeField]
    private GameObject actorOriginalPosition;

    [SerializeField]
    private GameObject ngonPosition;
    
    [SerializeField]
    private Camera uiCamera;
    
    [SerializeField]
    private Camera actorCamera;

    private int _unitId;
    private int _dtCharId;
    private DormActor actor;
    /// <summary>
    /// Key of the owned character in the play user's Characters, or 0 when the user owns no
    /// character with this data id.
    /// </summary>
    private int _handlerCharKey;

    /// <summary>
    /// Base local positions of the stat vertices, captured on the first SetData; each stat scales
    /// these rather than the current positions, so repeated calls do not compound.
    /// </summary>
    private List<Vector3> originalPositionList = new List<Vector3>();

    public void SetData(int unitId)
    {
        User player = LDHandler.Inst.m_PlayUser;
        _unitId = unitId;
        _dtCharId = Datatable.Inst.dtUnit[_unitId].defaultCharacterId;
        nGon.gameObject.SetActive(true);

        // Scans every owned character; if several share the data id the last one found wins, and 0
        // stays as the not-owned marker.
        var characterKeyList = player.Characters.Keys.ToArray();
        _handlerCharKey = 0;
        for (int i = 0; i < characterKeyList.Length; i++)
        {
            if (player.Characters[characterKeyList[i]].dtCharacterId == _dtCharId)
            {
                _handlerCharKey = characterKeyList[i];
            }
        }

        // Runs after both ids are set, because it passes them on to the stat or story object.
        TouchMenuButton(0);

        _Datatable.Character dt = Datatable.Inst.dtCharacter[_dtCharId];

        Vector3 position = Vector3.zero;
        // The UI world point goes to screen space through the UI camera, then back to world
        // through the actor camera, so the n-gon drawn under the actor camera lands over the UI
        // anchor; z is then zeroed.
        position = actorCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(ngonPosition.transform.position));
        
        nGon.transform.position = new Vector3(position.x, position.y, 0);

        if (_handlerCharKey != 0)
        {
            LDHandler.CharacterInfo info = player.Characters[_handlerCharKey];

            //캐릭터 이미지 셋팅
            if (actor != null)
            {
                // An earlier actor is destroyed first so reopening for another unit does not stack
                // actors under the anchor.
                Destroy(actor.gameObject);
            }
            actor = Singleton<CharacterCache>.Instance.CreateSpineActor<DormActor>(LDHandler.Inst.m_PlayUser, info);
            actorOriginalPosition.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            actorOriginalPosition.AddChild(actor.gameObject);
            actor.PlayAni(info.FindAniClipName(Strings.AniType.idle), true, true);

            //캐릭터 기본정보
            characterInfoTopBox.SetData(info, LibraryLogic.mThis);

            starImage.gameObject.SetActive(true);
            starImage.SetLevel(info.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        }
        else
        {
            // Not owned: the actor and top box are built from a fresh level-1 info carrying the
            // data's default skin, and the star grade is hidden.
            LDHandler.CharacterInfo info = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(_dtCharId, 1);
            info.skinId = dt.defaultSkinId;

            //캐릭터 이미지 셋팅
            if (actor != null)
            {
                Destroy(actor.gameObject);
            }
            actor = Singleton<ObjectFactory>.Instance.CreateSpineActor<DormActor>(info);
            actorOriginalPosition.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            actorOriginalPosition.AddChild(actor.gameObject);
            actor.PlayAni(info.FindAniClipName(Strings.AniType.idle), true, true);

            //캐릭터 기본정보
            characterInfoTopBox.SetData(info, LibraryLogic.mThis);

            starImage.gameObject.SetActive(false);
        }

        // Captured before any SetStatPoint call, since that method overwrites the very local
        // positions it reads from this list.
        if (originalPositionList.Count == 0)
        {
            for (int i = 0; i < positionGameObjects.Length; i++)
            {
                originalPositionList.Add(positionGameObjects[i].transform.localPosition);
            }
        }

        // The index fixes which vertex shows which stat: 0 statAtk, 1 statHp, 2 statDef, 3
        // statEtc, 4 statAs; both position arrays need at least five entries.
        SetStatPoint(0, dt.statAtk);
        SetStatPoint(1, dt.statHp);
        SetStatPoint(2, dt.statDef);
        SetStatPoint(3, dt.statEtc);
        SetStatPoint(4, dt.statAs);
    }

    public void TouchMenuButton(int index)
    {
        // Index 0 shows the stat tab with the n-gon, any other index shows the story tab; the
        // active tab's button is hidden and its highlight image shown.
        if (index == 0)
        {
            charStatObject.gameObject.SetActive(true);
            statButton.gameObject.SetActive(false);

            nGon.SetActive(true);
            statActiveImage.gameObject.SetActive(true);

            charStoryObject.gameObject.SetActive(false);
            storyButton.gameObject.SetActive(true);
            storyActiveImage.gameObject.SetActive(false);

            charStatObject.SetData(_dtCharId, _handlerCharKey);
        }
        else
        {
            charStatObject.gameObject.SetActive(false);
            statButton.gameObject.SetActive(true);

            nGon.SetActive(false);
            statActiveImage.gameObject.SetActive(false);

            charStoryObject.gameObject.SetActive(true);
            storyButton.gameObject.SetActive(false);
            storyActiveImage.gameObject.SetActive(true);

            charStoryObject.SetData(_handlerCharKey);
        }
    }

    public void TouchCloseButton()
    {
        Hide(true);
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        // Deactivates the n-gon and the popup directly rather than through the base class, and
        // destroys the actor so the next SetData spawns a fresh one.
        nGon.gameObject.SetActive(false);

        Destroy(actor.gameObject);
        actor = null;
        nGon.gameObject.SetActive(false);

        base.gameObject.SetActive(false);
    }


    private void SetStatPoint(int index, double value)
    {
        // Scales the base vertex by the stat value: a base of (100, 50) with a value of 0.8 gives
        // (80, 40).
        positionGameObjects[index].transform.localPosition = new Vector3(originalPositionList[index].x * (float)value, originalPositionList[index].y * (float)value, 0);

        Vector3 desPosition = positionGameObjects[index].transform.position;
        // The vertex's new world position is projected into the actor camera's world the same way
        // as the n-gon centre, and the matching n-gon vertex is moved there with z 0.
        desPosition = actorCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(desPosition));

        nGonPositionGameObjects[index].transform.position = new Vector3(desPosition.x, desPosition.y, 0);
    }
}
