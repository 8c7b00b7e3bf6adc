/*
 * Keeps a title and its shadow showing the same text. The static text property finds any
 * SA_StatusBar in the scene, and does nothing or returns empty when none exists.
 */
using UnityEngine;

public class SA_StatusBar : MonoBehaviour {
	public TextMesh title;
	public TextMesh shadow;
	
	public void SetText(string text) {
		title.text =  text;
		shadow.text = text;
	}
	
	
	public static string text {
		get {
			SA_StatusBar b =  SA_StatusBar.FindObjectOfType<SA_StatusBar>();
			if(b == null) {
				return string.Empty;
			}
			
			return b.title.text;
		}

		set {
			SA_StatusBar b =  SA_StatusBar.FindObjectOfType<SA_StatusBar>();
			if(b == null) {
				return;
			}
			
			b.SetText(value);
		}
	}
}
