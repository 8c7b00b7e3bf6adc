/*
 * Plays a two-stage LeanTween animation on a text label. It first moves the label from
 * startPosition.y to 0 over timeMove, then from 0 to endPosition.y over timeFadeOutStart while
 * fading it out. At the end it destroys the object and removes it from the optional list. Awake
 * must run before Init, since Init writes to the Text component that Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UITextRisingEffect : MonoBehaviour
{
    public float timeWait = 0f;
    public float timeMove;
    public float timeFadeOutStart;
    public Vector3 startPosition;
    public Vector3 endPosition;
    Text uiText;
    float timeFadeOut;
    RectTransform _thisRectTransform;
    public float addPostionY = 0f;
    Action endCB;
    private List<GameObject> _targetList = null;

    public void Init(string strText, List<GameObject> targetList = null)
    {
        uiText.text = strText;
        timeFadeOut = timeWait + timeMove - timeFadeOutStart;
        _thisRectTransform = GetComponent<RectTransform>();
        _thisRectTransform.anchoredPosition = startPosition;
        _targetList = targetList;
        LeanTween.value(gameObject, startPosition.y, 0, timeMove).
            setOnUpdateRatio((float arg1, float arg2) =>
            {
                // Each tweened value is offset by addPostionY.
                gameObject.transform.SetLocalPosY(addPostionY + arg1);
            }).
            setOnComplete(() =>
            {
                LeanTween.value(gameObject, 0f, endPosition.y, timeFadeOutStart).
                setOnUpdateRatio((float arg1, float arg2) =>
                {
                    gameObject.transform.SetLocalPosY(addPostionY + arg1);
                    // Alpha is 1 minus the tween ratio minus addPostionY / endPosition.y. With an
                    // addPostionY of 0, it is 0.5 halfway through.
                    uiText.canvasRenderer.SetAlpha(1f - (arg2) - (addPostionY / endPosition.y));
                }).
                setOnComplete(() =>
                {
                    ObjectFactory.SafeDestroy(gameObject);
                    if (_targetList != null)
                    {
                        _targetList.Remove(gameObject);
                    }
                });
            });
    }
    void Awake()
    {
        uiText = gameObject.GetComponent<Text>();
        uiText.text = string.Empty;
    }
}
