/*
 * Shows one dungeon from a material's drop list: its area-number label, its name, a difficulty
 * icon picked by level, and either an arrow when enterable or a shadow when not. Only an enterable
 * cell gets a click handler, which stores where to go in GameDataManager and loads the World
 * scene. The five-argument SetData also hands over material, count and recipe, and the
 * two-argument one hands over only the dungeon and area.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialSpotCellPrefab : MonoBehaviour 
{
    [SerializeField]
    private Image hardImage;
    [SerializeField]
    private Image normalImage;
    [SerializeField]
    private Image easyImage;
    [SerializeField]
    private Image arrowImage;
    [SerializeField]
    private Image shadowImage;
    [SerializeField]
    private Text dungeonNumberText;
    [SerializeField]
    private Text dungeonNameText;


    public void SetData(int dungeonId, bool isDungeonEnable, int materialId, int remainCount, int recipeId)
    {
        _Datatable.Dungeon _dungeon = Datatable.Inst.dtDungeon[dungeonId];

        // Area 2, number 5 gives the label 2-5.
        dungeonNumberText.text = string.Format("{0}-{1}", _dungeon.area, _dungeon.no);
        dungeonNameText.text = _dungeon.name;

        // Levels 1, 2 and 3 map to easy, normal and hard; any other level shows none of the three.
        easyImage.gameObject.SetActive(_dungeon.level == 1);
        normalImage.gameObject.SetActive(_dungeon.level == 2);
        hardImage.gameObject.SetActive(_dungeon.level == 3);
        shadowImage.gameObject.SetActive(!isDungeonEnable);
        arrowImage.gameObject.SetActive(isDungeonEnable);

        // Listeners are cleared even when the dungeon is disabled, so a locked cell keeps no
        // handler from an earlier setup.
        this.GetComponent<Button>().onClick.RemoveAllListeners();

        if (isDungeonEnable)
        {
            this.GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameDataManager.inst.SetMaterialToWorld(_dungeon.level, _dungeon.area, dungeonId, materialId, remainCount, recipeId);
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");

                    Sounds.click();
                });
        }
    }
    
    public void SetData(int dungeonId, bool isDungeonEnable)
    {
        _Datatable.Dungeon _dungeon = Datatable.Inst.dtDungeon[dungeonId];

        // Without a separate number text, the label is folded into the name, as [2-5] followed by
        // the dungeon name.
        if(dungeonNumberText != null)
        {
            dungeonNumberText.text = string.Format("{0}-{1}", _dungeon.area, _dungeon.no);
            dungeonNameText.text = _dungeon.name;
        }
        else
            dungeonNameText.text = string.Format("[{0}-{1}]{2}", _dungeon.area, _dungeon.no, _dungeon.name);

        easyImage.gameObject.SetActive(_dungeon.level == 1);
        normalImage.gameObject.SetActive(_dungeon.level == 2);
        hardImage.gameObject.SetActive(_dungeon.level == 3);
        shadowImage.gameObject.SetActive(!isDungeonEnable);
        arrowImage.gameObject.SetActive(isDungeonEnable);

        this.GetComponent<Button>().onClick.RemoveAllListeners();

        if (isDungeonEnable)
        {
            this.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameDataManager.inst.m_LastDungeonId = dungeonId;
                GameDataManager.inst.m_AreaID = _dungeon.area;
                Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");

                Sounds.click();
            });

            
        }
    }
}
