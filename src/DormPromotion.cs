/*
 * Shows a character's next promotion in the dormitory and sends the promotion request. SetData
 * reads the current promotion row, fills the two level thumbs, the three book thumbs and the level
 * and stat gain texts, and enables the button only when every book requirement is met. The button
 * opens a confirm dialog whose confirm path runs DoPromotion, which sets the busy flags and starts
 * PromotionRoutine. On success the routine updates the job and the book counts and plays the
 * effect. Three seconds later ShowPromotionResultPopup shows the result, calls SetData again and
 * clears the flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DormPromotion : MonoBehaviour {
        [SerializeField] private  CharPromotionThumb            topCharLevelBox;
        [SerializeField] private  CharPromotionThumb            bottomCharLevelBox;
        [SerializeField] private  PromotionBookThumb[]          bookThumbs;
        [SerializeField] private  GameObject                    textBGObject;
        [SerializeField] private  Text                          maxLevelText;
        [SerializeField] private  Text                          addLevelText;
        [SerializeField] private  Text                          statText;
        [SerializeField] private  Text                          addStatText;
        [SerializeField] private  Text                          maxPromotionInfoText;
        [SerializeField] private  Button                        promotionButton;
        [SerializeField] private  GameObject                    commonFiffingRoomBG;
        [SerializeField] private  GameObject                    scrollView;
        [SerializeField] private  GameObject                    promotionEffectGameObject;
        [SerializeField] private  DormPromotionResultPopup        promotionResultPopup;
        [SerializeField] private  DormSkillInfoSpeechPopup      dormSkillInfoSpeechPopup;
        private LDHandler.CharacterInfo _charInfo;
        /// <summary>
        /// True only when the character is below maximum promotion and the user holds at least the
        /// required count of all three books; it decides whether the button is interactable.
        /// </summary>
        private bool _isPromotionOK;
        /// <summary>
        /// Invoked by ShowPromotionResultPopup after each successful promotion, and passed on again
        /// to the SetData call that redraws the panel.
        /// </summary>
        private Action _promotionCB;
        /// <summary>
        /// Set only in the non-maximum branch of SetData; PromotionRoutine reads its book ids and
        /// counts to deduct items after the server answers.
        /// </summary>
        private _Datatable.CharacterPromotion _dtPromotion;
        /// <summary>
        /// Makes the button listener ignore taps from the moment DoPromotion runs until the success
        /// or failure path clears it.
        /// </summary>
        private bool _isRunPromotion = false;
        /// <summary>
        /// X anchor of the item popup for book thumb 0, 1 and 2, chosen by the index each thumb
        /// passes back; all three share promotionItemPositionY.
        /// </summary>
        private float[] promotionItemPositionXs = new float[] {230f, 322f, 414f};
        private float promotionItemPositionY = 430f;

        /// <summary>
        /// Hides the shared background and scroll view while this panel is shown; OnDisable turns
        /// both back on.
        /// </summary>
        void OnEnable() {
                this.commonFiffingRoomBG.gameObject.SetActive(false);
                this.scrollView.gameObject.SetActive(false);
        }
        void OnDisable() {
                this.commonFiffingRoomBG.gameObject.SetActive(true);
                this.scrollView.gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs again on the same instance after each promotion, so each branch sets every widget
        /// the other branch touches, and switching between the maximum and normal states leaves no
        /// stale display.
        /// </summary>
        public void SetData(LDHandler.CharacterInfo charInfo, Action promotionCB) {
                var user = LDHandler.Inst.m_PlayUser;
                this._charInfo = charInfo;
                this._promotionCB = promotionCB;

                var promotionId = _charInfo.GetCurrentPromotionID();
                //최대 승급일때
                if(promotionId == 0) {
                        this._isPromotionOK = false;

                        this.topCharLevelBox.SetData(this._charInfo, true, DormLogic.mThis);
                        this.bottomCharLevelBox.gameObject.SetActive(false);

                        this.bookThumbs[0].SetData(0, 0, 0, null);
                        this.bookThumbs[1].SetData(0, 0, 0, null);
                        this.bookThumbs[2].SetData(0, 0, 0, null);
                        this.maxLevelText.text = string.Empty;
                        this.addLevelText.text = string.Empty;
                        this.statText.text = string.Empty;
                        this.addStatText.text = string.Empty;
                        this.textBGObject.gameObject.SetActive(false);

                        this.maxPromotionInfoText.gameObject.SetActive(true);
                }
                else {
                        // Indexes the table directly, so any non-zero id returned for the
                        // character must exist in dtCharacterPromotion.
                        this._dtPromotion = Datatable.Inst.dtCharacterPromotion[promotionId];

                        //현재 테이블값 기준임으로 top와 bottom 이 반대

                        this.topCharLevelBox.SetData(this._charInfo, false, DormLogic.mThis);
                        this.bottomCharLevelBox.SetData(this._charInfo, true, DormLogic.mThis);
                        this.bottomCharLevelBox.gameObject.SetActive(true);

                        // A book the user has never owned is missing from UseItems and counts as
                        // 0; each thumb also gets its slot index so ShowPromotionItemPopup can
                        // place the popup above it.
                        var itemCount0 = (user.UseItems.ContainsKey(this._dtPromotion.book_0) == true) ? user.UseItems[this._dtPromotion.book_0].count : 0;
                        this.bookThumbs[0].SetData(this._dtPromotion.book_0, itemCount0, this._dtPromotion.bookCount_0, DormLogic.mThis, 0, ShowPromotionItemPopup);
                        var itemCount1 = (user.UseItems.ContainsKey(this._dtPromotion.book_1) == true) ? user.UseItems[this._dtPromotion.book_1].count : 0;
                        this.bookThumbs[1].SetData(this._dtPromotion.book_1, itemCount1, this._dtPromotion.bookCount_1, DormLogic.mThis, 1, ShowPromotionItemPopup);
                        var itemCount2 = (user.UseItems.ContainsKey(this._dtPromotion.book_2) == true) ? user.UseItems[this._dtPromotion.book_2].count : 0;
                        this.bookThumbs[2].SetData(this._dtPromotion.book_2, itemCount2, this._dtPromotion.bookCount_2, DormLogic.mThis, 2, ShowPromotionItemPopup);
                        // Example: needs of 3, 1 and 0 with holdings of 5, 1 and 0 pass, since 0
                        // >= 0 holds for an unused slot; holding 0 of the second book fails.
                        this._isPromotionOK = itemCount0 >= this._dtPromotion.bookCount_0 && itemCount1 >= this._dtPromotion.bookCount_1 && itemCount2 >= this._dtPromotion.bookCount_2;

                        var grade = _charInfo.MyJob.grade;
                        // Rows grade and grade + 1 of dtJobLevel give the current and next limits,
                        // so the next row must exist for every grade that still has a promotion
                        // id. Example: a maxLevel of 40 now and 50 next shows 50 and (+10).
                        maxLevelText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_PROMOTION_DESC_LEVEL), Datatable.Inst.dtJobLevel[grade + 1].maxLevel);
                        addLevelText.text = string.Format("(+{0})", Datatable.Inst.dtJobLevel[grade + 1].maxLevel - Datatable.Inst.dtJobLevel[grade].maxLevel);
                        // statBonus is a fraction shown as a percentage by multiplying by 100. A
                        // value of 0.15 next and 0.10 now shows 15 and a gain of about +5%.
                        statText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_PROMOTION_DESC_STAT), Datatable.Inst.dtJobLevel[grade + 1].statBonus * 100d);
                        addStatText.text = string.Format("(+{0}%)", (Datatable.Inst.dtJobLevel[grade + 1].statBonus - Datatable.Inst.dtJobLevel[grade].statBonus) * 100d);
                        this.textBGObject.gameObject.SetActive(true);

                        this.maxPromotionInfoText.gameObject.SetActive(false);
                }

                // Removing the old listeners first keeps exactly one handler on the button,
                // however many times SetData runs.
                this.promotionButton.onClick.RemoveAllListeners();
                this.promotionButton.onClick.AddListener(() => {
                        if (_isRunPromotion == true) {
                                return;
                        }
                        AlertManager.inst.ShowAlertView(
                                Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_PROMOTION_POPUP_TITLE),
                                Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_PROMOTION_POPUP_TEXT),
                                new string[] {
                                        Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM),
                                        Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL),
                                },
                                false,
                                (view, btn) => {
                                        // Given as the first (confirm) button's callback only, so
                                        // Cancel closes the dialog without promoting.
                                        this.DoPromotion();
                                }
                        );
						Sounds.click();
                });
                //승급 가능일때
                if(this._isPromotionOK == true) {
                        // The label colour follows the interactable state, so a disabled button
                        // also reads gray.
                        this.promotionButton.interactable = true;
                        this.promotionButton.GetComponentInChildren<Text>().color = Color.white;
                }
                //불가능일때
                else {
                        this.promotionButton.interactable = false;
                        this.promotionButton.GetComponentInChildren<Text>().color = Color.gray;
                }

        }

        /// <summary>
        /// Called back by a book thumb with its item id and slot index. An id missing from
        /// dtItemUse becomes null and is still handed to the popup's ItemUse overload.
        /// </summary>
        public void ShowPromotionItemPopup(int useItemId, int index) {
                var useItem = (Datatable.Inst.dtItemUse.ContainsKey(useItemId) == true) ? Datatable.Inst.dtItemUse[useItemId] : null;
                this.dormSkillInfoSpeechPopup.SetData(useItem, new Vector2(this.promotionItemPositionXs[index], this.promotionItemPositionY));
        }

        /// <summary>
        /// Invoke looks up ShowPromotionResultPopup by its name string, so renaming that method
        /// stops the result popup from appearing. The result shows 3 s after the effect starts.
        /// </summary>
        private void ShowEffect() {
                var effectObject = UnityEngine.MonoBehaviour.Instantiate(promotionEffectGameObject) as GameObject;
                Sounds.se_ui_promotion_start();
                Invoke("ShowPromotionResultPopup", 3f);
        }

        /// <summary>
        /// Runs 3 s after a successful response. The callback runs before the popup reads
        /// MyJob.Grade. SetData then receives the character from the user's Characters map by id,
        /// so the panel redraws for the next step or for the maximum state.
        /// </summary>
        private void ShowPromotionResultPopup() {
                if( this._promotionCB != null) this._promotionCB();
                promotionResultPopup.SetData(this._charInfo.MyJob.Grade);
                this.SetData(LDHandler.Inst.m_PlayUser.Characters[this._charInfo.id], this._promotionCB);
                Sounds.se_ui_promotion_complete();
                // Re-enables the promote button and the back button after a successful promotion.
                // The failure handler in PromotionRoutine re-enables them too.
                this._isRunPromotion = false;
                DormLogic.mThis.isUseBackButton = true;
        }

        /// <summary>
        /// Blocks a second promotion and the back button until ShowPromotionResultPopup or the
        /// request failure handler clears both flags.
        /// </summary>
        private Coroutine DoPromotion() {
                // Both flags are set before the coroutine starts, so a further tap on the button
                // is refused right away.
                this._isRunPromotion = true;
                DormLogic.mThis.isUseBackButton = false;
                return this.StartCoroutine(this.PromotionRoutine());
        }
        /// <summary>
        /// Sends promoteCharacter with the user uid and the character id, then polls the handler
        /// each frame. The success delegate updates the data and starts the effect; the failure
        /// delegate only logs and clears the busy flags.
        /// </summary>
        private IEnumerator PromotionRoutine() {
                LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
                LoadingManager.inst.ShowSoftLoading(0.3f);

                Debug.LogWarning("promotion Send...Start");

                ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.promoteCharacter)
                .AddParam("uidUser", EditUser.uidUser)
                .AddParam("characterId", _charInfo.id);

                using (PacketHandler hander = PacketHandler.Request(ReqAccout, delegate (RecvData recv) {
                        Debug.LogWarning("promotion complete...");
                        IDictionary Char_IDC = recv.GetData(RES_CMDS.Character);
                        IDictionary Job_IDC = recv.GetData(RES_CMDS.Job);
                        // Only the job record is written back from the response; the book counts
                        // are reduced locally by the table amounts instead of being read from the
                        // server.
                        EditUser.JobBag.UpdateValue(_charInfo.jobId, Job_IDC);
                        if(EditUser.UseItems.ContainsKey(this._dtPromotion.book_0) == true){
                                EditUser.UseItems[this._dtPromotion.book_0].count -= this._dtPromotion.bookCount_0;
                        }
                        // Slots 1 and 2 are skipped when their book id is 0. A book that is not in
                        // UseItems is left alone, so no entry is created here.
                        if(this._dtPromotion.book_1 != 0 && EditUser.UseItems.ContainsKey(this._dtPromotion.book_1) == true) {
                                EditUser.UseItems[this._dtPromotion.book_1].count -= this._dtPromotion.bookCount_1;
                        }
                        if(this._dtPromotion.book_2 != 0 && EditUser.UseItems.ContainsKey(this._dtPromotion.book_2) == true) {
                                EditUser.UseItems[this._dtPromotion.book_2].count -= this._dtPromotion.bookCount_2;
                        }
                        LoadingManager.inst.HideSoftLoading();
                        // The soft loading is hidden before the effect starts. ShowEffect
                        // schedules ShowPromotionResultPopup, which clears the busy flags.
                        this.ShowEffect();
                }, delegate (object obj) {
                        Debug.LogError(obj);
                        this._isRunPromotion = false;
                        DormLogic.mThis.isUseBackButton = true;
                }, true, true)) {
                        // Yielding null checks once per frame, so the coroutine and its using
                        // block last until the handler reports done; the success and failure logs
                        // below only record the outcome.
                        while (hander.isDone == false) {
                                yield return null;
                        }
                        if (hander.isSucess) {
                                Debug.LogWarning("sucess");
                        }
                        else {
                                Debug.LogWarning("fail");
                        }
                }
        }
}
