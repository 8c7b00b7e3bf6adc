/*
 * Shows one dungeon entry on a map. SetDungeon fills in the name and the rank badge from the
 * player's current dungeons, and for unranked or F-rank dungeons it spawns the boss's Spine actor
 * from the dungeon and character tables. OnButtonClick passes the dungeon id through OnClick only
 * for dungeons the player has in CurrentDungeons. SetDungeon can be called again on the same
 * button because it destroys the previous boss actor first, and DeleteBoss removes the boss on
 * demand.
 */
namespace Common.ResourceManager
{
    using UnityEngine;
    using System;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class DungeonButton : MonoBehaviour
    {
        [SerializeField]
        private Image rankImage;
        [SerializeField]
        private GameObject bossMarkImagePosition;
        [SerializeField]
        private Text dungeonName;
        [SerializeField]
        private GameObject materialPopupPisition;
        [SerializeField]
        private GameObject bossObjPosition;

        /// <summary>
        /// Kept from SetDungeon so that OnButtonClick can look the dungeon up again when the button
        /// is clicked.
        /// </summary>
        private int dungeonId;
        private SimulationDungeon.RANK_TYPE rank = SimulationDungeon.RANK_TYPE.NONE;
        private SpineActor m_BossActor;
        private SimulationDungeon dungeon;
        private Datatable.Dungeon dungeonData;
        private LDHandler.CharacterInfo m_BossCharacterInfo;

        /// <summary>
        /// Dungeon ID를 리턴.
        /// </summary>
        [HideInInspector]
        public System.Action<int> OnClick;

        public void SetDungeon(int dungeonId, string name, System.Action<Vector3> bossImageCB)
        {
            var user = LDHandler.Inst.m_PlayUser;

            // Removes the boss from an earlier SetDungeon call so that reusing the button does not
            // leave the previous boss on screen.
            if (m_BossActor != null)
            {
                GameObject.Destroy(m_BossActor.gameObject);
            }

            this.dungeon = null;
            this.dungeonData = null;
            this.m_BossActor = null;

            this.dungeonId = dungeonId;
            this.dungeonName.text = name;

            // A dungeon missing from the player's CurrentDungeons counts as rank NONE, and that
            // rank hides the rank badge below.
            if (user.CurrentDungeons.TryGetValue(dungeonId, out dungeon))
            {
                this.rank = this.dungeon.Rank;
            }
            else
            {
                this.dungeon = null;
                rank = SimulationDungeon.RANK_TYPE.NONE;
            }

            if (rank == SimulationDungeon.RANK_TYPE.NONE)
            {
                rankImage.gameObject.SetActive(false);
            }
            else
            {
                rankImage.gameObject.SetActive(true);
                
                // The image key is the world rank prefix plus the rank's upper-case name, so rank
                // F looks up the prefix plus "F". The resolved string carries both the atlas name
                // and the sprite name.
                string key = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.worldRankImage + rank.ToString().ToUpper());
                rankImage.sprite = MonoSingle<WorldLogic>.mThis.GetSprite(key.GetAtlasName(), key.GetSpriteName());
                key = null;
            }

            if (Datatable.Inst.dtDungeon.TryGetValue(dungeonId, out dungeonData))
            {
                // Only unranked and F-rank dungeons get a boss actor; any higher rank leaves
                // m_BossActor null from the reset above.
                if (rank == SimulationDungeon.RANK_TYPE.NONE || rank == SimulationDungeon.RANK_TYPE.F)
                {
                    // boss
                    Datatable.Character character;
                    if (Datatable.Inst.dtCharacter.TryGetValue(dungeonData.bossCharacterId, out character))
                    {
                        // The position callback fires only when the dungeon's bossTextFlag is set
                        // and this button is active in the hierarchy.
                        if (this.dungeonData.bossTextFlag && gameObject.activeInHierarchy && bossImageCB != null)
                        {
                            bossImageCB(this.bossMarkImagePosition.transform.position);
                        }

                        m_BossCharacterInfo = ObjectFactory.Instance.CreateDefaultCharacterInfo(dungeonData.bossCharacterId, 1);
                        m_BossActor = ObjectFactory.Instance.CreateSpineActor<SpineActor>(m_BossCharacterInfo);

                        int dir = dungeonData.dir;
                        // Remaps the table's direction: 0 becomes 2, 1 becomes 3, 2 becomes 0 and
                        // 3 becomes 1. Any other value is cast unchanged.
                        switch (dungeonData.dir)
                        {
                            case 0:
                                dir = 2;
                                break;
                            case 1:
                                dir = 3;
                                break;
                            case 2:
                                dir = 0;
                                break;
                            case 3:
                                dir = 1;
                                break;
                        }

                        this.bossObjPosition.AddChild(m_BossActor.gameObject);
                        m_BossActor.LookDirection = (GObject.Direction)dir;
                        PlayBossAnimation();

                        Debug.Log(dungeonData.uid + " / " + dungeonData.scale);

                        var goAura = ObjectFactory.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "prop_boss_aura01"));
                        m_BossActor.AddChild(goAura);

                        // The scale factor is applied after the aura is added and multiplies
                        // whatever scale the factory gave the actor; for example, a scale of 1.5
                        // turns (1,1,1) into (1.5,1.5,1.5).
                        m_BossActor.transform.localScale *= (float)dungeonData.scale;
                    }
                    else
                    {
                        m_BossActor = null;
                        m_BossCharacterInfo = null;
                    }
                }
            }
            else
            {
                dungeonData = null;
            }
        }

        /// <summary>
        /// 던전 버튼 클릭 시 호출되는 메소드.
        /// </summary>
        public void OnButtonClick()
        {
            var user = LDHandler.Inst.m_PlayUser;
            Debug.Log("DungeonButton.OnButtonClick " + dungeonId);
            
            // 몬스터 존재
            if( OnClick != null && user.CurrentDungeons.TryGetValue(dungeonId, out dungeon) )
            {
                GameDataManager.inst.m_LastDungeonId = dungeonId;
				OnClick(dungeonId);
            }
        }

        public void DeleteBoss()
        {
            if (m_BossActor != null)
            {
                GameObject.Destroy(m_BossActor.gameObject);
            }
        }

        public Vector3 GetMaterialBoxPosition()
        {
            return this.materialPopupPisition.transform.position;
        }

        /// <summary>
        /// Loops the idle clip found for the boss's character info, and does nothing when no boss
        /// was created.
        /// </summary>
        private void PlayBossAnimation()
        {
            if (this.m_BossActor != null)
            {
                string aniName = GameExtendsMethod.FindAniClipName(m_BossCharacterInfo, Strings.AniType.idle);
                this.m_BossActor.GetComponent<SpineActor>().PlayAni(aniName, true, true);
            }
        }
    }
}
