/*
 * Reads text from the first TextMesh on this object or its children, and writes to all of them.
 * When none exist, get returns empty and set does nothing.
 */
using UnityEngine;

public class SA_Label : MonoBehaviour {

	public string text {
		get {
			if (gameObject == null) {
				return string.Empty;
			}
			
			TextMesh tm = gameObject.GetComponentInChildren<TextMesh>();
			if (tm != null) {
				return tm.text;
			}
			
			return string.Empty;
		}
		set {
			if (gameObject == null) {
				return;
			}

			TextMesh[] tm = gameObject.GetComponentsInChildren<TextMesh>();
			
			foreach(TextMesh m in tm) {
				if (m != null) {
					m.text = value;
				}
			}
		}
	}
}
