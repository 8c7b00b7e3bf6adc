/*
 * Shows each configured splash image in order, holding it for its own delay, and then loads the
 * next scene; an empty list skips straight to that scene. Start triggers the sequence, and PlayCI
 * walks the list by starting itself again for each next index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CILogic : SceneLogic<CILogic>
{
    //下个场景的名字
    [SerializeField]
    private string nextSceneName;
    //CI的图片
    [SerializeField]
    private Image CIImage;

    [System.Serializable]
    public class CI
    {
        public float delayTime;
        public string downloadTexPath;
        public Sprite sprite;
    }

    [SerializeField]
    private List<CI> CIList = new List<CI>();
    
    /// <summary>
    /// 初始化场景
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //定时要展示的图片
        showedSceneBeginAnimation();
    }

    /// <summary>
    /// 初始化展示事件
    /// </summary>
    public void showedSceneBeginAnimation()
    {
        if (CIList.Count == 0)
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel(nextSceneName);
            return;
        }

        // The string form of StartCoroutine passes its single argument, 0, as the start index.
        StartCoroutine("PlayCI", 0);
    }

    /// <summary>
    /// 播放CI
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayCI(int index)
    {
        CIImage.sprite = CIList[index].sprite;
        yield return new WaitForSeconds(CIList[index].delayTime);
        // With three entries, index 2 fails this test, so the scene loads after that image's
        // delay.
        if (index + 1 < CIList.Count)
        {
            // Yielding the nested coroutine nests one coroutine per remaining entry.
            yield return StartCoroutine("PlayCI", index + 1);
        }
        else
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel(nextSceneName);
        }
    }

    /// <summary>
    /// Removes itself from the event, so a subscribed handler runs only once.
    /// </summary>
    private void onGlobalInitialized()
    {
        Global.Inst.evtGlobalInitialized -= onGlobalInitialized;
    }
}
