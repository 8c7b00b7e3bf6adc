using UnityEngine;

public class MusicSettingAsset : ScriptableSingleTon<MusicSettingAsset>
{
    /// <summary>
    /// 이때 음악 데이터들은 AudioSource 가 아닌 MusicController에서 공통으로 관리합니다.(활용의 편의성)
    /// 페이드인 시간
    /// </summary>
    public float m_FadeInTime = 0f;
    /// <summary>
    /// 페이드 아웃 시간
    /// </summary>
    public float m_FadeOutTime = 0f;
}
