/*
 * Shows a small speech-bubble popup with a name and description for a skill or a use item at a
 * given position, and hides it on its own after 1.5 s or when tapped. Each SetData overload fills
 * the texts, calls InitUI to resize, place and scale in the bubble, and then schedules Hide by
 * name. OnDisable and TouchThisCB cancel that pending Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DormSkillInfoSpeechPopup : MonoBehaviour {
        [SerializeField] private Button thisButton;
        [SerializeField] private RectTransform bgRectTransform;
        [SerializeField] private Text nameText;
        [SerializeField] private Text infoText;
        private float _originalInfoHeight;

        void OnDisable() {
                if(IsInvoking("Hide") == true) CancelInvoke("Hide");
        }

        public void SetData(_Datatable.Skill skillData, Vector2 position) {
                this._originalInfoHeight = this.infoText.preferredHeight;
                this.nameText.text = skillData.name;
                this.infoText.text = skillData.desc;
                this.InitUI(position);
                Invoke("Hide", 1.5f);
        }

        public void SetData(SimulationSkill skillInfo, Vector2 position) {
                this._originalInfoHeight = this.infoText.preferredHeight;
                this.nameText.text = String.Format("{0}{1} {2}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), skillInfo.Level, skillInfo.SkillData.name);
                this.infoText.text = skillInfo.SkillData.desc;
                this.InitUI(position);
                Invoke("Hide", 1.5f);
        }

        public void SetData(_Datatable.ItemUse useItem, Vector2 position) {
                this._originalInfoHeight = this.infoText.preferredHeight;
                this.nameText.text = useItem.itemName;
                this.infoText.text = useItem.itemDesc;
                this.InitUI(position);
                Invoke("Hide", 1.5f);
        }

        public void TouchThisCB() {
                if (IsInvoking("Hide") == true) CancelInvoke("Hide");
                Hide();
        }

        private void InitUI(Vector2 position) {
                // SetData measured the preferred height before changing the text, so the
                // difference is the growth. Example: 40 before and 70 after adds 30 to the
                // background height and moves the name 30 down.
                var addHeight = this.infoText.preferredHeight - this._originalInfoHeight;
                bgRectTransform.SetSizeDeltaY(bgRectTransform.sizeDelta.y + addHeight);
                nameText.transform.AddLocalPosY(-addHeight);
                this.thisButton.onClick.RemoveAllListeners();
                this.thisButton.onClick.AddListener(() => {
                        this.TouchThisCB();
						Sounds.click();
                });
                this.bgRectTransform.SetAnchoredPosXY(position.x, position.y);
                this.bgRectTransform.localScale = new Vector3(0f, 0f, 0f);
                this.gameObject.SetActive(true);
                // The bubble scales from zero to (-1, -1, 1), mirrored on x and y, over 0.1 s.
                // Hide takes it back to zero and deactivates the object when that tween completes.
                LeanTween.scale(this.bgRectTransform.gameObject, new Vector3(-1f, -1f, 1f), 0.1f);
        }

        private void Hide() {
                LeanTween.scale(this.bgRectTransform.gameObject, new Vector3(0f, 0f, 0f), 0.1f).setOnComplete(() => {
                        this.gameObject.SetActive(false);
                });
        }
}
