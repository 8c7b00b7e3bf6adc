/*
 * Spins the object about its local Z axis at 100 degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	void Update () {
		transform.localEulerAngles += Vector3.forward * Time.deltaTime * 100f;
	}
}
