/*
 * Shows a status image above a battle character. SetData picks the sprite by damage text type and
 * starts an animation that pops the image in, then lifts and fades it, and at 0.6 seconds removes
 * it from DamageTextManager's list and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCharacterState : TextSetter
{
	[SerializeField]
	private Image targetImage;

	private ISceneLogic _scene;
	private DamageTextManager _manager;
	
	public TextSetter SetData(DamageTextManager manager, DamageTextType type, ISceneLogic scene)
	{
		_manager = manager;
		
		// The lookup key is the prefix plus the type name in upper case; an empty result shows no
		// image and starts no animation.
		string spriteName = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.damageTextType + type.ToString().ToUpper());
		_scene = scene;
		
		if(!string.IsNullOrEmpty(spriteName))
		{
			targetImage.gameObject.SetActive (false);
			targetImage.sprite = _scene.GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());
			targetImage.SetNativeSize ();
			targetImage.gameObject.SetActive (true);
			ShowSpriteAnimation();
		}
		
		return this;
	}
	
	private void ShowSpriteAnimation ()
	{
		targetImage.transform.localScale = new Vector3 (0,0,0);
		
		LeanTween.scale (targetImage.gameObject, new Vector3 (1, 1, 1), 0.3f).setEase (Singleton<AnimationCurvesManager>.Instance.Curves.DamageTextZoomValue); 
		
		LeanTween.value ( targetImage.gameObject, 0.0f, 1.0f, 0.3f ).setOnUpdateRatio ( ( float current, float max ) =>
		{
			if (float.IsInfinity(current) || float.IsNaN(current)) { return; }
			
			// targetValue is read on every update, so spacing the manager raises later still moves
			// the label; at current 0.5 it sits at targetValue plus 75 with alpha 0.5.
			gameObject.transform.SetLocalPosY (targetValue + 150 * current);
			
			var color = targetImage.color;
			targetImage.color = new Vector4(color.r, color.g, color.b, 1 - current);
		}).setDelay( 0.3f );

		LeanTween.delayedCall ( 0.6f, delegate (){
			LeanTween.cancel ( targetImage.gameObject );
			_manager.DeleteList( this );
			Destroy ( gameObject );
		});
	}
}
