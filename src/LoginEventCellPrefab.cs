/*
 * Shows one day of the attendance reward grid. SetData looks up the reward row for the id and
 * returns early if the row is missing. It sets the thumbnail from the scene's atlas, the day
 * number and the reward name. It then picks a state by comparing the cell id with the target id:
 * future days are unchecked, today's cell on first login plays the stamp animation, and every
 * other cell shows as checked and received.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginEventCellPrefab : MonoBehaviour
{
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Image checkImage;
    [SerializeField]
    private Image effectImage;
    [SerializeField]
    private Image recivedImage;
    [SerializeField]
    private Text dayText;
    [SerializeField]
    private Text nameText;


    public void SetData(int id, int targetId, bool isFirstLogin, ISceneLogic scene)
    {
        if(!Datatable.Inst.dtAttendanceReward.ContainsKey(id))
        {
            Debug.LogWarning("not contain key : " + id);
            return;
        }

        _Datatable.AttendanceReward attendanceReward = Datatable.Inst.dtAttendanceReward[id];

        string thumbName = attendanceReward.rewardThumb;
        thumbImage.sprite = scene.GetSprite(thumbName.GetAtlasName(), thumbName.GetSpriteName());

        dayText.text = attendanceReward.day.ToString();
        nameText.text = attendanceReward.rewardName;

        // For example, with target 305: cell 306 is a future day; cell 305 on first login is
        // stamped; cell 305 on a later login and cell 304 show as checked.
        if (id > targetId)
        {
            this.SetCheck(false);
            recivedImage.gameObject.SetActive(false);
        }
        else if (id == targetId && isFirstLogin == true)
        {
            this.ShowAnimation();
            recivedImage.gameObject.SetActive(true);

        }
        else
        {
            this.SetCheck(true);
            recivedImage.gameObject.SetActive(true);
        }

    }

    public void SetCheck(bool isCheck)
    {
        checkImage.gameObject.SetActive(isCheck);
    }

    public void ShowAnimation()
    {
        Sounds.se_ui_stamp();

        // The stamp starts at 2.3 times its size and shrinks to 1 in 0.2 seconds. Only then does
        // the check mark appear. After that, the effect grows to 1.5 while fading out over 0.4
        // seconds and is hidden.
        effectImage.rectTransform.localScale = new Vector3(2.3f, 2.3f, 1.0f);
        effectImage.gameObject.SetActive(true);
        LeanTween.scale(effectImage.rectTransform, new Vector3(1f, 1f, 1f), 0.2f).setOnComplete(() => 
        {
            checkImage.gameObject.SetActive(true);
            LeanTween.scale(effectImage.rectTransform, new Vector3(1.5f, 1.5f, 1.0f), 0.4f);
            LeanTween.alpha(effectImage.rectTransform, 0.0f, 0.4f).setOnComplete(() =>
            {
                effectImage.gameObject.SetActive(false);
            });
        });
    }
}
