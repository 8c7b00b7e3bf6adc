/*
 * Shows the player's energy (or battle energy), gold (or PVP coin), crystal and friend points, and
 * keeps them current. OnEnable reads the values from LDHandler's play user and subscribes to its
 * change events; OnDisable removes every handler and cancels the countdown timers, so the two must
 * stay paired to avoid double subscriptions. Change handlers rewrite the text, spawn a rising +/-
 * number and play a sound. A repeating invoke updates the regen countdown and, once it runs out,
 * asks the server for updateInfo and copies the returned fields onto the user. Each live instance
 * sits in a static list so that GetFirst can find one.
 */
using static _Datatable;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class WorldMapHUD : MonoBehaviour
{
    [SerializeField] private Text energyText;
    [SerializeField] private Text energyChargingText;
    [SerializeField] private Text goldText;
    [SerializeField] private Text crystalText;
    [SerializeField] private Text friendPointText;
    
    [SerializeField] private GameObject optionPopup;

    [SerializeField] private Button EnergyButton;
    [SerializeField] private Image BattleEnegyImage;
    [SerializeField] private Button goldButton;
    [SerializeField] private Image pvpEnergy;
    [SerializeField] private Image pvpGold;

    /// <summary>
    /// When true, energyText and energyChargingText show battle energy and its regen time instead
    /// of normal energy.
    /// </summary>
    bool m_InfiniteDungeonHuD = false;

    /// <summary>
    /// Read only in Init, so a change takes effect at the next enable.
    /// </summary>
    public bool isUsePVPCoin = false;
    /// <summary>
    /// Set while a countdown is on screen and cleared when it reaches zero, so each countdown sends
    /// only one UpdateInfo request. The energy and battle-energy ticks share this flag.
    /// </summary>
    bool isUseTimeUpdate = false;

    /// <summary>
    /// Instances are held in Awake order; GetFirst returns the earliest one still alive, or null
    /// when there is none.
    /// </summary>
    private static List<WorldMapHUD> m_List = new List<WorldMapHUD>();
    public static WorldMapHUD GetFirst()
    {
        if (m_List.Count > 0)
            return m_List[0];
        return null;
    }

    public bool isInfiniteDungeonHuD
    {
        get { return m_InfiniteDungeonHuD; }
        // Swaps which energy button or image is visible. Setting true also reruns the
        // disable/enable pair so that handlers and timers switch to battle energy; setting false
        // only swaps the visuals, and the handlers switch at the next enable.
        set
        {
            m_InfiniteDungeonHuD = value;

            if (EnergyButton != null)
                EnergyButton.gameObject.SetActive(!value);

            if (BattleEnegyImage != null)
                BattleEnegyImage.gameObject.SetActive(value);

            if (value)
            {
                // OnDisable runs first so that Init does not add each handler a second time.
                OnDisable();
                OnEnable();
            }
        }
    }
    
    void Awake()
    {
        m_List.Add(this);
    }

    void OnDestroy()
    {
        m_List.Remove(this);
    }

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
        // Removing a delegate that was never added does nothing, so all handlers are removed
        // whichever mode was active.
        LDHandler.Inst.OnChangeEnergy -= SetEnergy;
        LDHandler.Inst.OnChangeGold -= SetGold;

        LDHandler.Inst.OnChangePVPCoin -= SetPVPCoin;

        LDHandler.Inst.OnChangeCrystal -= SetCrystal;
        LDHandler.Inst.OnChangeFriendPont -= SetFriendPoint;

        LDHandler.Inst.OnChangeBattleEnergy -= SetBattleEnergy;

        // Invokes are cancelled by method name, so these strings must match the method names
        // exactly.
        if (IsInvoking("SetEnergyChargingTimeText"))
            CancelInvoke("SetEnergyChargingTimeText");
        if (IsInvoking("SetBattleEnergyChargingTimeText"))
            CancelInvoke("SetBattleEnergyChargingTimeText");
    }

    /// <summary>
    /// Refreshes the text from the user without changing subscriptions; it always shows normal
    /// energy and gold, never battle energy or PVP coin.
    /// </summary>
    public void UpdateValues()
    {
        var user = LDHandler.Inst.m_PlayUser;

        energyText.text = string.Format("{0}/{1}", user.Energy, GameSetting.Inst.EnergyRegenMax);
        SetEnergyChargingTimeText();

        if (user.regenNextEnergyTime != System.TimeSpan.Zero)
            InvokeRepeating("SetEnergyChargingTimeText", 0f, 1f);

        goldText.text = string.Format("{0:#,##0}", user.Gold);
        crystalText.text = string.Format("{0:#,##0}", user.Crystal);
        friendPointText.text = string.Format("{0:#,##0}", user.FriendPoint);
    }

    void Init()
    {
        var user = LDHandler.Inst.m_PlayUser;

        if (m_InfiniteDungeonHuD)
        {
            // Writes the lower-case battleEnergy field back through the BattleEnergy property
            // before that property is shown.
            user.BattleEnergy = user.battleEnergy;
            energyText.text = string.Format("{0}/{1}", user.BattleEnergy, GameSetting.Inst.BattleEnergyRegenMax);
            SetBattleEnergyChargingTimeText();

            // While a regen countdown is pending, the label is updated every second.
            if (user.regenNextBattleEnergyTime != System.TimeSpan.Zero)
                InvokeRepeating("SetBattleEnergyChargingTimeText", 0f, 1f);

            LDHandler.Inst.OnChangeBattleEnergy += SetBattleEnergy;

            if (user.regenNextBattleEnergyTime != System.TimeSpan.Zero
            && !IsInvoking("SetBattleEnergyChargingTimeText"))
                InvokeRepeating("SetBattleEnergyChargingTimeText", 0f, 0.5f);
        }
        else
        {
            // Same write-back as in battle mode, for normal energy.
            user.Energy = user.energy;
            energyText.text = string.Format("{0}/{1}", user.Energy, GameSetting.Inst.EnergyRegenMax);
            SetEnergyChargingTimeText();

            if (user.regenNextEnergyTime != System.TimeSpan.Zero)
                InvokeRepeating("SetEnergyChargingTimeText", 0f, 1f);

            LDHandler.Inst.OnChangeEnergy += SetEnergy;

            if (user.regenNextEnergyTime != System.TimeSpan.Zero
            && !IsInvoking("SetEnergyChargingTimeText"))
                InvokeRepeating("SetEnergyChargingTimeText", 0f, 0.5f);
        }

        // The gold slot shows either gold with its buy button or PVP coin with its icon and no buy
        // button.
        if(!isUsePVPCoin)
        {
            goldButton.gameObject.SetActive(true);
            pvpGold.gameObject.SetActive(false);
            goldText.text = string.Format("{0:#,##0}", user.Gold);
            LDHandler.Inst.OnChangeGold += SetGold;
        }
        else
        {
            goldButton.gameObject.SetActive(false);
            pvpGold.gameObject.SetActive(true);
            goldText.text = string.Format("{0:#,##0}", user.PVPCoin);
            LDHandler.Inst.OnChangePVPCoin += SetPVPCoin;
        }

        crystalText.text = string.Format("{0:#,##0}", user.Crystal);
        friendPointText.text = string.Format("{0:#,##0}", user.FriendPoint);

        LDHandler.Inst.OnChangeCrystal += SetCrystal;
        LDHandler.Inst.OnChangeFriendPont += SetFriendPoint;
    }

    /// <summary>
    /// Does nothing in battle-energy mode so that it does not overwrite the shared energyText. If
    /// regen is pending and no timer is running, it starts a half-second timer.
    /// </summary>
    void SetEnergy(int _old, int _new)
    {
        if (!m_InfiniteDungeonHuD)
        {
            var user = LDHandler.Inst.m_PlayUser;

            energyText.text = string.Format("{0}/{1}", _new, GameSetting.Inst.EnergyRegenMax);
            SetEnergyChargingTimeText();

            AddValueAnimation(_old, _new, energyText);

            if (user.regenNextEnergyTime != System.TimeSpan.Zero
            && !IsInvoking("SetEnergyChargingTimeText"))
                InvokeRepeating("SetEnergyChargingTimeText", 0f, 0.5f);

            Sounds.se_ui_HUDUp1();
        }
    }

    /// <summary>
    /// Mirrors SetEnergy and acts only in battle-energy mode.
    /// </summary>
    void SetBattleEnergy(int _old, int _new)
    {
        if (m_InfiniteDungeonHuD)
        {
            var user = LDHandler.Inst.m_PlayUser;

            energyText.text = string.Format("{0}/{1}", _new, GameSetting.Inst.BattleEnergyRegenMax);
            SetBattleEnergyChargingTimeText();

            AddValueAnimation(_old, _new, energyText);

            if (user.regenNextBattleEnergyTime != System.TimeSpan.Zero
            && !IsInvoking("SetBattleEnergyChargingTimeText"))
                InvokeRepeating("SetBattleEnergyChargingTimeText", 0f, 0.5f);

            Sounds.se_ui_HUDUp1();
        }
    }

    /// <summary>
    /// Run by the repeating invoke. If regen time has reached zero after a countdown was shown, it
    /// requests updateInfo once. While regen time is nonzero and energy is below EnergyRegenMax, it
    /// shows m:ss, for example "3:05" for 3 min 5 s; Minutes is only the minutes component, so
    /// whole hours do not appear. Otherwise it hides the label, sets energySync to -1 and stops its
    /// own timer.
    /// </summary>
    void SetEnergyChargingTimeText()
    {
        var user = LDHandler.Inst.m_PlayUser;

        if (user.regenNextEnergyTime <= System.TimeSpan.Zero
        && isUseTimeUpdate)
        {
            isUseTimeUpdate = false;
            UpdateInfo();
        }

        if (user.regenNextEnergyTime != System.TimeSpan.Zero
        && user.Energy < GameSetting.Inst.EnergyRegenMax)
        {
            isUseTimeUpdate = true;

            energyChargingText.gameObject.SetActive(true);
            var time = user.regenNextEnergyTime;
            energyChargingText.text = string.Format("{0}:{1:D2}", time.Minutes, time.Seconds);
        }
        else
        {
            energyChargingText.gameObject.SetActive(false);
            user.energySync = -1;

            if (IsInvoking("SetEnergyChargingTimeText"))
                CancelInvoke("SetEnergyChargingTimeText");
        }
    }

    /// <summary>
    /// Same steps as SetEnergyChargingTimeText, using battle energy, its regen time and
    /// BattleEnergyRegenMax.
    /// </summary>
    void SetBattleEnergyChargingTimeText()
    {
        var user = LDHandler.Inst.m_PlayUser;

        if (user.regenNextBattleEnergyTime <= System.TimeSpan.Zero
        && isUseTimeUpdate)
        {
            isUseTimeUpdate = false;
            UpdateInfo();
        }

        if (user.regenNextBattleEnergyTime != System.TimeSpan.Zero
        && user.BattleEnergy < GameSetting.Inst.BattleEnergyRegenMax)
        {
            isUseTimeUpdate = true;

            energyChargingText.gameObject.SetActive(true);
            var time = user.regenNextBattleEnergyTime;
            energyChargingText.text = string.Format("{0}:{1:D2}", time.Minutes, time.Seconds);
        }
        else
        {
            energyChargingText.gameObject.SetActive(false);
            // Clearing battleEnergySync to -1 and stopping the timer once battle energy is full or
            // has no countdown.
            user.battleEnergySync = -1;

            if (IsInvoking("SetBattleEnergyChargingTimeText"))
                CancelInvoke("SetBattleEnergyChargingTimeText");
        }
    }

    /// <summary>
    /// The text uses the full long value; the rising number gets both values cast to int.
    /// </summary>
    void SetGold(long _old, long _new)
    {
        goldText.text = string.Format("{0:#,##0}", _new);
        AddValueAnimation((int)_old, (int)_new, goldText);

        Sounds.se_ui_HUDUp1();
    }

    void SetPVPCoin(int _old, int _new)
    {
        goldText.text = string.Format("{0:#,##0}", _new);
        AddValueAnimation(_old, _new, goldText);

        Sounds.se_ui_HUDUp1();
    }

    void SetCrystal(int _old, int _new)
    {
        crystalText.text = string.Format("{0:#,##0}", _new);
        AddValueAnimation(_old, _new, crystalText);

        Sounds.se_ui_HUDUp1();
    }

    void SetFriendPoint(int _old, int _new)
    {
        friendPointText.text = string.Format("{0:#,##0}", _new);
        AddValueAnimation(_old, _new, friendPointText);

        Sounds.se_ui_HUDUp1();
    }

    /// <summary>
    /// Does nothing when the value is unchanged. Otherwise it adds an HUDGetText object under the
    /// target text: a gain of 5 shows a yellow "+5", a loss of 3 a red "-3", with the minus sign
    /// coming from the number itself.
    /// </summary>
    void AddValueAnimation(int _old, int _new, Text targetText)
    {
        int diffValue = _new - _old;

        if(diffValue == 0)
        {
            return;
        }

        GameObject getText = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HUDGetText);
        targetText.AddChild(getText);

        if (diffValue > 0)
        {
            getText.GetComponent<Text>().color = Color.yellow;
            getText.GetComponent<UITextRisingEffect>().Init(string.Format("+{0}",diffValue), null);
        }
        else
        {
            getText.GetComponent<Text>().color = Color.red;
            getText.GetComponent<UITextRisingEffect>().Init(string.Format("{0}", diffValue), null);
        }
    }

    public void TouchOptionButton()
    {
		// The option popup and the energy, gold and crystal shop buttons all do nothing until the
		// tutorial is cleared.
		if (!TutorialManager.inst.isClearTutorial)
		{
			return;
		}

		optionPopup.gameObject.SetActive(true);
    }

	public void TouchEnergy()
	{
		if(!TutorialManager.inst.isClearTutorial)
		{
			return;
		}
		ShopObject.ShowInventory(SceneLogicInfo.current, ShopType.energy, null);
	}

	public void TouchAddGold()
	{
		if (!TutorialManager.inst.isClearTutorial)
		{
			return;
		}

		ShopObject.ShowInventory(SceneLogicInfo.current, ShopType.gold, null);
	}

	public void TouchAddCrytstal()
	{
		if (!TutorialManager.inst.isClearTutorial)
		{
			return;
		}

		ShopObject.ShowInventory(SceneLogicInfo.current, ShopType.crystal, null);
	}

	public void TouchAddFriendPoint()
	{
	}

	public void SetErrormsg(string str)
	{
		Debug.LogWarning(str);
	}

    Coroutine UpdateInfo()
    {
        return StartCoroutine(this.UpdateInfoRoutine());
    }

    /// <summary>
    /// Sends an updateInfo request. The success callback copies each field that is present onto the
    /// play user and leaves null fields as they were, then asks PVPLogic, if one exists, to reinit
    /// its start button. Errors are logged.
    /// </summary>
    IEnumerator UpdateInfoRoutine()
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("UpdateInfo Send...Start");

        var ReqAccout = ReqObject.Create(REQ_CMDS.updateInfo);

        // The routine polls isDone once per frame, and the using block disposes the handler after
        // the result is logged.
        using (var hander = PacketHandler.Request(ReqAccout,
            recv =>
            {
                var updateInfo = recv.GetData(RES_CMDS.UpdateInfo);

                if(updateInfo["energy"] != null)
                {
                    var val = Convert.ToInt32(updateInfo["energy"]);

                    EditUser.Energy = val;
                }

                if (updateInfo["energySync"] != null)
                {
                    var val = Convert.ToInt64(updateInfo["energySync"]);

                    EditUser.energySync = val;
                }

                if (updateInfo["battleEnergy"] != null)
                {
                    var val = Convert.ToInt32(updateInfo["battleEnergy"]);

                    EditUser.BattleEnergy = val;
                }

                if (updateInfo["battleEnergySync"] != null)
                {
                    var val = Convert.ToInt64(updateInfo["battleEnergySync"]);

                    EditUser.battleEnergySync = val;
                }

                if (updateInfo["crystal"] != null)
                {
                    var val = Convert.ToInt32(updateInfo["crystal"]);

                    EditUser.Crystal = val;
                }
                
                if (updateInfo["gold"] != null)
                {
                    var val = Convert.ToInt64(updateInfo["gold"]);

                    EditUser.Gold = val;
                }

                if (updateInfo["friendPoint"] != null)
                {
                    var val = Convert.ToInt32(updateInfo["friendPoint"]);

                    EditUser.FriendPoint = val;
                }

                if (updateInfo["lastLogin"] != null)
                {
                    var val = Convert.ToInt64(updateInfo["lastLogin"]);

                    EditUser.lastLogin = val;
                }

                if (PVPLogic.mThis != null)
                    PVPLogic.mThis.PVPStartButtonInit();
            },
            obj =>
            {
                Debug.LogError(obj);
            },
            true, true))
        {
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }
        }
    }
}
