/*
 * Ambience counterpart of MusicController that plays only its assigned clip in a loop. Start makes
 * it survive scene loads, fades out every controller already in the list, creates and fades in its
 * own AudioSource, then lists itself. Each later scene load fades it out and destroys it.
 * OnDestroy unsubscribes from sceneLoaded, removes the AudioSource object and drops the list
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class MusicController_Ambience : MonoBehaviour 
{
	public enum State
	{
		None,
		FadeOut,
		FadeIn,
	}
	
    public static List<MusicController_Ambience> m_List = new List<MusicController_Ambience>();
    [SerializeField]
	public string m_MusicName;

    [SerializeField]
    public AudioClip m_AudioSource;

    public AudioSource m_Audio;

	static MusicController_Ambience FindBgm( string _name )
	{
        return m_List.Find(( MusicController_Ambience data ) => { return data.m_MusicName == _name; });
    }
	[SerializeField]
	public float m_Volume = 1.0f;

	void Awake()
	{
		// This subscription is paired with the unsubscribe in OnDestroy, so a destroyed instance
		// receives no further scene events.
		SceneManager.sceneLoaded += OnLevelLoaded;
		MusicController_Ambience other = FindBgm(m_MusicName);
		if (other != this && other != null)
		{
			Object.Destroy(gameObject);
		}


		gameObject.name = typeof(MusicController_Ambience).ToString();
	}

    void Start()
    {
		if (Application.isPlaying)
		{
			
            DontDestroyOnLoad(gameObject);
		//마지막에 실행된 배경음악 앰비언스사운드들을 모두 FadeOut 시킨다.
		foreach ( MusicController_Ambience control in m_List)
			{
                // The new instance is not listed yet, so every earlier ambience fades out and is
                // destroyed.
                control.FadeOut(ScriptableSingleTon<MusicSettingAsset>.Instance.m_FadeOutTime);
            }

			//load from fields
			m_Audio = new GameObject(m_AudioSource.name).AddComponent<AudioSource>();
			m_Audio.clip = m_AudioSource;
			m_Audio.loop = true;
			m_Audio.Play();
			gameObject.name = "MusicController_Ambience_" + m_MusicName;


			//기본은 값을 0으로 설정하고
			m_Audio.volume = 0f;
			m_Audio.transform.SetParent(this.transform);
			FadeIn(ScriptableSingleTon<MusicSettingAsset>.Instance.m_FadeInTime);

            m_List.Add(this);
        }
	}

	/// <summary>
	/// Every scene load fades this ambience out over one second and destroys it, once its audio source exists.
	/// </summary>
	void OnLevelLoaded( Scene _scene, LoadSceneMode _mode )
	{
		FadeOut(1);
	}

    void FadeIn(float _Time)
    {
        LeanTween.cancel(gameObject);
        // The target volume is m_Volume scaled by the user's bgm volume, the same setting
        // MusicController uses.
        LeanTween.value(gameObject, m_Audio.volume, m_Volume * SettingManager.Inst.bgmVolume, _Time).setOnUpdate((float vol) =>
        {
            m_Audio.volume = vol;
        }).setOnComplete(() =>
        {

        });
    }

    void FadeOut(float _Time)
    {
        if (m_Audio == null)
        {
            return;
        }
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, m_Audio.volume, 0f, _Time).setOnUpdate((float vol) =>
        {
            m_Audio.volume = vol;
        }).setOnComplete(() =>
        {
            // Destroying the object triggers OnDestroy, which removes the AudioSource child and
            // the list entry.
            Destroy(gameObject);
        });
    }

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLevelLoaded;
        if (m_Audio != null)
        {
            DestroyObject(m_Audio.gameObject);
		}
        m_List.Remove(this);
    }
}
