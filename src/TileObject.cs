using UnityEngine;

/// <summary>
/// 타일을 렌더링 해줄 타일 오브젝트.
/// </summary>
public class TileObject : MonoBehaviour {

	#region Variable

	/// <summary>
	/// x 좌표.
	/// </summary>
	public int x = 0;
	/// <summary>
	/// y 좌표.
	/// </summary>
	public int y = 0;
	/// <summary>
	/// 타일 선택 이펙트.
	/// </summary>
	public GameObject tileSelectEffect = null;
	/// <summary>
	/// 움직일 수 있는 상태일 때에 보이는 오브젝트.
	/// </summary>
	public GameObject m_MoveableObject = null;
	/// <summary>
	/// 타일을 터치했을 때.
	/// </summary>
	public System.Action onTouch = null;
	/// <summary>
	/// 경로를 보일 때.
	/// </summary>
	public System.Action onShowPath = null;
	/// <summary>
	/// 안전 지역.
	/// </summary>
	public Sprite m_TileSafe = null;
	/// <summary>
	/// 비안전 지역.
	/// </summary>
	public Sprite m_TileUnSafe = null;

	private PolygonCollider2D m_Coll = null;

	private Vector3 m_SaveLocalPos;
	/// <summary>
	/// 밝기에 대한 변화를 주기위하여 쉐이더를 백업.
	/// </summary>
	private Shader m_SaveShader;

	#endregion


	/// <summary>
	/// 처음 생성 시.
	/// </summary>
	void Awake()
	{
		// Tiles start without the movable marker.
		m_MoveableObject.SetActive(false);
	}

	/// <summary>
	/// x, y 좌표.
	/// </summary>
	public static Vector3 GetTile3DPos(int x, int y)
	{
		// Isometric mapping: a step in x moves by (+64, +25) and a step in y by (+64, -25). z
		// equals y so that higher tiles sort behind lower ones. For example, (2,1) gives (192, 25,
		// 25).
		float px = 64 * x + 64 * y;
		float py = 25 * (x - y);
		float pz = py;
		return new Vector3(px, py, pz);
	}

	/// <summary>
	/// 타일 오브젝트 세팅.
	/// </summary>
	public TileObject SetData(int x, int y, Sprite _sprite)
	{
		this.x = x;
		this.y = y;
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		renderer.sprite = _sprite;

		// Diamond 128 wide and 50 tall, centred 5 units below the tile origin.
		float TileHeight = -12f;
		// 해당 좌표에 맞게 다이아몬드 Collider 생성.
		Vector2[] colliderPoints = new Vector2[]{
			new Vector2(0, 32f + TileHeight),
			new Vector2(64f, 7f + TileHeight),
			new Vector2(0, -18f + TileHeight),
			new Vector2(-64f, 7f + TileHeight)
		};
		m_Coll = gameObject.GetComponent<PolygonCollider2D>();
		m_Coll.pathCount = 1;
		m_Coll.points = colliderPoints;

		// Same formula as GetTile3DPos; keep both in step.
		float px = 64 * x + 64 * y;
		float py = 25 * (x - y);
		float pz = py;
		transform.localPosition = new Vector3(px, py, pz);

		// 타일 효과 Off.
		HideMovableTileObject();

		// Saved after placement; OnStepOn bounces relative to this.
		m_SaveLocalPos = transform.localPosition;
		name = "TileObject (" + x + ", " + y + ")";

		return this;
	}

	/// <summary>
	/// 무브오브젝트를 넣을 수 있는지.
	/// </summary>
	/// <returns></returns>
	public bool IsMoveableOjbectOn()
	{
		return m_MoveableObject.activeSelf;
	}

	/// <summary>
	/// 움직일 수 있는 오브젝트 자리 보여주기.
	/// </summary>
	public void ShowMovable(bool bSafe)
	{
		m_MoveableObject.GetComponent<SpriteRenderer>().sprite = bSafe ? m_TileSafe : m_TileUnSafe;
		m_MoveableObject.SetActive(true);
	}

	/// <summary>
	/// 움직일 수 있는 오브젝트 타일 숨겨주기.
	/// </summary>
	public void HideMovableTileObject()
	{
		m_MoveableObject.SetActive(false);
		// Hiding also drops the touch handler, so clicks do nothing until a new one is set.
		onTouch = null;
		ResetBright();
	}

	/// <summary>
	/// 클릭 시.
	/// </summary>
	public void OnTileClick()
	{
		if (onTouch != null)
		{
			onTouch();
		}
	}

	/// <summary>
	/// 밟고 움직였을 때.
	/// </summary>
	public void OnStepOn()
	{
		// Cancelling running tweens first keeps repeated steps from stacking and drifting off the
		// saved position.
		LeanTween.cancel(gameObject);
		LeanTween.moveLocal(gameObject, m_SaveLocalPos + Vector3.down * 6f, 0.1f).setOnComplete(
			() =>
			{
				LeanTween.moveLocal(gameObject, m_SaveLocalPos, 0.1f);
			});
	}

	/// <summary>
	/// 밝기 리셋.
	/// </summary>
	public void ResetBright()
	{
		// A non-null m_SaveShader means brightness was changed. Every child is restored to that
		// single saved shader.
		if(m_SaveShader != null)
		{
			SpriteRenderer[] rens = GetComponentsInChildren<SpriteRenderer>();
			foreach (var ren in rens)
			{
				if(ren.gameObject != m_MoveableObject)
					ren.material.shader = m_SaveShader;
			}
			m_SaveShader = null;
		}
	}

	/// <summary>
	/// 밝기 설정.
	/// </summary>
	public void SetBright(bool bBright)
	{
		Shader shader = Shader.Find("Sprites/Additive");
		SpriteRenderer[] rens = GetComponentsInChildren<SpriteRenderer>();
		foreach(var ren in rens)
		{
			if(ren.gameObject != m_MoveableObject)
			{
				// Only the first shader is saved, so repeated calls keep the original instead of
				// Additive.
				if (m_SaveShader == null)
					m_SaveShader = ren.material.shader;
				ren.material.shader = shader;
				// A scale of 1.2 brightens and 0.7 darkens. Using .material gives each renderer
				// its own material instance.
				ren.material.SetFloat("_ColorScale", bBright ? 1.2f : 0.7f);
			}
		}
	}
}
