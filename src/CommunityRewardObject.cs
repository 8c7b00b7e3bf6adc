/*
 * Runs the community reward panel. OnEnable wires the ScrollView to a fixed count of nine rows and
 * reloads it, and each row is a community cell prefab added without data. DoRecive starts a
 * coroutine that sends a strengthenEquipment request with the player's uidUser and only logs the
 * outcome.
 */
using static LDHandler;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using AL;


public class CommunityRewardObject : MonoBehaviour
{
	#region MonoBehaviour functions
	void OnEnable()
	{
		ScrollViewInit();
		scrollView.reload();
	}
	#endregion
	
	#region private - member variable
	[SerializeField] private ScrollView scrollView;
	#endregion
	
	// Initialize ScrollView Delgate
	private void ScrollViewInit()
	{
		scrollView.countOfCellDelegate = () =>
		{
			// The row count is fixed at 9 and does not depend on any data.
			return 9;
		};
		
		scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
		{
			// 동적 셀 할당
			var cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CommunityCellPrefab);
			// The cell gets no SetData call, so it shows the prefab's own contents.
			contentsRectTransform.AddChild(cell);
			return cell;
		};
	}

	public void ReciveButtonCB( object id )
	{

	}

	Coroutine DoRecive( object id )
	{
		return StartCoroutine( ReciveRoutine( id ));
	}

	IEnumerator ReciveRoutine( object id )
	{
		var EditUser = Inst.m_PlayUser;
		
		Debug.LogWarning("Strengthen Send...Start" );
		
		var ReqAccout = ReqObject.Create( REQ_CMDS.strengthenEquipment ).AddParam( "uidUser", EditUser.uidUser );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("Strengthen complete...");
		}
		                                          , ( obj ) =>
		                                          {
			Debug.LogError(obj);
		}, true, true
        ) )
		{
			// Checks once per frame until the request finishes, then logs success or failure.
			while (!hander.isDone)
				yield return null;
			
			if (hander.isSucess)
			{
				Debug.LogWarning("sucess");       
			}
			else
			{
				Debug.LogWarning("fail");  
			}
		}     
	}
}
