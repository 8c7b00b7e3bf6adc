/*
 * Builds the notice canvas under this object and turns server notifications into on-screen
 * notices. Awake instantiates the canvas prefab, keeps its Canvas and the NoticeCanvas root, then
 * registers packet handlers. The achievement and mission handlers parse each incoming id, call
 * CreateToolTip (which needs that root) and set a 'new' flag in GameDataManager. A
 * store-achievement notification clears platform achievements by id, and a token-mismatch network
 * error sends the game back to the title scene.
 */
using UnityEngine;
using System.Collections;

public class NoticeManager : Singleton<NoticeManager>
{
	public enum NoticeType
	{
		Achievement,
		Mission
	}
	
	Transform m_NoticeRoot = null;
	Canvas m_MainCanvas;
	public Canvas MainCanvas{ get { return m_MainCanvas; } }
	
	protected override void Awake()
	{
		base.Awake();

		GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject( Strings.GetResourcePath(Strings.Path.UIPrefab, "NoticeUICanvasPrefab") );
		go.transform.SetParent(transform);
		m_MainCanvas = go.GetComponentInChildren<Canvas>();
		m_NoticeRoot = go.GetComponent<NoticeCanvas>().m_NoticeRoot;

		PacketHandler.RegistRecvCmdObserver( RES_CMDS.AchievementNotify, AchievementNotify );
		PacketHandler.RegistRecvCmdObserver( RES_CMDS.MissionNotify, MissionNotify );
		
		PacketHandler.RegistErrorObserver(NET_ERROR_CODE.DONT_MATCH_TOKEN, DontMatchToken);
		
		PacketHandler.RegistRecvCmdObserver( RES_CMDS.StoreAchieveNoti, StoreAchievementNotify );
	}
	public void StoreAchievementNotify(object _obj){
		if(_obj==null) return;
		IList ids = (IList)_obj;
		foreach(var id in ids)
		{
			// Each element is turned to text and then parsed, so boxed numbers and numeric strings
			// both work. Non-numeric text makes int.Parse throw.
			int i = int.Parse( id.ToString() );
			Singleton<GameManager>.Instance.ClearPlatformAchivements((StoreAchievementType)i);
		}
	}
	void DontMatchToken(){
		Singleton<GameSceneManager>.Instance.GoTitle();
	}
	void AchievementNotify(object _obj)
	{
		IList ids = (IList)_obj;
		foreach(var id in ids)
		{
			int i = int.Parse( id.ToString() );
			CreateToolTip(NoticeType.Achievement, i );
		}
		// This is set to true even when the list is empty.
		GameDataManager.inst.isNewAchievement = true;
	}
	void MissionNotify(object _obj)
	{
		IList ids = (IList)_obj;
		// Example: ids [3, 0, 5] show tips for 3 and 5 and set isNewMission to true. [0] shows
		// nothing and sets it to false. A null or empty list leaves the flag as it was.
		bool check = false;
		if(ids != null && ids.Count > 0){
			foreach(var id in ids)
			{
				int i = int.Parse( id.ToString() );
				if( i > 0 )
				{
					CreateToolTip(NoticeType.Mission, i );
					check = true;
				}
			}
			GameDataManager.inst.isNewMission = check;
		}
	}
	
	public NoticeToolTip CreateToolTip(NoticeType _type, int _id)
	{   
		NoticeToolTip returnTip = null;

		// Every tooltip already under the root is shifted down before the new one is attached.
		NoticeToolTip[] tips = m_NoticeRoot.GetComponentsInChildren<NoticeToolTip>();
		if(tips != null && tips.Length > 0){
			foreach(NoticeToolTip curtip in tips){
				curtip.ShiftDown();
			}
		}
		switch(_type)
		{
			case NoticeType.Achievement :
			{
                // The id indexes the achievement table to get the title text.
                returnTip = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPrefab, "Ahievement_Notice"))
						.GetComponent<NoticeToolTip>()
						.AttachTo(m_NoticeRoot)
						.SetTitle( Datatable.Inst.dtAchievement[_id].name );
				break;
			}
			case NoticeType.Mission :
			{
				returnTip = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPrefab, "Mission_Notice"))
						.GetComponent<NoticeToolTip>()
						.AttachTo(m_NoticeRoot)
						.SetTitle( Datatable.Inst.dtMission[_id].name );
				break;
			}
		}
		return returnTip;
	}
}
