/*
 * Shows the skills of an owned character in a horizontal scroll view and toggles side arrows by
 * scroll position. SetData rebuilds the skill list, rebinds the cell delegates and reloads. Only
 * then does it check whether the content is wider than the viewport, since that width depends on
 * the built cells. Tapping a skill cell opens a speech popup for that skill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static LDHandler;

public class LibraryCharStatObject : MonoBehaviour
{
    [SerializeField]
    private GameObject ngon;

    [SerializeField]
    private GameObject[] positions;

    [SerializeField]
    private GameObject leftArrow;

    [SerializeField]
    private GameObject rightArrow;

    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private DormSkillInfoSpeechPopup skillInfoSpeech;

    private int _charId;
    private int _handlerCharId;
    private List<int> skillList = new List<int>();
    private Vector2 _leftSkillPosition = new Vector2(30, 190);
    private Vector2 _rightSkillPosition = new Vector2(118, 190);

    private void OnDisable()
    {
        // Restores horizontal scrolling, which SetSideArrow turns off when the content fits, so a
        // later opening starts from scrolling enabled.
        this.scrollView.GetComponent<ScrollRect>().horizontal = true;
    }

    public void SetData(int dtCharId, int handlerCharId = 0)
    {
        _charId = dtCharId;
        _handlerCharId = handlerCharId;

        // The list is filled before the delegates read its count and entries.
        InitSkillList();
        scrollView.countOfCellDelegate = () =>
        {
            return skillList.Count;
        };
        scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
        {
            GameObject skillCell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.LibrarySkillCellPrefab);
            skillCell.GetComponent<LibrarySkillCell>().SetData(skillList[index], index, LibraryLogic.mThis, TouchSkillButtonCB);
            ((Transform)contentsRectTransform).AddChild(skillCell);

            return skillCell;
        };
        scrollView.reload(null, false);
        SetSideArrow();
    }

    public void TouchSkillButtonCB(int skillId, Vector2 position)
    {
        skillInfoSpeech.gameObject.SetActive(true);
        // The skill is looked up in the play user's ActiveSkills by id, and the popup is placed 88
        // units left of and 350 above the tapped cell's position.
        skillInfoSpeech.SetData((SimulationSkill)LDHandler.Inst.m_PlayUser.ActiveSkills[skillId], new Vector2(position.x - 88, position.y + 350));
    }

    private void SetSideArrow()
    {
        var rect = this.scrollView.GetComponent<ScrollRect>().content.rect;
        // Content wider than the viewport: scrolling is enabled and only the right arrow starts
        // visible, matching a view at the left edge.
        if (rect.width > this.scrollView.GetComponent<RectTransform>().rect.width)
        {
            this.scrollView.GetComponent<ScrollRect>().horizontal = true;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true);
            this.scrollView.GetComponent<ScrollRect>().onValueChanged.AddListener((Vector2 position) => { SideArrowCB(position); });
        }
        else
        {
            this.scrollView.GetComponent<ScrollRect>().horizontal = false;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(false);
        }
    }

    private void SideArrowCB(Vector2 position)
    {
        // Uses the normalized horizontal position, 0 at the left edge and 1 at the right: at 0.5
        // both arrows show, at 0 only the right one.
        leftArrow.gameObject.SetActive(position.x > 0);
        rightArrow.gameObject.SetActive(position.x < 1);
    }

    private void InitSkillList()
    {
        User user = LDHandler.Inst.m_PlayUser;

        skillList.Clear();
        // A 0 id means the character is not owned, so the list stays empty and no skill cells are
        // made.
        if (_handlerCharId == 0)
        {
            return;
        }

        for (int i = 0; i < user.Characters[_handlerCharId].MyJob.skills.Count; i++)
        {
            int skillId = user.Characters[_handlerCharId].MyJob.skills[i];

            // A job skill is kept only if the user has it in ActiveSkills at a level above 0 and
            // it is not passive.
            if (!user.ActiveSkills.ContainsKey(skillId))
                continue;

            if (user.ActiveSkills[skillId].Level > 0 && !user.ActiveSkills[skillId].IsPassive)
            {
                skillList.Add(user.Characters[_handlerCharId].MyJob.skills[i]);
            }
        }
    }
}
