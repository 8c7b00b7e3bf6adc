/*
 * Rebuilds a vertical list of dungeon quest progress rows each time the object is enabled. Init
 * clears the old children, reads the current dungeon's entries from the quest manager, and spawns
 * one info row per entry, stacked downward.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonQuestNotieObject : MonoBehaviour
{	
    Vector2 _leftStartPosition = new Vector2(-478,270);
    float deltaY = 58f;
    List<QuestDescDungeon> _descList = new List<QuestDescDungeon>();

    void OnEnable ()
    {
        Init();
    }
	
	public void Init()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        int dungeonId = BoardManager.inst.dungeonID;
        if (QuestManager.inst.dungeonDescDic.ContainsKey(dungeonId) == false || QuestManager.inst.dungeonDescDic[dungeonId] == null)
            return;
        
        _descList = QuestManager.inst.dungeonDescDic[dungeonId];
        for (int i = 0; i < _descList.Count; i++)
        {
            GameObject obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestDugeonInfoPrefab);
            obj.GetComponent<QuestDungeonInfoPrefab>().SetData(_descList[i]);

            this.AddChild(obj);
            // Each row sits 58 units below the one before it, so row 2 lands at y = 270 - 116 =
            // 154.
            obj.transform.SetLocalPosXY(_leftStartPosition.x, _leftStartPosition.y - deltaY * i);
        }
    }
}
