/*
 * Manages a row of tabs. SetData labels and shows one tab per title and forces the first
 * selection. After that, TouchTapButton highlights the chosen tab, mirrors and restacks the others
 * and reports the index to touchTabCB.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TapButtons : MonoBehaviour {

	[SerializeField] Button[] tapButtons;
	[SerializeField] Image[] tapSelectImages;
	[SerializeField] Text[] tapNameTexts;
	public System.Action<int,bool> touchTabCB;
	public float offSetY = 10f;

	int _preIndex = -1;
	//初期化。起動画面での状態
	//titles = タブの見出しが入る
	public void SetData(string[] titles, int initIndex, System.Action<int,bool> _touchTabCB){
		touchTabCB = _touchTabCB;
		for (int i = 0; i < tapSelectImages.Length; i++) {
			//見出しの数を超えるタブは非表示
			if( i >= titles.Length ){
				tapButtons[i].gameObject.SetActive(false);
				tapNameTexts[i].gameObject.SetActive(false);
			}else{
				tapButtons[i].gameObject.SetActive(true);
				tapNameTexts[i].gameObject.SetActive(true);
				tapNameTexts[i].text = titles[i];
			}
			tapSelectImages[i].gameObject.SetActive(i == initIndex );
		}
		
		TouchTapButton(initIndex,true);
	}
	//フリックでなく、UIで直接タップ判定時に使用
	public void TouchTapUIButton(int index ){
		TouchTapButton(index,false);
	}
	//タブのオンオフの画像の変更と同時に何番目のタブを管理。
	public void TouchTapButton(int index, bool isInit =false ){
		// Tapping the current tab again does nothing; SetData passes isInit to force a full
		// refresh.
		if (_preIndex == index && ! isInit) {
			return;
		}
		_preIndex = index;
		for (int i = 0; i < tapSelectImages.Length; i++) {
			bool isOn = i == index;
			tapSelectImages [i].gameObject.SetActive( isOn );
			// Tabs left of the selection are mirrored horizontally; the selected tab and those to
			// its right are not.
			tapButtons[i].transform.localScale = i >= index ? new Vector3(1,1,1) : new Vector3(-1,1,1);
			if( isOn ){
				tapSelectImages[i].AddChild( tapNameTexts[i] );
			}else{
				tapButtons[i].AddChild( tapNameTexts[i]);
			}
			tapNameTexts[i].transform.AddLocalPosY ( offSetY );
			tapNameTexts [i].transform.localScale = i >= index ? new Vector3 (1, 1, 1) : new Vector3 (-1, 1, 1);
			tapNameTexts [i].color = ! isOn ? Color.gray : Color.white;

			//選択タブより左のタブは手前、それ以外は奥に並べる
			if( i < index ){
				tapButtons[i].transform.SetAsLastSibling();
			}else{
				tapButtons[i].transform.SetAsFirstSibling();
			}
		}
		// Called for every accepted change, including the initial one, with isInit telling them
		// apart.
		if (touchTabCB != null) {
			touchTabCB.Invoke ( index ,isInit);
		}
	}
}
