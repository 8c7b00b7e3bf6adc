/*
 * Shows one help topic title, with a new mark while the topic has no entry in the read-version
 * settings, and passes touches to the callback given in SetData.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HelpSubTitleCellPrefab : MonoBehaviour
{
    [SerializeField]
    private Text subTitleText;
    [SerializeField]
    private Image selectImage;
    [SerializeField]
    private Image newImage;

    [HideInInspector]
    public int id;

    Action<HelpSubTitleCellPrefab> _touchCB;

    public void SetData(int _id, Action<HelpSubTitleCellPrefab> touchCB)
    {
        id = _id;
        _touchCB = touchCB;
        subTitleText.text = Datatable.Inst.dtHelpList[id].helpName;
        // Only a missing entry counts as new; a newer version of a topic already read shows no
        // mark.
        bool isNew = !SettingManager.Inst.helpReadDic.ContainsKey(id);
        newImage.gameObject.SetActive(isNew);
    }

    public void TouchThisButton()
    {
        if(_touchCB != null)
        {
            _touchCB(this);
        }
    }

    public void SetSelect(bool isSelect)
    {
        selectImage.gameObject.SetActive(isSelect);
    }

    public void SetNewMark(bool isNew)
    {
        newImage.gameObject.SetActive(isNew);
    }
}
