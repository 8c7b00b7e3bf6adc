/*
 * Base class for per-scene controllers. In Awake each scene's logic registers itself as
 * SceneLogicInfo.current and makes sure the alert, loading, line-notice and touch-effect managers
 * exist before the scene runs. Sprite atlases are cached by name on first request, so repeated
 * lookups in one atlas load it once. Clear empties that cache and recalls cached characters when
 * the object is destroyed. Start unloads unused assets, sizes the drag threshold from screen dpi
 * and hides the soft loading indicator. Update routes the Escape key to a scene-set callback or to
 * the default back action when nothing blocks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class SceneLogicInfo{
    /// <summary>
    /// Holds the most recently awakened scene logic, because each SceneLogic Awake overwrites it.
    /// </summary>
    public static ISceneLogic current { get; set; }
}

public class SceneLogic<T> : MonoSingle<T> , ISceneLogic where T : MonoBehaviour
{
    [SerializeField]
    public GameObject[] disableObjectForShop;

    public GameObject[] GetDisableObjectsForShop() { return disableObjectForShop; }

    [HideInInspector]
    public Action onTouchBackKey = null;
    [HideInInspector]
    public TouchEffectManager touchEffectManager;

    public void SetBackButtonCB(Action cb)
    {
        onTouchBackKey = cb;
    }

	public UIAnimationSetter[] uiAnimationSetters = null;
    protected bool isUIAnimationSetterRun = false;
    /// <summary>
    /// Maps an atlas name to its loaded sprites. It is filled lazily by GetSprite and GetSprites
    /// and emptied by Clear.
    /// </summary>
    public Dictionary<string, Sprite[]> spriteDic = new Dictionary<string, Sprite[]>();

    /// <summary>
    /// Centimeters per inch, used in Start to turn the touch-move setting into pixels.
    /// </summary>
    private float inchToCm = 2.54f;

    #region SpriteArrayFromAtlas
	public Sprite GetSprite(SpriteName _name){
        return GetSprite( _name.m_AtlasName, _name.m_SpriteName );
    }

    public Sprite GetSprite(string atlas, string sprite)
    {
        Sprite ret = null;
        // On a cache miss the atlas is loaded from the UI textures path joined with the atlas name
        // and stored before the lookup, so the next call for the same atlas skips loading.
        if (!spriteDic.ContainsKey(atlas))
        {
            Sprite[] sprites = Singleton<ObjectFactory>.Instance.LoadAtlas(Strings.Path.UITextures + "/" + atlas);
            spriteDic.Add(atlas, sprites);
            ret = GameExtendsMethod.GetSprite(spriteDic[atlas], atlas, sprite);
            return ret;
        }
        else
        {
            ret = GameExtendsMethod.GetSprite(spriteDic[atlas], atlas, sprite);
            return ret;
        }
    }


    /// <summary>
    /// Splits one combined string into atlas and sprite names with GameExtendsMethod, then goes
    /// through the cached lookup.
    /// </summary>
    public Sprite GetSprite(string str)
    {
        return GetSprite(GameExtendsMethod.GetAtlasName(str), GameExtendsMethod.GetSpriteName(str));
    }

    public Sprite[] GetSprites(string atlas)
    {
        Sprite[] ret = null;
        if (!spriteDic.ContainsKey(atlas))
        {
            Sprite[] sprites = Singleton<ObjectFactory>.Instance.LoadAtlas(Strings.Path.UITextures + "/" + atlas);
            spriteDic.Add(atlas, sprites);
                
            return spriteDic[atlas];
        }
        else
        {
            return spriteDic[atlas];
        }        
    }
    #endregion

    //새로운 씬으로 이동하기전에 공용적으로 사용해야할것.
    protected override void Awake()
    {
        base.Awake();

        SceneLogicInfo.current = this;

        if (AlertManager.inst == null)
        {
            GameObject newGo1 = new GameObject("AlertManager", new System.Type[] { typeof(AlertManager) });
        }

        if (LoadingManager.inst == null)
        {
            GameObject newGo2 = new GameObject("LoadingManager", new System.Type[] { typeof(LoadingManager) });
        }

        if (touchEffectManager == null)
        {
            GameObject TEM_go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TouchEffectManager);
            touchEffectManager = TEM_go.GetComponent<TouchEffectManager>();
        }
        

        if (LineNoticeManager.inst == null)
        {
            GameObject newGo3 = new GameObject("LineNoticeManager", new System.Type[] { typeof(LineNoticeManager) });
        }
    }

    /// <summary>
    /// Once the animations have run, this returns null without starting anything. The flag is set
    /// only after every setter has been shown.
    /// </summary>
    public Coroutine RunUIAnimationSetter()
    {
        if (isUIAnimationSetterRun) return null;
        return StartCoroutine(UIAnimationSetterRoutine());
    }

	IEnumerator UIAnimationSetterRoutine()
	{	
        yield return new AsyncOperation();
	    yield return new WaitForSeconds(0.1f);
		
		// uiAnimationSetters must be assigned. Each setter's ShowAnimation is called in array
		// order.
		foreach ( UIAnimationSetter setter in uiAnimationSetters )
			setter.ShowAnimation();

        isUIAnimationSetterRun = true;
	}

    protected virtual void Start()
    {
        Singleton<ObjectFactory>.Instance.UnloadUnusedAssets();
        CharacterCache cache = Singleton<CharacterCache>.Instance;

        //PixelDragThreshold
        if (UnityEngine.EventSystems.EventSystem.current != null)
        {
            // Worked example: a setting of 1 at 330 dpi gives 330 / 2.54 ≈ 129.9, truncated to 129
            // pixels, so the setting is treated as centimeters.
            UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = (int)((GameSetting.Inst.IgnoreRangeTouchMove * Screen.dpi) / inchToCm);
        }

        // LoadingManager.inst is used without a check because Awake created it if it was missing.
        LoadingManager.inst.HideSoftLoading();
    }

    public virtual void LoadSceneLevel(string SceneName)
    {
        Singleton<GameSceneManager>.Instance.LoadSceneLevel( SceneName );
    }

    /// <summary>
    /// OnDestroy calls this, so the sprite cache and cached characters are released with the scene.
    /// </summary>
    public void Clear()
    {
        spriteDic.Clear();

        if (Singleton<CharacterCache>.IsExist())
        {
            Singleton<CharacterCache>.Instance.ReCallCacheCharacters();
        }
    }

    protected virtual void OnDestroy()
    {
        Clear();
    }
    
    [HideInInspector]
    public bool isUseBackButton = true;

    protected virtual void Update()
    {
        // Escape must be pressed this frame with no loading screen showing, the back button
        // enabled for this scene, and isUseNetwork and isRunSubTutorial both false.
        if (Input.GetKeyDown(KeyCode.Escape)
            && !LoadingManager.inst.IsShowingLoading()
            && isUseBackButton
            && !GameDataManager.inst.isUseNetwork
            && !GameDataManager.inst.isRunSubTutorial
        )
        {
            // Even then, the key is ignored until the tutorial is cleared and during a PvP battle.
            // Otherwise a callback set by SetBackButtonCB takes priority over the default back
            // handler.
            if (!Singleton<TutorialManager>.Instance.isClearTutorial) return;
            if (MonoSingle<BattleLogic>.mThis != null && MonoSingle<BattleLogic>.mThis.isPvpBattle()) return;
            if (onTouchBackKey != null)
            {
                onTouchBackKey();
                
            } else {
                GameDataManager.inst.DefaultBackButtonCB();
            }
        }
    }
}
