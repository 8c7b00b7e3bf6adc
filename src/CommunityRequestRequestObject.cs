/*
 * Lists pending friend requests and lets the player cancel them. OnEnable shows soft loading,
 * wires the ScrollView and fetches the list. The response is merged into the play user's
 * FriendRequests, and this panel then works on that same dictionary; its keys are copied into
 * _keys for cell indexing and the count label. A cancel records the chosen key, sends the
 * request's uuid, and on success drops the row and re-syncs from the list the server returns.
 */
using static LDHandler;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using AL;


public class CommunityRequestRequestObject : MonoBehaviour
{
	#region MonoBehaviour functions
	void OnEnable()
	{
		LoadingManager.inst.ShowSoftLoading( 0 );
		ScrollViewInit();
		GetFriendRequestList();
	}
	#endregion

	#region private - member variable
	[SerializeField] private ScrollView scrollView;
	[SerializeField] Text requestCountText;

	/// <summary>
	/// Refers to m_PlayUser.FriendRequests itself, so removals here also change the user's data. It
	/// is null until the first response.
	/// </summary>
	Dictionary<long, LDHandler.FriendRquest> _requestDic;
	/// <summary>
	/// A snapshot array of the dictionary keys; it is rebuilt after every change so cell indices
	/// stay valid.
	/// </summary>
	long[] _keys;
	/// <summary>
	/// Carries the chosen key from CancelButton to the success callback and holds one key at a
	/// time.
	/// </summary>
	long _selectKey;
	#endregion

	// Initialize ScrollView Delgate
	private void ScrollViewInit()
	{
		scrollView.countOfCellDelegate = () =>
		{
			return _requestDic.Count;
		};

		scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
		{
			// 동적 셀 할당
			var cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CommunityCellPrefab);
			var cellPrefab = cell.GetComponent<CommunityCellPrefab>();
			cellPrefab.SetData(CommunityCellPrefab.CommunityCellState.request,
			                   null,
			                   _requestDic[_keys[index]],
			                   CommunityLogic.mThis,
			                   this.VisitButtonCB,
			                   this.CancelButton,
			                   null, null,false);
			contentsRectTransform.AddChild(cell);
			return cell;
		};
	}

	public void VisitButtonCB( object id, CommunityCellPrefab cell )
	{
		
	}

	/// <summary>
	/// Looks up the request by the parsed id and sends that request's uuid, not the key.
	/// </summary>
	public void CancelButton( object id, CommunityCellPrefab cell )
	{
		_selectKey = long.Parse( id.ToString() );
		DoCancel( _requestDic[ _selectKey ].uuid );
	}

	Coroutine GetFriendRequestList()
	{
		return StartCoroutine( GetFriendRequestListRoutine());
	}

	IEnumerator GetFriendRequestListRoutine()
	{
		var EditUser = Inst.m_PlayUser;
		
		Debug.LogWarning("GetFriendRequestListRoutine Send...Start" );

		var ReqAccout = ReqObject.Create( REQ_CMDS.getFriendRequestList ).AddParam( "uidUser", EditUser.uidUser );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("GetFriendRequestListRoutine complete...");
			var data = recv.GetData(RES_CMDS.RequestFriendList);
			// UpdateValues merges the server list into the user's dictionary before it is shared
			// here.
			Inst.m_PlayUser.FriendRequests.UpdateValues(data);
			_requestDic = Inst.m_PlayUser.FriendRequests;
			_keys = _requestDic.Keys.ToArray();

			requestCountText.text = _keys.Length.ToString();
			scrollView.reload();
			LoadingManager.inst.HideSoftLoading();
		}
		                                          , ( obj ) =>
		                                          {
			Debug.LogError(obj);
		}, true, true
        ) )
		{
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

	Coroutine DoCancel( string uuid )
	{
		return StartCoroutine( CancelRoutine( uuid ));
	}

	IEnumerator CancelRoutine( string uuid )
	{
		var EditUser = Inst.m_PlayUser;
		
		Debug.LogWarning("cancelFriendRequest Send...Start" );
		var ReqAccout = ReqObject.Create( REQ_CMDS.cancelFriendRequest ).AddParam( "uidUser", EditUser.uidUser ).AddParam( "uuid", uuid );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("cancelFriendRequest complete...");
			// The local removal updates the count at once. The server list that follows then
			// replaces the dictionary reference and keys again.
			_requestDic.Remove( _selectKey );
			_keys = _requestDic.Keys.ToArray();
			requestCountText.text = _keys.Length.ToString();

			var data = recv.GetData(RES_CMDS.RequestFriendList);
			Inst.m_PlayUser.FriendRequests.UpdateValues(data);
			_requestDic = Inst.m_PlayUser.FriendRequests;
			_keys = _requestDic.Keys.ToArray();
			
			requestCountText.text = _keys.Length.ToString();
			scrollView.reload();
			LoadingManager.inst.HideSoftLoading();
		}
		                                          , ( obj ) =>
		                                          {
			Debug.LogError(obj);
		}, true, true
        ) )
		{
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
