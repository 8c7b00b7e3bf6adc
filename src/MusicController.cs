/*
 * Plays one looping background track per controller, with a static list holding at most one
 * controller per music name. On start, a duplicate name destroys itself. Otherwise the controller
 * survives scene loads, fades out every other listed controller, creates an AudioSource from the
 * assigned clip or from a resource path through ObjectFactory, and fades it in. Each fade-out ends
 * by destroying the controller, and OnDestroy removes its AudioSource object and its list entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MusicController : MonoBehaviour 
{
	public enum State
	{
		None,
		FadeOut,
		FadeIn,
	}
	public enum MusiceType
	{
		BG,
		AMBIENCE,
	}

    /// <summary>
    /// A controller joins this list only once its AudioSource exists, at the end of StartRoutine.
    /// </summary>
    public static List<MusicController> m_List = new List<MusicController>();
    [SerializeField]
	public string m_MusicName;

    [SerializeField]
    public AudioClip m_AudioSource;

    public AudioSource m_Audio;

	static MusicController FindBgm( string _name )
	{
        return m_List.Find(( MusicController data ) => { return data.m_MusicName == _name; });
    }
	[SerializeField]
	public float m_Volume = 1.0f;

    void Start()
    {
        MusicController other = FindBgm(m_MusicName);
        // FindBgm only sees listed controllers, so this catches a second request for a track that
        // is already playing.
        if (other != this && other != null)
        {
			Object.Destroy(gameObject);
			return;
		}


		gameObject.name = "MusicController";
		StartCoroutine("StartRoutine");
    }

    public static void AllStop()
	{
        m_List.ForEach((MusicController control) =>
        {
            control.StopCoroutine("StartRoutine");
            control.FadeOut(0.2f);
        });
        // Entries are dropped right away, even though each fade destroys its object only when it
        // finishes.
        m_List.Clear();
    }

	IEnumerator StartRoutine()
	{

		if (Application.isPlaying) 
		{

            DontDestroyOnLoad(gameObject);
            //마지막에 실행된 이전 배경음악들을 모두 FadeOut 시킨다.
            foreach ( MusicController control in m_List)
			{
                if (control != this)
                {
                    control.FadeOut(ScriptableSingleTon<MusicSettingAsset>.Instance.m_FadeOutTime);
                }
            }

            //load from fields
			if (m_AudioSource != null)
			{
				m_Audio = new GameObject(m_AudioSource.name).AddComponent<AudioSource>();
				m_Audio.clip = m_AudioSource;
				m_Audio.loop = true;
				m_Audio.Play();
				gameObject.name = "MusicController_" + m_MusicName + "(Clip Play)";
			}
			//load object path
			else
			{
				//load resource path
				while (!Singleton<ObjectFactory>.Instance.IsOK) {
					yield return null;
				}
				string path = Strings.GetResourcePath(Strings.Path.Music, m_MusicName);
				m_Audio = Singleton<ObjectFactory>.Instance.CreateGameObject(path).GetComponent<AudioSource>();
				gameObject.name = "MusicController_" + m_MusicName;
			}
			//기본은 값을 0으로 설정하고
			m_Audio.volume = 0f;
			m_Audio.transform.SetParent(this.transform);
			FadeIn(ScriptableSingleTon<MusicSettingAsset>.Instance.m_FadeInTime);


			if (m_List.Contains(this) == false)
            {
                m_List.Add(this);
            }
        }
	}

    void FadeIn(float _Time)
    {
        // Cancelling any tween on this object keeps a running fade-out from fighting the new
        // fade-in.
        LeanTween.cancel(gameObject);
        // The target is m_Volume times the user's bgm volume; for example, 0.8 × 0.5 gives 0.4.
        LeanTween.value(gameObject, m_Audio.volume, m_Volume * SettingManager.Inst.bgmVolume, _Time).setOnUpdate((float vol) =>
        {
            m_Audio.volume = vol;
        }).setOnComplete(() =>
        {

        });
    }

    void FadeOut(float _Time)
    {
        if (m_Audio != null)
        {
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, m_Audio.volume, 0f, _Time).setOnUpdate((float vol) =>
            {
                m_Audio.volume = vol;
            }).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

	void OnDestroy()
	{
        if (m_Audio != null)
        {
            DestroyObject(m_Audio.gameObject);
		}
        m_List.Remove(this);
    }


    public static MusicController Create( string _musicName, float vol = 1.0f )
    {
        // The name and volume are set before Start runs, so StartRoutine sees them.
        var newMusicController = new GameObject().AddComponent< MusicController >();
        newMusicController.m_MusicName = _musicName;
        newMusicController.m_Volume = vol;

        return newMusicController;
    }

}
