/*
 * Renders a target object into this RawImage through a private orthographic camera and a
 * RenderTexture sized to the image. Awake builds the camera far below the scene and gives each
 * live instance its own slot in a shared list, so the cameras stand apart. SetTarget places the
 * object in front of its camera.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RenderTargetImage : MonoBehaviour {

	RenderTexture m_Texture;
	Camera  m_RenderCamera;
	Transform m_TargetPos;
	float CameraTabDistance = 200.0f;

	static System.Collections.Generic.List<RenderTargetImage> m_List = new System.Collections.Generic.List<RenderTargetImage>();
	void Awake(){
		if (m_RenderCamera == null) {

			//生成
			GameObject obj = new GameObject("RenderCamera");
			obj.transform.SetParent(transform);
			m_RenderCamera = obj.AddComponent<Camera>();
			m_RenderCamera.nearClipPlane = 0.1f;
			m_RenderCamera.farClipPlane = 150;
			m_RenderCamera.orthographicSize = 360.0f;
			m_RenderCamera.orthographic = true;

			m_TargetPos = new GameObject("targtPos").transform;
			m_RenderCamera.transform.AddChild(m_TargetPos);
			// Placing the target point 100 units ahead keeps it inside the camera's 0.1 to 150
			// clip range.
			m_TargetPos.localPosition += new Vector3(0,0,100);


			var rawImage = GetComponent<RawImage>();

			//RenderTexture生成
			m_Texture = new RenderTexture((int)rawImage.rectTransform.sizeDelta.x, (int)rawImage.rectTransform.sizeDelta.y, 24);
			m_Texture.Create();
			
			m_RenderCamera.targetTexture = m_Texture;
			
			//反映
			rawImage.texture  = m_Texture;
		}
		
		// Reuses the first slot freed by OnDestroy; slot 2, for example, puts the camera at (400,
		// -20000, 400).
		int slot = m_List.IndexOf(null);
		if (slot < 0) { slot = m_List.Count; m_List.Add(this); } else { m_List[slot] = this; }
		m_RenderCamera.transform.position = new Vector3(slot * CameraTabDistance, -20000, slot * CameraTabDistance );
	}


	public void SetTarget( GameObject _targetObject, float _camSize, int _offsetX, int _offsetY )
	{
		m_RenderCamera.orthographicSize = _camSize;
		var pos = m_TargetPos.localPosition;
		pos.x = _offsetX;
		pos.y = _offsetY;
		m_TargetPos.localPosition = pos;
		m_TargetPos.AddChild(_targetObject);
	}

	void OnDestroy(){
		if (m_Texture != null) {
			Destroy (m_Texture);
		}

		int index = m_List.IndexOf(this);
		// The slot is set to null rather than removed, so other instances keep their slot indices.
		if (index >= 0) { m_List[index] = null; }
	}
}
