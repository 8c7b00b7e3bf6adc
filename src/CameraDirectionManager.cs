/*
 * Runs the scene-wide camera effects: full-screen white fades, a tinted backdrop behind chosen
 * actors, coloured foreground blinks, screen shake, focus and unfocus zooms, and animated moves
 * into battle or board scenes. Awake makes three overlay sprites from one resource. The coroutines
 * show and hide these sprites and drive them with LeanTween tweens, either on a sprite or on the
 * main camera's GameObject. They wait by polling LeanTween.isTweening on that object, so
 * cancelling camera tweens in Focus or UnFocus stops every tween on the camera. DirectionBG_FadeIn
 * and DirectionBG_FadeOut work as a pair around the shared m_DirectionFading flag and actor list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraDirectionManager : Singleton<CameraDirectionManager> {
    public enum DirectionType
    {
        None = 0,
        ToBattle,
    }
    private DirectionType m_CurrentDirectionType = DirectionType.None;
    /// <summary>
    /// Full-screen white cover used by FadeIn, FadeOut and ToBattle. While it is enabled,
    /// LateUpdate keeps it one unit in front of the camera.
    /// </summary>
    private SpriteRenderer m_WhiteSpriteRenderer = null;
    /// <summary>
    /// Tinted backdrop on the DirectionObject layer, drawn at Default sorting order 0. Whether it
    /// is enabled is what IsDirectionFadeOuting reports.
    /// </summary>
    private SpriteRenderer m_DirectionBackBGRenderer = null;
    /// <summary>
    /// Blink overlay on the UIEffect layer at UI sorting order 100, so it draws above the white
    /// cover, which keeps the default order.
    /// </summary>
    private SpriteRenderer m_BlinkFGRenderer = null;
    /// <summary>
    /// Handle of the latest BlinkFG coroutine, kept so BlinkCancel can stop it.
    /// </summary>
    private Coroutine m_BlinkRoutine = null;

    /// <summary>
    /// Follow target. When it is set and no camera tween is running, LateUpdate eases the camera
    /// toward it. Focus(Vector3) clears it, and IsFocusing counts it as focused.
    /// </summary>
    private Transform m_Target = null;
    /// <summary>
    /// Zero means no saved camera state. A nonzero value is the orthographic size Focus recorded
    /// before zooming, and it is paired with m_SavePos.
    /// </summary>
    private float m_SaveCameraSize = 0;
    private Vector3 m_SavePos;
    /// <summary>
    /// Height added to the followed target's y so the camera centres above its root. It comes from
    /// the distance to the actor's "center" node.
    /// </summary>
    private float m_OffsetHeight = 0;

    /// <summary>
    /// Actors whose layers DirectionBG_FadeIn changed. The fade-out completion restores their
    /// layers and then empties the list.
    /// </summary>
    private List<SpineActor> m_DirectActorList = new List<SpineActor>();
    /// <summary>
    /// Set when a backdrop fade-in starts and cleared only when a fade-out completes. While it is
    /// set, another fade-in is refused.
    /// </summary>
    private bool m_DirectionFading = false;

    //카메라 포커싱 관련
    private Transform m_FocusTarget = null;
    /// <summary>
    /// Focus duration and time elapsed so far. LateUpdate divides the second by the first to get
    /// the blend between m_CameraFocusStartPos and the target.
    /// </summary>
    private float m_FocusTime = 0;
    private float m_ElapseTime = 0;
    private Vector3 m_CameraFocusStartPos;
    /// <summary>
    /// True while the restore tweens started by UnFocus are running, so repeated UnFocus calls
    /// don't restart them.
    /// </summary>
    private bool m_UnFocusing = false;
    public Camera ControlCamera
    {
        // Reads Camera.main on every access, so all effects act on whichever camera is main at
        // that moment.
        get
        {
            return Camera.main;
        }
    }

    public bool DirectionFading { get { return m_DirectionFading; } }

    protected override void Awake()
    {
        base.Awake();
        // All three overlays are copies of one WhiteSprite resource. They differ only in name,
        // layer and sorting, and each starts disabled.
        var resource = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>("WhiteSprite", false);
        var obj = Instantiate(resource);
        obj.name = "WhiteSprite";
        gameObject.SetChild(obj);
        m_WhiteSpriteRenderer = obj.GetComponent<SpriteRenderer>();
        m_WhiteSpriteRenderer.sortingLayerName = "UI";
        m_WhiteSpriteRenderer.enabled = false;

        obj = Instantiate(resource);
        obj.name = "DirectionBackBG";
        obj.SetLayerAll("DirectionObject");
        gameObject.SetChild(obj);
        m_DirectionBackBGRenderer = obj.GetComponent<SpriteRenderer>();
        m_DirectionBackBGRenderer.sortingLayerName = "Default";
        m_DirectionBackBGRenderer.sortingOrder = 0;
        m_DirectionBackBGRenderer.enabled = false;

        obj = Instantiate(resource);
        obj.name = "BlinkFG";
        obj.SetLayerAll("UIEffect");
        gameObject.SetChild(obj);
        m_BlinkFGRenderer = obj.GetComponent<SpriteRenderer>();
        m_BlinkFGRenderer.sortingLayerName = "UI";
        m_BlinkFGRenderer.sortingOrder = 100;
        m_BlinkFGRenderer.enabled = false;
    }

  

    /// <summary>
    /// Callers can yield the returned Coroutine to wait until the screen is fully white.
    /// </summary>
    public Coroutine FadeOut(float _time, LeanTweenType _type= LeanTweenType.linear)
    {
        return StartCoroutine(FadeOutRoutine(_time, _type));
    }

    public Coroutine FadeIn(float _time, LeanTweenType _type = LeanTweenType.linear)
    {
        return StartCoroutine(FadeInRoutine(_time, _type));
    }

    IEnumerator FadeOutRoutine(float _time, LeanTweenType _eType = LeanTweenType.linear)
    {
        // Vector3.forward puts the sprite one unit along +z from the camera, so it sits just past
        // the camera where it can cover the view.
        m_WhiteSpriteRenderer.transform.position = ControlCamera.transform.position + Vector3.forward;
        m_WhiteSpriteRenderer.enabled = true;
        m_WhiteSpriteRenderer.color = new Color(1f, 1f, 1f, 0f);
        // Tweens from transparent to opaque white. The sprite stays enabled and opaque afterwards,
        // so the screen stays white until FadeIn runs.
        var tweenData = LeanTween.value(m_WhiteSpriteRenderer.gameObject, new Color(1f, 1f, 1f, 0f), Color.white, _time).setOnUpdate((Color col) =>
        {
            m_WhiteSpriteRenderer.color = col;
        });
        // Ends only when no tween remains on the sprite's GameObject.
        while(LeanTween.isTweening(m_WhiteSpriteRenderer.gameObject))
        {
            yield return null;
        }
    }

    IEnumerator FadeInRoutine(float _time, LeanTweenType _eType = LeanTweenType.linear)
    {
        m_WhiteSpriteRenderer.transform.position = ControlCamera.transform.position + Vector3.forward;
        m_WhiteSpriteRenderer.enabled = true;
        m_WhiteSpriteRenderer.color = Color.white;
        var tweenData = LeanTween.value(m_WhiteSpriteRenderer.gameObject, Color.white, new Color(1f, 1f, 1f, 0f), _time).setOnUpdate((Color col) =>
        {
            m_WhiteSpriteRenderer.color = col;
        });
        while (LeanTween.isTweening(m_WhiteSpriteRenderer.gameObject))
        {
            yield return null;
        }
        // The sprite is hidden only after the alpha reaches zero.
        m_WhiteSpriteRenderer.enabled = false;
    }

    public void Shake(int _numberofShake, Vector3 _ShakeAmount, Vector3 _RotationAmount, float _Distance, float _Speed, float _DecayRate)
    {
        // The CameraShake component is added to the camera the first time it is needed and reused
        // after that.
        var cameraObj = ControlCamera.gameObject.GetOrAddComponent<Thinksquirrel.CShake.CameraShake>();
        cameraObj.Shake(Thinksquirrel.CShake.CameraShake.ShakeType.CameraMatrix,   // Required: Transform shake or camera matrix shake
                _numberofShake,                                                    // Required: Number of shakes
                _ShakeAmount,                                                      // Required: Maximum amount to shake
                 _RotationAmount,                                                  // Maximum shake rotation amount. This is optional
                 _Distance,                                                        // Distance at which to stop shaking
                 _Speed,                                                           // Approximate speed at which shake occurs
                 _DecayRate,                                                       // The rate at which to decay to value of 0 per second, or 1 to not decay at all
                 1.0f,                                                             // Falloff value. With a standard (quadratic) 3D falloff curve, use 2.0f for linear falloff, or 1.0f for no falloff. Any falloff must be greater than zero.
                 true                                                              // Bias indicating whether shake bound should be biased towards this object's position
           );
      
    }

    public bool IsShaking()
    {
        // This also adds the component when it is missing, so it can be queried before any shake
        // has started.
        var cameraObj = ControlCamera.gameObject.GetOrAddComponent<Thinksquirrel.CShake.CameraShake>();
        return cameraObj.IsShaking();
    }

    public Coroutine ToBattle(Vector3 _targetPos, string _loadBattleSceneName, float _time, int _qualitySteps = 0, float _MinVelocity = 0, float _MaxVelocity = 10, float _MotionScale = 1000)
    {
        return StartCoroutine(ToBattleRoutine(_targetPos, _loadBattleSceneName, _time, _qualitySteps, _MinVelocity ,_MaxVelocity,_MotionScale));
    }

    IEnumerator ToBattleRoutine(Vector3 _targetPos, string _loadBattleSceneName, float _time, int _qualitySteps = 0, float _MinVelocity = 0, float _MaxVelocity = 10, float _MotionScale = 1000)
    {
        // Hides the object named "Scene" at once, before the transition starts.
        var go = GameObject.Find("Scene");
        if (go != null)
        {
            go.SetActive(false);
        }

        AsyncOperation op = null;
        if (!string.IsNullOrEmpty(_loadBattleSceneName))
        {
            // The battle scene loads in the background but does not activate until the transition
            // finishes at the end of this routine.
            op = SceneManager.LoadSceneAsync(_loadBattleSceneName);
            op.allowSceneActivation = false;
        }

        var moveTime = _time;
        // Only x and y are tweened, so the camera keeps its z.
        LeanTween.moveX(ControlCamera.gameObject, _targetPos.x, moveTime);
        LeanTween.moveY(ControlCamera.gameObject, _targetPos.y, moveTime);

        float size = ControlCamera.orthographicSize;
        // Zooms in to a fifth of the current size; for example, 5 becomes 1.
        float toSize = size * 0.2f;
        LeanTween.value(ControlCamera.gameObject, size, toSize, moveTime).setOnUpdate((float x) => { ControlCamera.orthographicSize = x; });

        var cam = ControlCamera;
        // Rolls the camera from 1 degree to 24 degrees per second of _time, cast to an int. For
        // example, a _time of 1.5 ends at 36 degrees.
        LeanTween.value(cam.gameObject, 1f, (int)(24f * _time), moveTime).setOnUpdate((float x) => { cam.transform.localEulerAngles = new Vector3(0, 0, x); });

        // When the camera has a BlurOptimized component, its settings are reset and then tweened
        // with easeInExpo. The blur size goes from 0 to 3 and iterations follow as (int)(size +
        // 1), from 1 up to 4.
        var blur = ControlCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        if(blur != null)
        {
            blur.enabled = false;
            blur.blurIterations = 1;
            blur.blurSize = 0f;
            blur.downsample = 0;
            LeanTween.value(cam.gameObject, 0f, 3f, moveTime).setEase(LeanTweenType.easeInExpo).setOnUpdate((float x)
            => {
                blur.blurSize =  x;
                blur.blurIterations = (int)(x + 1); 
            });
        }
        // The white fade lasts the same moveTime. Waiting on it and then on the camera tweens
        // covers the move, zoom, roll and blur together.
        yield return FadeOut(moveTime, LeanTweenType.linear);

        while (LeanTween.isTweening(cam.gameObject))
        {
            yield return null;
        }

        // OnPreProcessNewScene is called before the loaded scene is activated.
        Singleton<GameSceneManager>.Instance.OnPreProcessNewScene();

        // With no scene name there is nothing to activate, and the camera keeps its zoomed, rolled
        // transform.
        if (op != null)
        {
            op.allowSceneActivation = true;
        }
    }

    public Coroutine ToBoard(string _loadSceneName, float _time)
    {
        return StartCoroutine(ToBoardRoutine(_loadSceneName, _time));
    }
    
    IEnumerator ToBoardRoutine(string _loadSceneName, float _time)
    {
        var go = GameObject.Find("Scene");
        if (go != null)
        {
            go.SetActive(false);
        }

        AsyncOperation op = null;
        // With an empty name the routine only hides "Scene" and ends without waiting.
        if (!string.IsNullOrEmpty(_loadSceneName))
        {
            op = SceneManager.LoadSceneAsync(_loadSceneName);
            op.allowSceneActivation = false;

            // The scene loads during this fixed delay and activates after it ends.
            yield return new WaitForSeconds(_time);

            Singleton<GameSceneManager>.Instance.OnPreProcessNewScene();

            op.allowSceneActivation = true;
        }
    }

    public bool IsDirectionFadeOuting()
    {
        // True from the start of a backdrop fade-in until its fade-out completes, including while
        // the fade-out is running.
        return m_DirectionBackBGRenderer.enabled;
    }


    public Coroutine DirectionBG_FadeIn(Color _targetColor, float _fadeTime, List<SpineActor> _DireciontActors)
    {
        return StartCoroutine(DirectionBG_FadInRoutine(_targetColor, _fadeTime, _DireciontActors));
    }

    IEnumerator DirectionBG_FadInRoutine(Color _targetColor, float _fadeTime, List<SpineActor> _DireciontActors)
    {
        // Refuses while an earlier fade-in has not been matched by a completed fade-out. The
        // returned coroutine then ends at once.
        if (m_DirectionFading)
        {
            Debug.LogWarning("Direction Fade in Error.... already fading");
            yield break;
        }

        m_DirectionFading = true;
        if (_DireciontActors != null && _DireciontActors.Count > 0)
        {
            foreach (var actor in _DireciontActors)
            {
                // Duplicates are skipped, so each actor's layer is changed and later restored only
                // once.
                if (!m_DirectActorList.Contains(actor))
                {
                    actor.SetDirectionLayerInfo();
                    m_DirectActorList.Add(actor);
                }
            }
        }

        VFX.DontstickyEffect.SetDirectionLayerInfo();

        m_DirectionBackBGRenderer.enabled = true;
        // The incoming alpha is ignored. The backdrop always starts from the target RGB at alpha 0
        // and tweens to alpha 1; for example, (0,0,0,0.5) fades black from 0 to 1.
        _targetColor.a = 0;
        m_DirectionBackBGRenderer.color = _targetColor;
        _targetColor.a = 1f;
        Color color = _targetColor;
        // Clears any earlier tween on the backdrop so only this fade writes its colour.
        LeanTween.cancel(m_DirectionBackBGRenderer.gameObject);
        LeanTween.value(m_DirectionBackBGRenderer.gameObject, m_DirectionBackBGRenderer.color, color, _fadeTime).setOnUpdate((Color val) =>
        {
            m_DirectionBackBGRenderer.color = val;
        });

        while (LeanTween.isTweening(m_DirectionBackBGRenderer.gameObject))
        {
            yield return null;
        }
    }

    public Coroutine DirectionBG_FadeOut(float _fadeTime, System.Action _endCallback = null)
    {
        return StartCoroutine(DirectionBG_FadOutRoutine(_fadeTime,_endCallback));
    }
    IEnumerator DirectionBG_FadOutRoutine(float _fadeTime,System.Action _endCallback
        )
    {
        // This only logs a warning; the fade-out still runs.
        if (!m_DirectionFading)
        {
            Debug.LogWarning("Direction Fade Out Error.... have no fading");
        }

        // Keeps the current RGB and tweens only the alpha to 0, starting from whatever colour a
        // cancelled fade-in had reached.
        var color = m_DirectionBackBGRenderer.color;
        color.a = 0f;
        LeanTween.cancel(m_DirectionBackBGRenderer.gameObject);
        LeanTween.value(m_DirectionBackBGRenderer.gameObject, m_DirectionBackBGRenderer.color, color, _fadeTime).setOnUpdate((Color val) =>
        {
            m_DirectionBackBGRenderer.color = val;
        }).setOnComplete(() =>
        {
            // On completion the backdrop is hidden and the callback runs before the actor and
            // effect layers are restored. The callback therefore still sees actors on their
            // direction layers.
            m_DirectionBackBGRenderer.enabled = false;
            if(_endCallback !=null)
            {
                _endCallback();
            }

            if (m_DirectActorList.Count > 0)
            {
                foreach (var actor in m_DirectActorList)
                {
                    // Null entries, such as destroyed actors, are skipped but still removed by
                    // Clear.
                    if (actor != null)
                    {
                        actor.RestoreDirectionLayerInfo();
                    }

                }

                m_DirectActorList.Clear();
            }
            // Effect layers are restored only when a fade-in had changed them, which is shown by
            // the flag.
            if (m_DirectionFading)
            {
                VFX.DontstickyEffect.RestoreDirectionLayerInfo();
            }
            m_DirectionFading = false;
        });
        while (LeanTween.isTweening(m_DirectionBackBGRenderer.gameObject))
        {
            yield return null;
        }
    }
    
    public void BlinkCancel()
    {
        // Cancelling the blink tweens also ends any isTweening wait in a running
        // BlinkFGSubRoutine.
        m_BlinkFGRenderer.enabled = false;
        LeanTween.cancel(m_BlinkFGRenderer.gameObject);
        if (m_BlinkRoutine != null)
        {
            StopCoroutine(m_BlinkRoutine);
            m_BlinkRoutine = null;
        }
        StopCoroutine("BlinkFG");
        StopCoroutine("BlinkFGRoutine");
        StopCoroutine("BlinkFGSubRoutine");
    }

    public Coroutine BlinkFG(Color _blinkColor, float _fadeInTime, float _keepTime, float _fadeOutTime, int _repeatCount, float _GapTime)
    {
        m_BlinkRoutine = StartCoroutine(BlinkFGRoutine(_blinkColor, _fadeInTime, _keepTime, _fadeOutTime,  _repeatCount,  _GapTime));
        return m_BlinkRoutine;
    }

    IEnumerator BlinkFGRoutine(Color _blinkColor, float _fadeInTime, float _keepTime, float _fadeOutTime, int _repeatCount, float _GapTime)
    {
        int i = 0;
        // A _repeatCount of 0 or less shows nothing.
        while (_repeatCount > i)
        {
            yield return StartCoroutine(BlinkFGSubRoutine(_blinkColor, _fadeInTime, _keepTime, _fadeOutTime));
            // The gap falls only between blinks. For example, 3 repeats with a 0.5 s gap wait
            // twice, with no wait after the last blink.
            if ((i + 1) < _repeatCount && _GapTime > 0)
            {
                yield return new WaitForSeconds(_GapTime);
            }
            ++i;
        }
    }

    IEnumerator BlinkFGSubRoutine(Color _blinkColor, float _fadeInTime, float _keepTime, float _fadeOutTime)
    {
        m_BlinkFGRenderer.enabled = true;

        var sourceColor = _blinkColor;
        sourceColor.a = 0;
        m_BlinkFGRenderer.color = sourceColor;
        var targetColor = _blinkColor;
        targetColor.a = 1f;
        // Fades in, then the completion callback starts a second tween that holds for _keepTime
        // (as a delay) and fades back out before hiding the overlay.
        LeanTween.value(m_BlinkFGRenderer.gameObject, sourceColor, targetColor, _fadeInTime).setOnUpdate((Color val) =>
        {
            m_BlinkFGRenderer.color = val;
        }).setOnComplete(() =>
        {
            LeanTween.value(m_BlinkFGRenderer.gameObject, targetColor, sourceColor, _fadeOutTime).setDelay(_keepTime).setOnUpdate((Color val) =>
            {
                m_BlinkFGRenderer.color = val;
            }).setOnComplete(()=> 
            {
                m_BlinkFGRenderer.enabled = false;
            });
        });
        // Polls until the blink object has no tween left.
        while (LeanTween.isTweening(m_BlinkFGRenderer.gameObject))
        {
            yield return null;
        }
    }

    public void Focus(Vector3 targetPos, float _ZoomValue , float _time)
    {
        // Cancels every camera tween, including a running UnFocus. This is why m_UnFocusing is
        // reset here.
        LeanTween.cancel(ControlCamera.gameObject);
        m_UnFocusing = false;
        m_Target = null;
        m_OffsetHeight = 0;
        
        // The original state is saved only when nothing is saved, so chained focuses still return
        // to the pre-focus view.
        if (m_SaveCameraSize == 0)
        {
            m_SavePos = ControlCamera.transform.position;
            m_SaveCameraSize = ControlCamera.orthographicSize;
        }

        var startPos = ControlCamera.transform.position;
        LeanTween.value(ControlCamera.gameObject, 0f, 1f, _time).setOnUpdate((float floatVal) =>
        {
            // Blends only x and y from the start position; z stays as it was.
            var pos = Vector3.Lerp(startPos, targetPos, floatVal);
            pos.z = startPos.z;

            ControlCamera.transform.position = pos;
        });

        // Divides the current size by _ZoomValue; for example, size 5 with zoom 2 ends at 2.5.
        LeanTween.value(ControlCamera.gameObject, ControlCamera.orthographicSize, ControlCamera.orthographicSize / _ZoomValue, _time).setOnUpdate((float floatVal) =>
        {
            ControlCamera.orthographicSize = floatVal;
        });
    }

    public void Focus(SpineActor _target, float _ZoomValue, float _time)
    {
        // Focusing again on the current target is refused until UnFocus clears m_FocusTarget.
        if (m_FocusTarget == null || _target.transform != m_FocusTarget)
        {
            Debug.Log("Focus() call");
            LeanTween.cancel(ControlCamera.gameObject);
            m_UnFocusing = false;
            {
                if (m_SaveCameraSize == 0)
                {
                    m_SavePos = ControlCamera.transform.position;
                    m_SaveCameraSize = ControlCamera.orthographicSize;
                }
                
                m_FocusTarget = _target.transform;
                m_FocusTime = _time;
                m_ElapseTime = 0;
                m_CameraFocusStartPos = ControlCamera.transform.position;
                // If the actor has no "center" node, m_OffsetHeight keeps its previous value.
                Transform node = _target.FindNode("center");
                if(node != null)
                {
                    m_OffsetHeight = Vector3.Distance(_target.transform.position, node.position);
                }

                // Only the zoom is tweened here; LateUpdate moves the camera toward the target.
                LeanTween.value(ControlCamera.gameObject, ControlCamera.orthographicSize, ControlCamera.orthographicSize / _ZoomValue, _time).setOnUpdate((float floatVal) =>
                {
                    ControlCamera.orthographicSize = floatVal;
                });
            }
        }
        else
        {
            Debug.LogError("You have to Execute UnFocus()");
        }
    }
    void LateUpdate()
    {

        // Keeps the white cover in front of the camera while it moves, for example during
        // ToBattle.
        if (m_WhiteSpriteRenderer.enabled)
        {
            m_WhiteSpriteRenderer.transform.position = ControlCamera.transform.position + Vector3.forward;
        }

        if(m_Target != null && LeanTween.isTweening(ControlCamera.gameObject) == false)
        {
            var pos = m_Target.position;
            pos.y += m_OffsetHeight;
            // The blend factor is 50 times deltaTime, about 0.83 at 60 fps. Vector3.Lerp clamps it
            // to 1, so any frame longer than 0.02 s snaps the camera to the target.
            var tpos = Vector3.Lerp(ControlCamera.transform.position, pos, 50f * Time.deltaTime);
            tpos.z = ControlCamera.transform.position.z;
            ControlCamera.transform.position = tpos;
        }

        if (m_FocusTarget != null)
        {
            var pos = m_FocusTarget.position;
            pos.y += m_OffsetHeight;
            m_ElapseTime += Time.deltaTime;
            // Vector3.Lerp clamps the ratio, so after m_FocusTime the camera tracks the target
            // exactly each frame. A m_FocusTime of 0 gives an infinite ratio and snaps at once.
            var tpos = Vector3.Lerp(m_CameraFocusStartPos, pos, m_ElapseTime / m_FocusTime);
            tpos.z = m_CameraFocusStartPos.z;
            ControlCamera.transform.position = tpos;
        }
    }

    public bool IsFocusing()
    {
        // UnFocus zeroes m_SaveCameraSize when it starts, so this returns false during the unfocus
        // tween unless m_Target is set.
        if (m_SaveCameraSize != 0 || m_Target != null)
            return true;
        return false;
    }
    public void UnFocus(float _time)
    {
        Debug.Log("UnFocus() call");
        if (!m_UnFocusing)
        {
            // Stops LateUpdate from tracking the focus target.
            m_FocusTarget = null;
            if (m_SaveCameraSize != 0)
            {
                m_UnFocusing = true;
                LeanTween.cancel(ControlCamera.gameObject);
                // Restores the full saved position, including z, along with the saved size.
                LeanTween.move(ControlCamera.gameObject, m_SavePos, _time).setOnComplete(() => { m_SavePos = Vector3.zero; });
                LeanTween.value(ControlCamera.gameObject, ControlCamera.orthographicSize, m_SaveCameraSize, _time).setOnUpdate((float floatVal) =>
                {
                    ControlCamera.orthographicSize = floatVal;
                })
                .setOnComplete(() => {
                    m_SaveCameraSize = 0;
                    m_UnFocusing = false;
                });
                // Zeroed at once, not only when the tween completes. A Focus call during the
                // unfocus therefore saves the mid-transition position and size as its new
                // baseline.
                m_SaveCameraSize = 0;
            }
        }
    }

    public void ClearDirections(float _time)
    {
        // Uses one duration to undo any active focus and backdrop; each is touched only when it is
        // active.
        if (IsFocusing())
        {
            UnFocus(_time);
        }
        if (IsDirectionFadeOuting())
        {
            DirectionBG_FadeOut(_time,null);
        }
    }
}
