/*
 * Shows the board's gold, box, rare box and material totals and animates each change as a floating
 * number. Awake writes the current totals and subscribes to BoardManager's change events, and
 * OnDestroy removes those handlers. Each event goes through AddValueAnimation and plays its own
 * sound. The stop and chat buttons stay disabled until the tutorial is cleared, and the HUD hides
 * itself in PvP battles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonHUDControl : MonoBehaviour
{
    public enum DungeonHUDValueType
    {
        gold = 0,
        box,
        rareBox,
        material,
    }

    public Text goldText;
    public Text boxText;
    public Text rareBoxText;
    public Text materialText;

    public GameObject getGoldTextPrefab;
    public GameObject getBoxTextPrefab;
    public GameObject getRareBoxTextPrefab;

    public Button stopButton;
    public Button chatButton;

    public StopPopup stopPopup;

    public float timeWait = 0.5f;
    public float timeUpdate = 1f;

    private List<GameObject> _goldGetObjectList = new List<GameObject>();
    private List<GameObject> _boxGetObjectList = new List<GameObject>();
    private List<GameObject> _rareBoxGetObjectList = new List<GameObject>();
    private List<GameObject> _materialGetObjectList = new List<GameObject>();

    void Awake()
    {
        goldText.text = string.Format("{0}", BoardManager.inst.BoardGetGold);
        boxText.text = string.Format("{0}", BoardManager.inst.BoardGetBox);
        rareBoxText.text = string.Format("{0}", BoardManager.inst.BoardGetRareBox);
        materialText.text = string.Format("{0}", BoardManager.inst.BoardGetMaterials);

        BoardManager.inst.OnChangeBoardGold += SetGoldText;
        BoardManager.inst.OnChangeBoardBox += SetBoxText;
        BoardManager.inst.OnChangeBoardRareBox += SetRareBoxText;
        BoardManager.inst.OnChangeBoardMaterial += SetMaterialText;

        // Both buttons are set only here, so clearing the tutorial mid-scene does not enable them
        // until this component is created again.
        stopButton.interactable = TutorialManager.inst.isClearTutorial;
        chatButton.interactable = TutorialManager.inst.isClearTutorial;
    }

    private void Start()
    {
        if ( BattleLogic.mThis != null && BattleLogic.mThis.isPvpBattle() )
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        BoardManager.inst.OnChangeBoardGold -= SetGoldText;
        BoardManager.inst.OnChangeBoardBox -= SetBoxText;
        BoardManager.inst.OnChangeBoardRareBox -= SetRareBoxText;
        BoardManager.inst.OnChangeBoardMaterial -= SetMaterialText;
    }

    /// <summary>
    /// The event handlers receive the previous and new totals; the difference between them decides
    /// the floating text.
    /// </summary>
    private void SetGoldText(int _old, int _new)
    {
        AddValueAnimation(_old, _new, DungeonHUDValueType.gold);

        Sounds.se_ui_HUDUp1();
    }

    private void SetBoxText(int _old, int _new)
    {
        AddValueAnimation(_old, _new, DungeonHUDValueType.box);

        Sounds.se_ui_HUDUp2();
    }

    private void SetRareBoxText(int _old, int _new)
    {
        AddValueAnimation(_old, _new, DungeonHUDValueType.rareBox);

        Sounds.se_ui_HUDUp2();
    }

    private void SetMaterialText(int _old, int _new)
    {
        AddValueAnimation(_old, _new, DungeonHUDValueType.material);

        Sounds.se_ui_HUDUp3();
    }

    private void AddValueAnimation(int _old, int _new, DungeonHUDValueType type)
    {
        Text _text = null;
        List<GameObject> _getList = null;

        switch (type)
        {
            case DungeonHUDValueType.gold:
                _text = goldText;
                _getList = _goldGetObjectList;
                break;
            case DungeonHUDValueType.box:
                _text = boxText;
                _getList = _boxGetObjectList;
                break;
            case DungeonHUDValueType.rareBox:
                _text = rareBoxText;
                _getList = _rareBoxGetObjectList;
                break;
            case DungeonHUDValueType.material:
                _text = materialText;
                _getList = _materialGetObjectList;
                break;
        }

        // A zero difference spawns nothing and leaves the counter text unchanged.
        var _value = _new - _old;
        if (_value == 0)
        {
            return;
        }

        // Each value type keeps its own list of spawned texts, parented under its counter, so
        // stacking is worked out per counter.
        var textObject = GameObject.Instantiate(getGoldTextPrefab);
        _text.AddChild(textObject);
        _getList.Add(textObject);

        // Walks from the newest text back to the oldest, comparing each with the one before it.
        // When two are less than 30 units apart vertically, the gap is added to the older one's
        // addPostionY to push them apart.
        for(int i=_getList.Count-1;i>=0;--i)
        {
            if (i == 0)
            {
                break;
            }

            float y = _getList[i].transform.position.y;
            float oldY = _getList[i-1].transform.position.y;
            float deltaY = Mathf.Abs(oldY - y);
            if (deltaY < 30)
            {
                Debug.LogWarning("deltaY : " + deltaY);
                _getList[i-1].GetComponent<UITextRisingEffect>().addPostionY += deltaY;
            }
        }

        // Example: old 100 and new 130 give a yellow +30; old 100 and new 90 give _value -10,
        // shown as a red -10.
        if (_value > 0)
        {
            textObject.GetComponent<Text>().color = Color.yellow;
            textObject.GetComponent<UITextRisingEffect>().Init(string.Format("+{0}", _value), _getList);
        }
        else
        {
            textObject.GetComponent<Text>().color = Color.red;
            textObject.GetComponent<UITextRisingEffect>().Init(string.Format("-{0}", -_value), _getList);
        }

        _text.text = _new.ToString();
    }

    public void TouchStopButton()
    {
        // Moving to last sibling draws the HUD above its sibling UI before the stop popup opens
        // and BoardUI is asked to stop the dice.
        gameObject.transform.SetAsLastSibling();
        stopPopup.ShowPopup();
        BoardUI.mThis.TryStopDice();
    }    
}
