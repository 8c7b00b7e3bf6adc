/*
 * Shows the before and after of a promotion, with a pop-in animation and a spinning back effect.
 * SetData takes the new grade and reads rows grade - 1 and grade of dtJobLevel for the old and new
 * values. TouchCloseButton shrinks the panel and then deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DormPromotionResultPopup : MonoBehaviour {
        [SerializeField] private Text oldLevel;
        [SerializeField] private Text newLevel;
        [SerializeField] private Text oldStatBonus;
        [SerializeField] private Text newStatBonus;
        [SerializeField] private RectTransform bgRectTransform;
        [SerializeField] private Image backEffectImage;
        [SerializeField] private SpriteChangebyLevel rankImage;
        private _Datatable.JobLevel jobLevel;

        public void SetData(int grade) {
                // grade must be at least 1 so that row grade - 1 exists. The int cast truncates,
                // so a statBonus of 0.255 shows +25%.
                jobLevel = Datatable.Inst.dtJobLevel[grade - 1];
                oldLevel.text = jobLevel.maxLevel.ToString();
                oldStatBonus.text = String.Format("+{0}%", (int)(jobLevel.statBonus * 100));
                jobLevel = Datatable.Inst.dtJobLevel[grade];
                newLevel.text = jobLevel.maxLevel.ToString();
                newStatBonus.text = String.Format("+{0}%", (int)(jobLevel.statBonus * 100));
                rankImage.SetLevel(grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);

                bgRectTransform.localScale = new Vector3(0f, 0f, 1f);
                this.gameObject.SetActive(true);
                LeanTween.scale(bgRectTransform, new Vector3(1f, 1f, 1f), 0.2f);

                float rand = UnityEngine.Random.Range(0f, 360f);
                backEffectImage.transform.Rotate(0f, 0f, rand);
                // Cancelling first keeps repeated showings from stacking spins. The tween runs
                // from rand down to rand - 360 over 20 s and repeats without end, one full turn
                // every 20 s.
                LeanTween.cancel(backEffectImage.gameObject);
                LeanTween.value(backEffectImage.gameObject, rand, rand - 360f, 20f).
                setOnUpdate((float obj) => {
                        backEffectImage.transform.rotation = Quaternion.Euler(0f, 0f, obj);
                }).setRepeat(-1);
        }

        public void TouchCloseButton() {
                LeanTween.scale(bgRectTransform, new Vector3(0f, 0f, 0f), 0.15f).setOnComplete(() => {
                        this.gameObject.SetActive(false);
                });
        }
}
