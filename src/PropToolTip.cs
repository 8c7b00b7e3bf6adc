using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 프랍 툴팁.
/// </summary>
public class PropToolTip : MonoBehaviour 
{
	#region Define

	#endregion

	#region Variable

	/// <summary>
	/// 프랍 오브젝트.
	/// </summary>
	private IPropObject m_PropObject = null;
	/// <summary>
	/// 오브젝트 카메라.
	/// </summary>
	private Camera m_ObjectCam = null;
	/// <summary>
	/// UI 카메라.
	/// </summary>
	private Camera m_UiCam = null;
	/// <summary>
	/// 타이틀 텍스트.
	/// </summary>
	public Text m_Title = null;
	/// <summary>
	/// 설명 텍스트.
	/// </summary>
	public Text m_Desc = null;
	/// <summary>
	/// 내 트렌스폼.
	/// </summary>
	private RectTransform m_Trans = null;
	/// <summary>
	/// 텍스트의 기본사이즈.
	/// </summary>
	private float m_TextOriginalSize = 0f;
	/// <summary>
	/// RectTransform의 기본사이ㄷ.
	/// </summary>
	private float m_RectOriginalSize = 0f;

	#endregion


	/// <summary>
	/// Base heights are recorded so LateUpdate can grow the panel by exactly as much as the
	/// description grew.
	/// </summary>
	void Awake()
	{
		m_Trans = GetComponent<RectTransform>();
		// 텍스트 기본 사이즈 저장.
		m_TextOriginalSize = m_Desc.rectTransform.sizeDelta.y;
		m_RectOriginalSize = m_Trans.sizeDelta.y;
	}

	void LateUpdate()
	{
		// The tooltip follows the prop every frame. The prop's world position goes through the
		// board camera to the screen, then through the UI camera back to UI world space.
		if(m_PropObject != null)
		{
			Transform objTrans = m_PropObject.GetTransform();
			Vector3 pos = m_ObjectCam.WorldToScreenPoint(objTrans.position);
			// 오브젝트 스크린 좌표를 UI 월드 좌표로 변환.
			pos = m_UiCam.ScreenToWorldPoint(pos);
			// z좌표 지우기. UI카메라에 z좌표 없애는 효과.
			pos.z = 0f;
			m_Trans.position = pos;
			// 텍스트의 사이즈 변경을 확인.
			float textSize = m_Desc.rectTransform.sizeDelta.y - m_TextOriginalSize;
			// The panel only grows. For example, text from 40 to 70 turns a 100 panel into 130.
			// Text shorter than its original height leaves the panel size unchanged.
			if(textSize > 0f)
			{
				// 변경값이 있다면 값을 갱신.
				Vector2 vec = m_Trans.sizeDelta;
				vec.y = m_RectOriginalSize + textSize;
				m_Trans.sizeDelta = vec;
			}
		}
	}

	/// <summary>
	/// 보여주기.
	/// </summary>
	public void Show(IPropObject _Prop, Camera boardCam, Camera uiCam, Transform _canvas)
	{
		// 캔버스에 붙임.
		_canvas.AddChild(gameObject);
		// Starts invisible and fades in over 0.2 seconds.
		CanvasGroup Group = GetComponent<CanvasGroup>();
		Group.alpha = 0f;

		m_PropObject = _Prop;
		m_ObjectCam = boardCam;
		m_UiCam = uiCam;
		// 타이틀 설명 세팅.

		PropProperty prop = m_PropObject.GetPorpProperty();

		// If there is no desc entry, the title and description keep the prefab's text.
		_Datatable.DungeonEventDesc pData;
		// 정적데이터에서 정보를 가저옴.
		if(Datatable.Inst.dtDungeonEventDesc.TryGetValue((int)prop.eventType, out pData))
		{
			m_Title.text = pData.title;
			// For these two event types the desc is a format string filled with the remaining
			// active turns, so the prop must implement IRemainCountObject.
			if (prop.eventType == DgEvent.barricade || prop.eventType == DgEvent.bow)
			{
                IRemainCountObject obj = (object)_Prop as IRemainCountObject;
				m_Desc.text = string.Format(pData.desc, obj.RemainActiveTurn());
			}
			else
				m_Desc.text = pData.desc;
		}
		// 페이드 인.
		LeanTween.value(gameObject, 0f, 1f, 0.2f)
			.setOnUpdate( (float alpha) => { Group.alpha = alpha; } );
	}

	/// <summary>
	/// 끄기.
	/// </summary>
	public void Hide()
	{
		// Clearing the prop first stops LateUpdate from moving the tooltip during the fade-out.
		// The object is destroyed when the fade ends.
		m_PropObject = null;
		CanvasGroup Group = GetComponent<CanvasGroup>();
		Group.alpha = 1f;
		// 페이드 아웃 이후 종료.
		LeanTween.value(gameObject, 1f, 0f, 0.2f)
			.setOnUpdate( (float alpha) => { Group.alpha = alpha; } )
			.setOnComplete( () => { Destroy(gameObject); } );
	}
}
