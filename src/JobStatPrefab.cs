using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 스텟 제목 , 스텟 결과값 , 스텟 추가수치 설정해주는 클래스
/// </summary>
public class JobStatPrefab : MonoBehaviour {
    /// <summary>
    /// 스텟 타이틀
    /// </summary>
    [SerializeField]
    private Text statTitleText;
    /// <summary>
    /// 스텟 수치
    /// </summary>
    [SerializeField]
    private Text statValueText;
    /// <summary>
    /// 스텟 +추가수치
    /// </summary>
    [SerializeField]
    private Text statAddValueText;

	/// <summary>
	/// 스텟 설정함수 스텟 타입,스텟 최종수치,스텟 원본수치,스텟 패시브추가수치
	/// </summary>
	/// <param name="stat">스텟 타입</param>
	/// <param name="statValue">스텟 최종수치</param>
	/// <param name="statOriginalValue">스텟 원본수치</param>
	/// <param name="passiveValue">스텟 패시브추가수치</param>
	public void SetData(Stat stat , double statValue , double statOriginalValue , double passiveValue)
    {
        statTitleText.text = Strings.GetStatName(stat);
        statValueText.text = Strings.GetStatValueString(stat , statValue);
        // The added value is the final minus the original value plus the passive value, e.g. final
        // 120, original 100, passive 5 shows "(+25)".
        statAddValueText.text = string.Format("(+{0})", Strings.GetStatValueString(stat,statValue - statOriginalValue + passiveValue));
    }
}
