/*
 * Copies the renderer's material in Awake, so the texture property changes only this object's
 * material.
 */
using UnityEngine;

public class SA_Texture : MonoBehaviour {

	void Awake() {
		GetComponent<Renderer>().material = new  Material(GetComponent<Renderer>().material);
	}
	
	public Texture texture {
		get {
			return GetComponent<Renderer>().material.mainTexture;
		}
		set {
			GetComponent<Renderer>().material.mainTexture = value;
		}

	}

}
