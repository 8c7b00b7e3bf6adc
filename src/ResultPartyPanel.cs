/*
 * Builds one level box per non-friend party member by cloning the serialized template box. Each
 * box gets the member's thumbnail sprite and before and after job experience, and the template is
 * destroyed at the end. Show plays the gauge sound, schedules its stop after the given time and
 * tells every box to animate over that time; it returns null, so callers have nothing to wait on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResultPartyPanel : MonoBehaviour {

    [SerializeField] CharLevelBox m_CharBox;

    List<CharLevelBox> m_MemberList = new List<CharLevelBox>();

    void Start () {
	}

    /// <summary>
    /// BoardUI 경험치 처리 부분과 관련된 부분
    /// 기본적으로 BoardUI의 경험치 처리 부분을 참고하여 구현할 것.
    /// </summary>
    public void Init( IDictionary JobInfos )
    {
        Dictionary<string, Sprite[]> Atlases = new Dictionary<string, Sprite[]>();
        int nCount = 0;

        // ExpAfter holds the "old" entry and supplies the starting totals, while jobInfoAfter
        // holds "new"; both are keyed by the job id as a string.
        IDictionary ExpAfter = (IDictionary)JobInfos["old"];
        IDictionary jobInfoAfter = (IDictionary)JobInfos["new"];

        // 디스플레이 되고 있는 파티 구성원 리스트 가져오기.
        LDMember member;
        var memberList = BoardManager.inst.memberList;

        foreach (LDMember party in memberList)
        {
            member = party as LDMember;

            if (member != null && member.isFriend == false)
            {
                GameObject Profile = null;
                Profile = Instantiate(m_CharBox.gameObject) as GameObject;
                // Each clone is parented under the template's parent, beside the template.
                m_CharBox.transform.parent.AddChild(Profile);

                string model = member.CharacterInformation.FindSkinData().thumbnail;
                string atlasName = model.GetAtlasName();
                string spriteName = model.GetSpriteName();

                Sprite[] AtlasSprite = BoardLogic.mThis.GetSprites( atlasName );
                CharLevelBox charlevelbox = Profile.GetComponent<CharLevelBox>();

                string jobID = member.CharacterInformation.jobId.ToString();
                if (ExpAfter != null)
                {
                    var jobInfoBefore = (IDictionary)ExpAfter[jobID];
                    var jobInfoAfterTemp = (IDictionary)jobInfoAfter[jobID];
                    charlevelbox.Init(member, BoardLogic.mThis.GetSprite(atlasName, spriteName), Convert.ToInt32(jobInfoBefore["totalExp"]), Convert.ToInt32(jobInfoAfterTemp["totalExp"]), false);
                }
                else
                {
                    // Without old data, both totals are the current job total, so the box shows no
                    // gain.
                    charlevelbox.Init(member, BoardLogic.mThis.GetSprite(atlasName, spriteName), member.CharacterInformation.MyJob.totalExp, member.CharacterInformation.MyJob.totalExp, false);
                }


                m_MemberList.Add(charlevelbox);

                nCount ++;//파티에 속한 멤버의 수 업데이트
            }
        }

        // The template is destroyed once all clones exist, so a second Init call would find no
        // template to clone.
        Destroy (m_CharBox.gameObject);
    }

    public Coroutine Show(int _GetExp, float _time)
    {
        Sounds.se_ui_gaugeUp();

        LeanTween.delayedCall(_time, () => {
        Sounds.se_ui_gaugeUp_stop();
        });

        foreach(var pair in m_MemberList)
        {
            pair.updateEXP(_time);
        }

        return null;
    }
}
