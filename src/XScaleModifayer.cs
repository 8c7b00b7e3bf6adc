/*
 * Scales the object so its bounds width becomes XMaxSize percent of Screen.width. This runs in
 * Awake and, unless calulateStartOnly is set, on every FixedUpdate.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;
	public float XMaxSize = 10;

	void Awake() {
		Calculate ();
	}

	void FixedUpdate() {
		if (!calulateStartOnly)
						Calculate ();
	}

	public void Calculate() {

		Rect objectBoundsSize = PreviewScreenUtil.getObjectBounds (gameObject);
		if (objectBoundsSize.width <= 0)
			return;

		float maxSize = Screen.width / 100f * XMaxSize;
		if (objectBoundsSize.width < maxSize && scaleDownOnly) {
			return;
				}

		// For example, a screen width of 1000 with XMaxSize 10 gives 100, and a bounds width of
		// 200 gives a delta of 0.5, which halves every scale axis.
		float delta = maxSize / objectBoundsSize.width;

		transform.localScale = transform.localScale * delta;

	}


}
