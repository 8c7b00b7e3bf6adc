/*
 * Renders one dungeon quest objective row: its description, a current/target count, and a check
 * mark with gold text once the count reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestDungeonInfoPrefab : MonoBehaviour {
    [SerializeField]
    Image checkImage;

    [SerializeField]
    Text infoText;

    [SerializeField]
    Text countText;

    int _currentCount;
    int _targetCount;

    Color finishColor = new Color(1, 0.8235294f, 0);

    public void SetData(QuestDescDungeon questDescDungeon)
    {
        _currentCount = questDescDungeon.currentCount;
        _targetCount = questDescDungeon.targetCount;

        // Reaching or passing the target counts as finished, so 3/3 and 4/3 both show the check.
        bool isFinish = _currentCount >= _targetCount;
        infoText.color = isFinish == false ? Color.white : finishColor;
        countText.color = isFinish == false ? Color.white : finishColor;
        checkImage.gameObject.SetActive(isFinish);
        
        infoText.text = questDescDungeon.descStr;
        countText.text = string.Format("{0}/{1}", _currentCount, _targetCount);
        // Stores this row on the entry, so code holding the entry can reach the row.
        questDescDungeon.questDungeonInfoPrefab = this;
    }
}
