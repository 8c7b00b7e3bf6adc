/*
 * Prop that, after base initialization, spawns the arrow effect prefab indexed by the prop's
 * DefaultLook. The effect is placed as a child at the prop's origin, on the prop's own layer.
 */
using UnityEngine;

public class SlideObject : DefaultPropObject {
    public GameObject[] arrowEffectsPrefab;

	public override void InitWithData()
	{
		base.InitWithData();

		// 방향성 이펙트 생성.
        Debug.Log("방향은? " + GetPorpProperty().DefaultLook);
		if(arrowEffectsPrefab[GetPorpProperty().DefaultLook] != null)
        {
            GameObject obj = GameObject.Instantiate(arrowEffectsPrefab[GetPorpProperty().DefaultLook]) as GameObject ;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
			// layer 설정.
			obj.SetLayerAll(gameObject.layer);
            obj.SetActive(true);
        }
	}
}
