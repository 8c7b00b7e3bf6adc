/*
 * Base for UI managers that need a target canvas. FindForegoundCanvas picks and caches the active
 * canvas on a given sorting layer, and creates popup or alert canvases from prefabs when none
 * exists. DisableOtherCanvases hides the objects the scene lists for the shop and remembers them,
 * so that EnableOtherCanvases can turn the same ones back on; call the two as a pair.
 */
using System;
using UnityEngine;

public class _Manager : _UI
{
    /// <summary>
    /// Names are matched against Canvas.sortingLayerName through ToString, so each name must equal
    /// a sorting layer name exactly.
    /// </summary>
    public enum CanvasType
    {
        BackgroundUI = 0,
        BackGroundBG,
        Default,
        GameObject,
        Shadow,
        Actor,
        ForeGroundBG,
        UI,
        PopupUI,
        AlertUI,
    }

    protected Canvas[] canvases;
    protected Canvas canvas_;
    protected GameObject[] _disableObjectsForShop;

    protected void DisableOtherCanvases(ISceneLogic scene)
    {
        _disableObjectsForShop = scene.GetDisableObjectsForShop();
        if (_disableObjectsForShop != null && _disableObjectsForShop.Length > 0)
        {
            for (int i = 0; i < _disableObjectsForShop.Length; ++i)
            {
                _disableObjectsForShop[i].gameObject.SetActive(false);
            }
        }
    }

    protected void EnableOtherCanvases()
    {
        if (_disableObjectsForShop != null && _disableObjectsForShop.Length > 0)
        {
            for (int i = 0; i < _disableObjectsForShop.Length; ++i)
            {
                _disableObjectsForShop[i].gameObject.SetActive(true);
            }
        }
    }

    protected void FindForegoundCanvas(CanvasType type)
    {
        try
        {
            // Once a canvas is cached, later calls return at once and keep it, even when a
            // different type is asked for.
            if (canvas_ != null)
            {
                return;
            }

            if (canvases == null)
            {
                // The scene's canvas list is gathered once and reused on later calls.
                canvases = FindObjectsOfType(typeof(Canvas)) as Canvas[];
            }

            for (int i = 0; i < canvases.Length; ++i)
            {
                if (canvases[i].sortingLayerName == type.ToString())
                {
                    if (!canvases[i].isActiveAndEnabled)
                        continue;

                    if (canvas_ == null)
                    {
                        canvas_ = canvases[i];
                        continue;
                    }
                    else if (canvas_.sortingOrder < canvases[i].sortingOrder)
                    {
                        canvas_ = canvases[i];
                        continue;
                    }
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogError("FindForegoundCanvas error");
            Debug.LogException(e);
        }

        if (canvas_ != null)
        {
            return;
        }

        // A search that found nothing reaches this point, including one cut short by an exception.
        if (type == CanvasType.PopupUI)
        {
            var go = ObjectFactory.Instance.CreateGameObject(Strings.Path.PopupUICanvasPrefab);
            canvas_ = go.GetComponentInChildren<Canvas>();
        }
       else if (type == CanvasType.AlertUI)
        {
            var go = ObjectFactory.Instance.CreateGameObject(Strings.Path.AlertUICanvasPrefab);
            canvas_ = go.GetComponentInChildren<Canvas>();
            // The alert canvas survives scene loads; the popup canvas does not.
            DontDestroyOnLoad(go);
        }
        else
        {
            Debug.LogError("Not Found " + type.ToString() + " Canvas");
        }
    }
}
