/*
 * Shows floating damage, heal and status text for one actor, set up by InitBattle for a combat
 * actor or by InitBoard for a prop actor. InitBattle loads the number and status prefabs,
 * subscribes to the actor's damage and heal events and follows its hpbar node each frame; spawned
 * texts are kept in a list so new ones push older ones apart. Prop actor events spawn texts at the
 * projected hpbar position, outside that list. OnDestroy unsubscribes the matching handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DamageTextManager : MonoBehaviour 
{
	private LDMember _ldMember;
	private PropActor _propActor;
	private CombatActor _combatActor;

	private float rate;
	private GameObject damageTextObject;
	private GameObject stateTextObject;

	private float offSetY = -50f;

	private List<TextSetter> textList = 	new List<TextSetter>();

	private void OnDestroy()
	{
		if(_ldMember != null && _ldMember.m_MemberActor != null)
		{
			_ldMember.m_MemberActor.OnDamageText -= SetDamageText;
			_ldMember.m_MemberActor.OnHeal -= SetDamageText;
		}
		else if (_propActor != null)
		{
			_propActor.OnDamageText -= SetPropActorDamageText;
			_propActor.OnHealText -= SetPropActorHealText;
		}
	}
	
	/// <summary>
	/// This must run before any event fires, because the spawn methods instantiate the prefabs
	/// loaded here.
	/// </summary>
	public void InitBattle(CombatActor _actor)
	{
		_ldMember = _actor.m_MemberData;
		_combatActor = _actor;

		damageTextObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.battleCharacterDamageTextPrefab, false);
		stateTextObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.battleStateTextPrefab, false);

		_actor.OnDamageText += SetDamageText;
		_actor.OnHeal += SetDamageText;
	}
	
	public void InitBoard(PropActor propActor)
	{
		_propActor = propActor;
		_propActor.OnDamageText += SetPropActorDamageText;
		_propActor.OnHealText += SetPropActorHealText;
	}

	private void SetDamageText(DamageTextType _type, int _dmg, int _defensedValue)
	{
		// Damage, heal and none go to the number path. Critical adds the critical label before a
		// critical number. Status types get only a label, and unlisted types produce nothing.
		switch (_type)
		{
		case DamageTextType.none:
		case DamageTextType.dmgnormal:
		case DamageTextType.dmgcritical:
		case DamageTextType.dmgduration:
		case DamageTextType.healnoraml:
		case DamageTextType.healduration:
		case DamageTextType.healdrain:
			SetBattleDamageText(_type, _dmg);
			break;
		case DamageTextType.critical:
			SetBattleStateText(_type);
			SetBattleDamageText(DamageTextType.dmgcritical, _dmg);
			break;
		case DamageTextType.miss:
		case DamageTextType.resist:
		case DamageTextType.revival:
		case DamageTextType.counterAttack:
		case DamageTextType.bonus:
		case DamageTextType.poison:
		case DamageTextType.stun:
		case DamageTextType.silence:
		case DamageTextType.shield:
		case DamageTextType.immunephysical:
		case DamageTextType.immunemagic:
		case DamageTextType.immunedivine:
			SetBattleStateText(_type);
			break;
		}
	}

	private IEnumerator test()
	{
		yield return new WaitForSeconds(Random.Range(0, 1f));
		SetBattleDamageText(DamageTextType.dmgnormal, 100);
	}
	
	private void SetHealText(int value)
	{
		SetBattleDamageText(DamageTextType.healnoraml, value);
	}
	
	private void SetPropActorDamageText(SpineActor _actor, int _damage)
	{
		ShowTextAnimation(Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CriticlaDamageText).GetComponent<Text>(), GetDamageTextPosition(_actor), _damage.ToString());
	}
	
	private void SetPropActorHealText(SpineActor _actor, int _damage)
	{
		ShowTextAnimation(Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HealText).GetComponent<Text>(), GetDamageTextPosition(_actor), _damage.ToString());
	}
	
	/// <summary>
	/// Projects the hpbar node through the board's main camera to the screen, then into the
	/// foreground camera's world space, and lowers it by offSetY: a projected y of 300 becomes 250.
	/// The z value comes from the foreground camera.
	/// </summary>
	private Vector3 GetDamageTextPosition(SpineActor actor)
	{
		Vector3 screenPoint = Vector3.zero;

		if(MonoSingle<BoardLogic>.mThis != null)
		{
			screenPoint = MonoSingle<BoardLogic>.mThis.mainCamera.WorldToScreenPoint(actor.CurrnetSnapShot.FindNode("hpbar").transform.position);
			screenPoint = MonoSingle<BoardLogic>.mThis.foregroundCamera.ScreenToWorldPoint(screenPoint);
		}

		return new Vector3(screenPoint.x, screenPoint.y + offSetY, MonoSingle<BoardLogic>.mThis.foregroundCamera.transform.position.z);
	}

	private void SetBattleDamageText(DamageTextType type, int value)
	{
		DamageText instance = Instantiate(damageTextObject).GetComponent<DamageText>();
		
		this.AddChild (instance);
		instance.transform.localPosition = new Vector3 (0,0,0);
		AppendToList (instance.SetData(this, type, value));
	}
	
	private void SetBattleStateText(DamageTextType type)
	{
		BattleCharacterState instance = Instantiate (stateTextObject).GetComponent<BattleCharacterState>();
		this.AddChild (instance);
		instance.transform.localPosition = new Vector3 (0,0,0);
		AppendToList (instance.SetData(this, type, MonoSingle<BattleLogic>.mThis));
	}
	
	private void AppendToList(TextSetter setter)
	{
		if (textList == null)
		{
			textList = new List<TextSetter> ();
		}
		
		textList.Add (setter);
		
		// Walks from newest to oldest; when an entry is less than 50 above the one before it, the
		// older entry's targetValue rises by the shortfall. Example: older at y 10 and newer at y
		// 0 give a distance of -10, so the older one rises by 60.
		for (int i = textList.Count - 1; i >= 0; i--)
		{
			if (i != 0)
			{
				float beforeY = textList [i - 1].transform.localPosition.y;
				float y = textList [i].transform.localPosition.y;
				float distance = y - beforeY;
				
				if (distance < 50)
				{
					textList [i - 1].targetValue += 50 - distance;
				}
			}
		}
	}
	
	public void DeleteList(TextSetter setter)
	{
		// A setter that is not in the list is ignored, so removing it twice has no effect.
		if ( textList.Contains ( setter ) )
		{
			textList.Remove ( setter );
		}
	}

	private void ShowTextAnimation (Text targetText, Vector3 targetPosition, string textStr)
	{
		// A material copy keeps this text's fade from changing other texts that share the
		// material.
		Material newMaterial = Instantiate (targetText.material) as Material;
		targetText.material = newMaterial;
		
		this.AddChild(targetText);
		targetText.transform.localScale = new Vector3 (0,0,0);
		targetText.material.color = new Vector4 (1, 1, 1, 1);
		// The world position from GetDamageTextPosition is applied first, then local z is zeroed
		// so the text sits in this object's plane.
		targetText.rectTransform.position = targetPosition;
		targetText.rectTransform.localPosition = new Vector3(targetText.rectTransform.localPosition.x, targetText.rectTransform.localPosition.y, 0);
		
		targetText.text = textStr;
		targetText.gameObject.SetActive(true);
		// The text grows to 1.2 over 0.3 seconds and settles to 1. From 0.3 seconds it rises 150
		// over 0.5 seconds while its _Color alpha falls from 1 to 0 with the ratio. It is
		// destroyed when the move completes, 0.8 seconds in all.
		LeanTween.scale (targetText.gameObject, new Vector3 (1.2f, 1.2f, 1.2f), 0.3f).setEase(Singleton<AnimationCurvesManager>.Instance.Curves.DamageTextZoomValue); 
		LeanTween.scale (targetText.gameObject, new Vector3 (1f, 1f, 1f), 0.1f).setDelay(0.3f); 
		
		// 매터리얼 연출
		LeanTween.moveLocalY (targetText.gameObject, targetText.transform.localPosition.y + 150f, 0.5f).setDelay(0.3f)
			.setOnUpdateRatio ( (float current, float max) => 
			{
				targetText.material.SetColor("_Color", new Color (1, 1, 1, 1 - current));
			}
		).setOnComplete(() =>
		{
			Destroy(targetText.gameObject);
		});
		
	}
	private void Update ()
	{
		// Only InitBattle sets _combatActor, so a manager set up for a prop actor stays where it
		// is.
		if(_combatActor != null)
		{
			gameObject.transform.position = _combatActor.FindNode("hpbar").transform.position;
		}
	}
}
