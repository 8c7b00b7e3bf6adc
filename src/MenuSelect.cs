/*
 * Drives a reward-screen menu. Awake wires its buttons to BoardRewardPanel and BoardLogic handlers
 * plus a click sound. Show picks which buttons are visible for the dungeon type and fades the
 * panel in. Normal dungeons get the world map, retry and next buttons, while Weekly and Tower
 * dungeons get only the return-to-map button. Show ends by notifying TutorialManager that the
 * board reward step is over.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class MenuSelect : MonoBehaviour
{
    public RectTransform m_Pivot;
    public Button RewardDetailBtn;
    public Button WorldMapBtn;
    public Button RetryBtn;
    public Button NextBtn;
    public Button GoHome;
    public Button ReturnToMapBtn;
    List<Button> NomalDungeonButtons = new List<Button>();

    void Awake()
    {
        // mThis is read here, so the BoardRewardPanel and BoardLogic instances must already be
        // reachable when this Awake runs.
        RewardDetailBtn.onClick.AddListener( MonoSingle<BoardRewardPanel>.mThis.OnButtonDetialInfo );
        RewardDetailBtn.onClick.AddListener( Sounds.click );
        GoHome.onClick.AddListener( MonoSingle<BoardRewardPanel>.mThis.OnClickHome );
        GoHome.onClick.AddListener( Sounds.click );
        WorldMapBtn.onClick.AddListener( MonoSingle<BoardRewardPanel>.mThis.OnClickExit );
        WorldMapBtn.onClick.AddListener( Sounds.click );
        RetryBtn.onClick.AddListener( MonoSingle<BoardRewardPanel>.mThis.OnClickRetry );
        RetryBtn.onClick.AddListener( Sounds.click );
        NextBtn.onClick.AddListener( MonoSingle<BoardRewardPanel>.mThis.OnClickNextDungeon );
        NextBtn.onClick.AddListener( Sounds.click );

        //일반던전에서만 필요한 버튼들
        NomalDungeonButtons.Add( WorldMapBtn );
        NomalDungeonButtons.Add( RetryBtn );
        NomalDungeonButtons.Add( NextBtn );

        //위클리 던전에서만 필요한버튼
        ReturnToMapBtn.onClick.AddListener( MonoSingle<BoardLogic>.mThis.ReturnToMap );
        ReturnToMapBtn.onClick.AddListener( Sounds.click );

    }
    void Start()
    {
        // A next dungeon id of 0 leaves the Next button disabled.
        NextBtn.interactable = (MonoSingle<BoardRewardPanel>.mThis.m_NextDungeonId == 0) ? false : true;
    }

    public void Show(BoardManager.DungeonEntryType _type, float _time = 0.5f)
    {
        gameObject.SetActive(true);
        // Weekly and Tower share the first branch; every other entry type takes the default
        // branch.
        switch( _type )
        {
            case BoardManager.DungeonEntryType.Weekly:
            case BoardManager.DungeonEntryType.Tower:
            {
                foreach( var btn in NomalDungeonButtons ) {
                    btn.gameObject.SetActive( false );
                }
                ReturnToMapBtn.gameObject.SetActive( true );
            }
            break;
            default:
            {
                foreach( var btn in NomalDungeonButtons ) {
                    btn.gameObject.SetActive( true );
                }
                ReturnToMapBtn.gameObject.SetActive( false );
            }
            break;
        }
		// A positive time fades alpha from 0 to 1 and slides the panel to its local origin over
		// that time. Zero or less sets both at once.
		if(_time>0.0f)
		{
            gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(gameObject, 0, 1, _time).setOnUpdate((float x) =>
            {
                gameObject.GetOrAddComponent<CanvasGroup>().alpha = x;
            });
		    LeanTween.moveLocal (gameObject, Vector3.zero, _time);
		}
		else
		{
            gameObject.GetOrAddComponent<CanvasGroup>().alpha = 1;
            gameObject.transform.localPosition = Vector3.zero;
		}

		TutorialManager.Instance.evt_BoardRewardEnd ();
    }

}
