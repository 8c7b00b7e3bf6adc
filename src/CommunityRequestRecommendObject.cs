/*
 * Drives the friend recommendation and search panel. OnEnable shows a soft loading indicator,
 * resets the data, wires the ScrollView delegates and asks the server for suggested friends. Each
 * response fills _recommendDic, keyed by user id, and _keys, which sets the display order; cells
 * read their data through _keys[index]. A search replaces the same list with nickname matches and
 * sets _isSearch, which is passed to every cell. The request button sends a friend request and, on
 * success, removes that row without reloading.
 */
using static LDHandler;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using AL;


public class CommunityRequestRecommendObject : MonoBehaviour
{
	#region MonoBehaviour functions
	void OnEnable()
	{
		LoadingManager.inst.ShowSoftLoading( 0 );
		_recommendDic = new Dictionary<long, LDHandler.Friend>();
		ScrollViewInit();
		GetRecommendList();
	}
	#endregion

	#region private - member variable

	[SerializeField] private ScrollView scrollView;
	/// <summary>
	/// Display order of _recommendDic keys. It must be rebuilt whenever the dictionary changes,
	/// because cell indices map through it. It is null until the first response arrives.
	/// </summary>
	List<long> _keys;
	/// <summary>
	/// Passed to each cell so it knows whether the row came from a search or from suggestions.
	/// </summary>
	bool _isSearch = false;
	string findName = string.Empty;

	Dictionary<long, LDHandler.Friend> _recommendDic = new Dictionary<long, LDHandler.Friend>();
	#endregion

	// Initialize ScrollView Delgate
	private void ScrollViewInit()
	{
		// The row count comes from the dictionary, so it has to stay in step with _keys.
		scrollView.countOfCellDelegate = () =>
		{
			return _recommendDic.Count;
		};

		// A fresh cell object is created through ObjectFactory for each index and given the friend
		// data plus the visit and request callbacks.
		scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
		{
			// 동적 셀 할당
			var cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CommunityCellPrefab);
			var cellPrefab = cell.GetComponent<CommunityCellPrefab>();
			cellPrefab.SetData(CommunityCellPrefab.CommunityCellState.recommend,
			                   _recommendDic[_keys[index]],
			                   null,
			                   CommunityLogic.mThis,
			                   this.VisitButtonCB,
			                   this.RequestButtonCB,
			                   null,
			                   null,
			                   _isSearch);
			contentsRectTransform.AddChild(cell);
			return cell;
		};
	}

	#region 서버 통신 코드

	/// <summary>
	/// Only stores the term; nothing is sent until the search button is pressed.
	/// </summary>
	public void SetNameString( string str )
	{
		findName = str;
		Debug.LogWarning( findName );
	}

	public void TouchSearchButton()
	{
		// An empty or null name does nothing.
		if( !string.IsNullOrEmpty( findName ))
		{
			DoSearch( findName );
		}
	}

	public void TouchReflashButton()
	{
		GetRecommendList();
	}

	public void VisitButtonCB( object id, CommunityCellPrefab cell )
	{
		
	}

	/// <summary>
	/// The id arrives as an object and is parsed to a long. Only none and clear send a request; the
	/// other states show an alert instead.
	/// </summary>
	public void RequestButtonCB( object id, CommunityCellPrefab cell )
	{
		var type = cell.searchFriendType;
		switch( type )
		{
		case CommunityCellPrefab.SearchFriendType.none:
		case CommunityCellPrefab.SearchFriendType.clear:
			DoRequest( long.Parse( id.ToString() ));
			break;
		case CommunityCellPrefab.SearchFriendType.request:
			// 이미 초대하셨습니다.
			AlertManager.inst.ShowAlertView( TextConst.COMMUNITY_POPUP_ALREADYINVITE_TITLE, TextConst.COMMUNITY_POPUP_ALREADYINVITE_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
			break;
		case CommunityCellPrefab.SearchFriendType.recive:
			// 이미 초대되었습니다.
			AlertManager.inst.ShowAlertView( TextConst.COMMUNITY_POPUP_ALREADYINVITED_TITLE, TextConst.COMMUNITY_POPUP_ALREADYINVITED_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
			break;
		case CommunityCellPrefab.SearchFriendType.friend:
			// 이미 친구입니다.
			AlertManager.inst.ShowAlertView( TextConst.COMMUNITY_POPUP_ALREADYFRIEND_TITLE, TextConst.COMMUNITY_POPUP_ALREADYFRIEND_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
			break;
		}
	}

	Coroutine GetRecommendList()
	{
		return StartCoroutine( GetRecommendListRoutine() );
	}

	IEnumerator GetRecommendListRoutine()
	{
		var EditUser = Inst.m_PlayUser;

		Debug.LogWarning("GetRecommendList Send...Start" );
		
		// The suggestFriends request carries the player's uidUser.
		var ReqAccout = ReqObject.Create( REQ_CMDS.suggestFriends ).AddParam( "uidUser", EditUser.uidUser );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("GetRecommendList complete...");
			
			var data = recv.GetData(RES_CMDS.SuggestFriends);

			_recommendDic.Clear();
			
			// Each response key is a user id. Its value dictionary is copied into a new Friend
			// through Util.GetFields.
			foreach (var key in data.Keys)
			{
				var friendData = new Friend();
				Util.GetFields(friendData, (IDictionary)data[key]);
				
				_recommendDic.Add(long.Parse(key.ToString()), friendData);
			}
			
			_keys = _recommendDic.Keys.ToList();
			
			// Orders rows by lastLogin, newest first. Values 300, 100 and 200 display as 300, 200,
			// 100.
			_keys.Sort((x, y) => {
				if( _recommendDic[ x ].lastLogin > _recommendDic[ y ].lastLogin )
				{
					return -1;
				}
				else if( _recommendDic[ x ].lastLogin == _recommendDic[ y ].lastLogin )
				{
					return 0;
				}
				else
				{
					return 1;
				}
			});

			_isSearch = false;
			scrollView.reload();
			// Only this success path hides the soft loading shown in OnEnable; the error callback
			// just logs.
			LoadingManager.inst.HideSoftLoading();
		}
		                                          , ( obj ) =>
		                                          {
			Debug.LogError(obj);
		}, true, true
        ) )
		{
			while (!hander.isDone) yield return null;
			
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

	Coroutine DoSearch( string name )
	{
		return StartCoroutine( SearchRoutine( name ));
	}

	IEnumerator SearchRoutine( string name )
	{
		var EditUser = Inst.m_PlayUser;
		
		Debug.LogWarning("Search friend Send...Start" );
		
		var ReqAccout = ReqObject.Create( REQ_CMDS.searchFriend ).AddParam( "uidUser", EditUser.uidUser ).AddParam( "nickname", name );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("Search friend complete...");
			
			var data = recv.GetData(RES_CMDS.SearchFriends);
			_recommendDic.Clear();
			foreach (var key in data.Keys)
			{
				var friendData = new Friend();
				Util.GetFields(friendData, (IDictionary)data[key]);
				
				_recommendDic.Add(long.Parse(key.ToString()), friendData);
			}
			
			// Search results keep the dictionary's key order with no lastLogin sort.
			_keys = _recommendDic.Keys.ToList();
			_isSearch = true;
			scrollView.reload();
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

	Coroutine DoRequest( long friendUid )
	{
		return StartCoroutine( RequestRoutine( friendUid ));
	}

	IEnumerator RequestRoutine( long friendUid )
	{
		var EditUser = Inst.m_PlayUser;
		
		Debug.LogWarning("DoRequest Send...Start" );
		
		var ReqAccout = ReqObject.Create( REQ_CMDS.requestFriend ).AddParam( "uidUser", EditUser.uidUser ).AddParam( "uidFriend", friendUid );
		
		using( var hander = PacketHandler.Request( ReqAccout,
		                                          ( recv ) =>
		                                          {
			Debug.LogWarning("DoRequest complete...");
			// The scroll row index is looked up in _keys before the key is removed, because
			// IndexOf would return -1 afterwards.
			if( _recommendDic.ContainsKey( friendUid ))
			{
				_recommendDic.Remove( friendUid );
				scrollView.removeAt( _keys.IndexOf( friendUid ));
				_keys.Remove( friendUid );
			}
			// 친구요청완료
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
	#endregion
}
