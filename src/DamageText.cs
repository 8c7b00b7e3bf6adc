/*
 * Spawns an animated number for a damage or heal amount. SetData maps the type to a prefab path,
 * creates the text as a child and runs a pop, rise and fade. After 0.6 seconds the object removes
 * itself from DamageTextManager's list and is destroyed along with its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageText : TextSetter
{
	private DamageTextManager _manager;
	
	public TextSetter SetData(DamageTextManager manager, DamageTextType type, int value)
	{
		_manager = manager;
		
		string damageText = null;
		
		// Types without a case here, such as none, leave the path null, so no text is spawned.
		switch (type)
		{
		case DamageTextType.dmgnormal:
			damageText = Strings.Path.NormalDamageText;
			break;
		case DamageTextType.dmgcritical:
			damageText = Strings.Path.CriticlaDamageText;
			break;
		case DamageTextType.dmgduration:
			damageText = Strings.Path.DebuffDamageText;
			break;
		case DamageTextType.healnoraml:
		case DamageTextType.healduration:
		case DamageTextType.healdrain:
			damageText = Strings.Path.HealText;
			break;
		}
		
		if(!string.IsNullOrEmpty(damageText))
		{
			ShowTextAnimation(Singleton<ObjectFactory>.Instance.CreateGameObject(damageText).GetComponent<Text>(), value);
		}
		
		return this;
	}
	
	private void ShowTextAnimation (Text targetText, int vlaue)
	{
		// The text gets its own material copy, so changing its colour does not affect other texts
		// that share the material.
		Material newMaterial = Instantiate (targetText.material) as Material;
		targetText.material = newMaterial;
		
		this.AddChild (targetText);
		targetText.transform.localScale = new Vector3 (0,0,0);
		targetText.material.color = new Vector4 (1, 1, 1, 1);
		targetText.transform.localPosition = new Vector3 (0,0,0);
		targetText.text = vlaue.ToString();
		targetText.gameObject.SetActive (true);
		
		// The text grows to 1.2 times size over 0.3 seconds, then settles to 1 over 0.1 seconds
		// once that delay passes.
		LeanTween.scale (targetText.gameObject, new Vector3 (1.2f, 1.2f, 1.2f), 0.3f).setEase (Singleton<AnimationCurvesManager>.Instance.Curves.DamageTextZoomValue); 
		LeanTween.scale (targetText.gameObject, new Vector3 (1, 1, 1), 0.1f).setDelay (0.3f); 
		
		LeanTween.value ( targetText.gameObject, 0.0f, 1.0f, 0.3f ).setOnUpdateRatio ( ( float current, float max ) =>
		{
			if (float.IsInfinity(current) || float.IsNaN(current)) { return; }
			
			targetText.transform.SetLocalPosY (150 * current);
			targetText.material.color = new Color (targetText.color.r, targetText.color.g, targetText.color.b, 1 - current);
		}).setDelay( 0.3f );
		
		LeanTween.delayedCall ( 0.6f, delegate () {
			LeanTween.cancel ( targetText.gameObject );
			_manager.DeleteList( this );
			Destroy ( gameObject );
		});
	}
}
