/*
 * Shows a popup for one dice-move AI table row: SetData opens it, copies the row's title and
 * description into the text fields and creates the row's UI prefab under positionObject. Disabling
 * the popup destroys every child of positionObject, so prefabs from earlier opens do not pile up
 * once the popup has been closed.
 */
using UnityEngine;
using UnityEngine.UI;

/**

	페이지: Entry

	주사위 AI 초기화 팝업

 **/

public class DiceAIPopup : PopupUI
{
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text descText;

	[SerializeField]
	private Image positionObject;

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="id">Identifier.</param>
    public void SetData(int id)
    {
        gameObject.SetActive(true);

		_Datatable.DiceMoveAI dmAI = Datatable.Inst.dtDiceMoveAI[id];
		titleText.text = dmAI.popupTitle;
		descText.text = dmAI.popupDesc;

		// 풀링 처리~
		GameObject prefab = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.UIPrefab + "/" + dmAI.popupPrefab);

        // The prefab stays inactive while it is being parented, so its enable-time code runs only
        // after it sits under positionObject.
        prefab.gameObject.SetActive(false);
		positionObject.AddChild(prefab);
		prefab.gameObject.SetActive(true);

		prefab.transform.SetLocalPosY(-15f);
    }

    protected override void OnDisable()
    {
        Transform trans = positionObject.transform;
        // Destroy is deferred to the end of the frame, so caching childCount and indexing by i
        // stays valid while the loop runs.
        for (int i = 0, max = trans.childCount; i < max; i++)
        {
			GameObject obj = trans.GetChild(i).gameObject;
			DestroyObject(obj);
        }

        base.OnDisable();
    }

	public void TouchCloseButton()
	{
		Hide();
	}

	public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
	{
		base.Hide(isFinishDisable, isDestroy);
	}
}
