using static LDHandler;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 캐릭터 캐시 데이터
/// </summary>
public class CharacterCache : Singleton<CharacterCache>
{
    private Dictionary<int, SpineData> m_Caches = new Dictionary<int, SpineData>();
    
    /// <summary>
    /// 캐릭터 스파인 액터 생성
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_User"></param>
    /// <param name="_charData"></param>
    /// <returns></returns>
    public T CreateSpineActor<T>(User _User, CharacterInfo _charData) where T : SpineActor
    {
        T act = default(T);
        CharacterInfo charData;
        // Returns null when the user does not own the character; only owned characters get an
        // actor.
        if(_User.Characters.TryGetValue(_charData.id, out charData))   //보유하고 있는 캐릭터만 써준다.
        {
            if(m_Caches.ContainsKey(_charData.id))
            {
                //캐시된 캐릭터는 그대로 돌려준다.
                var spData = m_Caches[_charData.id];
                // The cached object is activated before the factory uses it, since recall leaves
                // it inactive.
                spData.gameObject.SetActive(true);
                act = Singleton<ObjectFactory>.Instance.CreateSpineActor<T>(spData);
                // Appends the unit name, so the actor's name grows by one suffix on each reuse.
                act.name += "." + _charData.UnitName;
            }
            else
            {
                //캐시되지 않은 캐릭터도 그냥 돌려준다.
                act = Singleton<ObjectFactory>.Instance.CreateSpineActor<T>(_charData);
            }
        }
        return act;
    }


    /// <summary>
    /// 캐릭터를 다시 가져온다.
    /// </summary>
    /// <param name="_charData">회수될 캐릭터Id</param>
    public void RecallCharacter(CharacterInfo _charData)
    {
        if (m_Caches.ContainsKey(_charData.id))
        {
            var spData = m_Caches[_charData.id];
            if (spData != null)
            {
                // Detaches the cached object from whatever parent it was given while in use.
                spData.transform.SetParent(null);
                spData.Shadow.SetActive(true);
                // Restores the shadow and full alpha so the next reuse starts visible.
                spData.SkelAni.skeleton.A = 1;
                spData.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 캐릭터들을 다시 가져오기 위한 준비 작업
    /// </summary>
    public void PrepareRecall()
    {
        // Moves every cached object under this singleton's transform. Unlike the recall loops
        // there is no null check here, so every entry must be non-null.
        foreach(var kv in m_Caches)
        {
            var spData = kv.Value;
            spData.transform.SetParent(this.transform);
        }
    }

    /// <summary>
    /// Lobby에서 보유하고 있던 캐시된 캐릭터들을 회수한다.
    /// </summary>
    public void ReCallCacheCharacters()
    {
        // Same reset as RecallCharacter, but for every cache entry and without changing parents.
        foreach (var cache in m_Caches)
        {
            var spData = cache.Value;
            if (spData != null)
            {
                spData.Shadow.SetActive(true);
                spData.SkelAni.skeleton.A = 1;
                spData.gameObject.SetActive(false);
            }
        }
    }
}
