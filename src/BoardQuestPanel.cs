using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a treasure-box quest; SetBoardQuest must run before Update reads the quest.
/// </summary>
public class BoardQuestPanel : MonoBehaviour {

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private Text progressText;
    [SerializeField]
    private Text rewardText;

    [SerializeField]
    private Image rewardImage;


    [SerializeField]
    private GameObject ClearChecker;




    private BoardQuest quest;

    private int currentVal;

	// Use this for initialization
	void Start () {


	}

    /// <summary>
    /// Runs before SetBoardQuest can assign the quest, so quest may still be null here.
    /// </summary>
    void Awake()
    {
        // 완료 되어있으면
        if (quest != null && currentVal == quest.goalVal)
        {
            ClearChecker.SetActive(true);
        }
        else
        {
            ClearChecker.SetActive(false);
        }
    }
	
	public void SetBoardQuest(BoardQuest quest)
    {
        this.quest = quest;
        titleText.text = "Q 보물상자 획득";
        contentText.text = string.Format("보물상자 {0}개 획득", quest.goalVal);
        rewardText.text = string.Format("x{0}", quest.rewardCount);

        // -1 never equals a real count, forcing the first Update to write the progress text.
        currentVal = -1;

    }

	// Update is called once per frame
	void Update () {
	    // Text 업데이트
        if(currentVal != quest.currentVal)
        {
            currentVal = quest.currentVal;

            progressText.text = string.Format("{0}/{1}", currentVal, quest.goalVal);

            // clear
            if (currentVal == quest.goalVal && ClearChecker.activeSelf == false)
            {
                ClearChecker.SetActive(true);
            }
        }
	}

    // 퀘스트 UI 보여지는 타이밍에.
    public void Show(bool isShow)
    {
        if(isShow)
        {

        }

        gameObject.SetActive(isShow);
    }
}
