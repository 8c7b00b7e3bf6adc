/*
 * Plays a dice roll on a UI die. Roll starts a coroutine that spawns a dust effect and drives the
 * Animator up and then down. Between the two it calls SetDiceNumber, which turns m_DiceSnapshot to
 * fixed Euler angles for the mode and face, some with a random angle on one axis. OnEnable clears
 * the Animator flags that the coroutine sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AL;

public class Dice : MonoBehaviour
{
    public GameObject					m_DiceSnapshot;
	public Animator						m_Animator;
	
	void OnEnable()
	{
		m_Animator.Play("idle");
		m_Animator.SetBool("ToUp", false);
		m_Animator.SetBool("ToDown", false);
	}

	void OnDisable()
	{
		Debug.Log("Dice.OnDisable()");
	}
	
	/// <summary>
	/// Returns the coroutine so a caller can yield on it; with the two one-second waits a roll
	/// lasts about two seconds.
	/// </summary>
	public Coroutine Roll(DiceMode _mode, int _diceNum, bool Excellent)
	{
		return StartCoroutine(RollRoutine(_mode, _diceNum, Excellent));
	}	
	
	private IEnumerator RollRoutine(DiceMode _mode, int _diceNum, bool Excellent)
	{
		// With no Animator the coroutine ends at once: no effect, no sound, and the face is never
		// set.
		if (m_Animator != null)
		{
			if (Excellent)
			{
				// Excellent rolls use a different dust effect; each is passed to AddChild on the
				// UIEffectCamera transform and moved 100 units along local z.
				GameObject effect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, Strings.Resource.dice_excellentdust01.ToString()));
				MonoSingle<UIEffectCamera>.mThis.transform.AddChild(effect);
				effect.transform.localPosition += new Vector3(0, 0, 100);
			}
			else
			{
				GameObject effect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, Strings.Resource.dice_jumpdust01.ToString()));
				MonoSingle<UIEffectCamera>.mThis.transform.AddChild(effect);
				effect.transform.localPosition += new Vector3(0, 0, 100);
			}
			
			m_Animator.SetBool("ToUp", true);
			Sounds.diceShootAndDrop();
			yield return new WaitForSeconds(1f);
			SetDiceNumber(_mode, _diceNum);					
			m_Animator.SetBool("ToDown", true);
			yield return new WaitForSeconds(1f);
			
			if (Excellent)
			{
				GameObject effect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, Strings.Resource.dice_excellentstar01.ToString()));
				MonoSingle<UIEffectCamera>.mThis.transform.AddChild(effect);
				effect.transform.localPosition += new Vector3(0, 0, 100);
			}
		}
	}
	
	/// <summary>
	/// A number of 0 or less changes nothing. In DICE_4 a number above 4 leaves the zero vector,
	/// the pose of face 4, and in DICE_4x2 a number above 8 gives the pose of face 6.
	/// </summary>
	public void SetDiceNumber(DiceMode _mode, int _diceNum)
	{
		Vector3				r_vec3			=	new Vector3(0, 0, 0);
		
		switch (_mode)
		{
		    case DiceMode.DICE_4:
				if (_diceNum > 0)
				{
				    switch (_diceNum)
				    {
				        case 1:			r_vec3.x = 0f; r_vec3.y = 0f; r_vec3.z = 120f;	break;
				        case 2:			r_vec3.x = 0f; r_vec3.y = 0f; r_vec3.z = 240f;	break;
				        case 3:			r_vec3.x = -55f; r_vec3.y = 120f; r_vec3.z = Random.Range(0f, 180f);				break;
				        case 4:			r_vec3.x = 0f; r_vec3.y = 0f; r_vec3.z = 0f;	break;
				    }
				    
        			if (m_DiceSnapshot != null)
				    {
				        m_DiceSnapshot.transform.localEulerAngles = r_vec3;
				    }
				}
				
				break;
			// Unlisted modes fall to the six-sided table, where a number above 6 reuses face 1's
			// angles and every face gets a random 0 to 180 degree turn about y.
			case DiceMode.DICE_6:
			default:
				if (_diceNum > 0)
				{
		    		switch (_diceNum)
				    {
				        case 1:			r_vec3.x = 180f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 0f;		break;
				        case 2:			r_vec3.x = 0f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 90f;		break;
				        case 3:			r_vec3.x = 0f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 270f;		break;
				        case 4:			r_vec3.x = 90f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 0f;		break;
				        case 5:			r_vec3.x = 0f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 0f;		break;
				        case 6:			r_vec3.x = 270f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 0f;		break;
				        default:		r_vec3.x = 180f; r_vec3.y = Random.Range(0f, 180f); r_vec3.z = 0f;		break;
				    }
				    
        			if (m_DiceSnapshot != null)
				    {
				        m_DiceSnapshot.transform.localEulerAngles = r_vec3;
				    }
				}
				
				break;
			
			case DiceMode.DICE_4x2:
				if (_diceNum > 0)
				{
    				switch (_diceNum)
				    {
				        case 1:			r_vec3.x = 180f;	r_vec3.y = 0f;	r_vec3.z = 0f;		break;
				        case 2:			r_vec3.x = 0f;		r_vec3.y = 0f;	r_vec3.z = 180f;	break;
				        case 3:			r_vec3.x = 0f;		r_vec3.y = 90f;	r_vec3.z = 0f;		break;
				        case 4:			r_vec3.x = 0f;		r_vec3.y = 270f;r_vec3.z = 0f;		break;
				        
				        case 5:			r_vec3.x = 180f;	r_vec3.y = 0f;	r_vec3.z = 90f;		break;
				        case 6:			r_vec3.x = 0f;		r_vec3.y = 0f;	r_vec3.z = 0;		break;
				        case 7:			r_vec3.x = 0f;		r_vec3.y = 180f;r_vec3.z = 0f;		break;
				        case 8:			r_vec3.x = 90f;		r_vec3.y = 0f;	r_vec3.z = 0f;		break;
				    }
				    
				    if (m_DiceSnapshot != null)
				    {
				        m_DiceSnapshot.transform.localEulerAngles = r_vec3;
				    }
				}
			break;
		}
	}
}
