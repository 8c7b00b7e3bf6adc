/*
 * Drives the dice power gauge as a scene-wide singleton that starts hidden. InitDice picks the
 * value range, marker sprite and dice prefab for a mode, and StartDice shows the gauge and sets it
 * moving. Update sweeps the fill back and forth between minGauge and 1, and StopDice freezes it
 * and returns the fill. During the tutorial, Update also watches the sweep and pauses it inside
 * set windows to advance tutorial steps. InitDice must run before DiceRoll, which plays the roll
 * on the dice it created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiceGauge : MonoSingle<DiceGauge>
{
    [SerializeField] private Text minText;
    [SerializeField] private Text maxText;
    [SerializeField] private Image gauge;

    [SerializeField] private Transform m_DicePos;
    [SerializeField] private Image m_MarkerManage;

    [SerializeField]
    private List<Sprite> m_GagueFrames = new List<Sprite>();

    private float m_Speeed;
    private DiceMode m_DiceMode;

    [SerializeField]
    private DiceLightControl m_LightControl;

    private Dice m_Dice;

    float gaugeFillAmount;
    float minGauge;
    float upDown;
    bool isStarted;
    bool isTutorialStop;
    bool isMoveRight;
    bool isMoveLeft;

    private void Start()
    {
        
    }

    

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }

    public void InitDice( _Datatable.Dice _data , DiceMode _Mode )
    {
        m_DiceMode = _Mode;

        if (m_Dice != null)
        {
            // Only one dice model exists under m_DicePos at a time; the previous one is destroyed
            // before the new prefab is created.
            Destroy(m_Dice.gameObject);
        }

        int minn = 0;
        int maxx = 0;
        string diceName = "";
        switch( _Mode )
        {
            case DiceMode.DICE_4:
                minn = 1;
                maxx = 4;
                // marker manage 이미지 
                m_MarkerManage.sprite = m_GagueFrames[0];
                diceName = _data.d4Prefab;
                break;
            case DiceMode.DICE_4x2:
                minn = 1;
                maxx = 8;
                // marker manage 이미지 
                m_MarkerManage.sprite = m_GagueFrames[2];
                diceName = _data.d8Prefab;
                break;
            case DiceMode.DICE_6:
            default:
                minn = 1;
                maxx = 6;
                // marker manage 이미지 
                m_MarkerManage.sprite = m_GagueFrames[1];
                diceName = _data.d6Prefab;
                break;
        }

        m_Dice = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeonDice, diceName)).GetComponent<Dice>();

        m_DicePos.AddChild(m_Dice);

        minText.text = minn.ToString();
        maxText.text = maxx.ToString();
        // Every mode sets minn to 1, so the floor is 0: for DICE_6, (1 - 1) / 6 = 0.
        minGauge = (float)(minn - 1) / (float)maxx;
    }

    private void OnEnable()
    {
        isTutorialStop = false;
        isMoveLeft = false;
        isMoveRight = false;

        // Each time the gauge is shown, the tutorial advances one step while its id is below 400.
        if (TutorialManager.inst.CurrentTutorialId < 400) // dice메인 튜토리얼 
        {
            TutorialManager.inst.NextSetpTutorial();
        }
    }

    public Coroutine DiceRoll(DiceMode _mode, int _diceNum , bool excellent)
    {
        return StartCoroutine(DiceRollRoutine(_mode, _diceNum, excellent));
    }

    IEnumerator DiceRollRoutine(DiceMode _mode, int _diceNum , bool excellent )
    {
        yield return m_Dice.Roll(_mode, _diceNum, excellent);
    }

    public void StartDice(float _speed)
	{
		gaugeFillAmount = 0;
	    // The shader cutoff is the inverse of fill, so a cutoff of 1 here draws an empty gauge.
	    gauge.material.SetFloat("_CutOff", 1f - gaugeFillAmount);
	    upDown = 1;

        Sounds.diceRoll();

		m_Speeed = _speed;
		isStarted = true;
		this.gameObject.SetActive(true);
	}

	public float StopDice()
	{
		isStarted = false;

        Sounds.diceRollStop();
        return (gaugeFillAmount);
	}

    public void ImmediateStopDice()
    {
        isStarted = false;

        Sounds.diceRollStop();
        Hide();
    }


    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

	void Update()
	{
		if(!isStarted || isTutorialStop)
		{
			return;
		}

		// Fill moves 1 / m_Speeed per second in the direction of upDown; with a speed of 2, one
		// sweep from 0 to 1 takes 2 seconds.
		gaugeFillAmount += Time.deltaTime * (1f / m_Speeed) * upDown;

	    // On overshoot the direction flips and the value is clamped back into [minGauge, 1], so
	    // the gauge bounces at both ends.
	    if(gaugeFillAmount < minGauge || gaugeFillAmount > 1)
	        upDown *= -1;

	    if(gaugeFillAmount < minGauge)
	        gaugeFillAmount = minGauge;

	    if(gaugeFillAmount > 1)
	        gaugeFillAmount = 1;


	    float cutOff = 1f - gaugeFillAmount;
		gauge.material.SetFloat("_CutOff", cutOff);
        m_LightControl.SetSetRate(gaugeFillAmount);

        if (!TutorialManager.inst.isClearTutorial)
        {
            // Both tutorial stop windows require one sweep to the right past 0.95 and then back
            // below 0.05 before they can trigger.
            if (gaugeFillAmount > 0.95f)
            {
                isMoveRight = true;
            }
            if (gaugeFillAmount < 0.05f && isMoveRight)
            {
                isMoveLeft = true;
            }
            // In step 309 the gauge halts when fill is between 5/12 (about 0.417) and 0.5.
            // isTutorialStop keeps Update returning early until OnEnable clears it.
            if (TutorialManager.inst.CurrentTutorialId == 309 && isMoveLeft && isMoveRight && gaugeFillAmount > 5f / 12f && gaugeFillAmount < 0.5f )
            {
                TutorialManager.inst.NextSetpTutorial();
                isTutorialStop = true;
            }
            if (TutorialManager.inst.CurrentTutorialId == 303 && isMoveLeft && isMoveRight && gaugeFillAmount > 0.9166667f && gaugeFillAmount < 1f )
            {
                isTutorialStop = true;
                TutorialManager.inst.NextSetpTutorial();
            }
        }
	}
}
