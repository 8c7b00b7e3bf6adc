using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the job tests share: the game-server stand-in in this process, frames that wait for its answers,
/// a new user made the way the game makes one, and the ways into a scene and to its objects.
/// </summary>
static class Play
{
	/// <summary>Starts stubs/GameServer's listener in this process; Dispose stops it.</summary>
	public sealed class Server : IDisposable
	{
		readonly object m_Running;

		/// <summary>The server's state (GameServer.Game).</summary>
		public readonly object Game;

		public Server()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.sln")))
				root = Path.GetDirectoryName(root);
			string dll = Directory.GetFiles(Path.Combine(root, "stubs", "GameServer", "bin"), "GameServer.dll", SearchOption.AllDirectories)
				.OrderByDescending(File.GetLastWriteTimeUtc).First();
			m_Running = Assembly.LoadFrom(dll).GetType("GameServer.Program").GetMethod("Start").Invoke(null, new object[] { 0, Path.Combine(root, "data") });
			PacketHandler.ServerUrl = (string)m_Running.GetType().GetField("Url").GetValue(m_Running);
			Game = m_Running.GetType().GetField("Game").GetValue(m_Running);
		}

		/// <summary>The account of uid in the server, by default the logged-in user's.</summary>
		public dynamic Account(long uid = 0)
		{
			return Game.GetType().GetMethod("FindAccount").Invoke(Game, new object[] { uid == 0 ? LDHandler.Inst.privateData.uid : uid });
		}

		/// <summary>The server gives the user a reward, as a dungeon or a quest would have given it by then.</summary>
		public void Give(RewardType type, int id, int value)
		{
			MethodInfo grant = Game.GetType().GetMethod("Grant", BindingFlags.Instance | BindingFlags.NonPublic);
			lock (Game)
				grant.Invoke(Game, new object[] { Account(), new Dictionary<string, object>(), Enum.ToObject(grant.GetParameters()[2].ParameterType, (int)type), id, value });
		}

		/// <summary>The server mails the user a reward (as its level-up mails are sent).</summary>
		public void Mail(RewardType type, int value)
		{
			MethodInfo send = Game.GetType().GetMethod("SendMail", BindingFlags.Instance | BindingFlags.NonPublic);
			var reward = new Dictionary<string, object> { { "type", (int)type }, { "id", 0 }, { "value", value } };
			lock (Game)
				send.Invoke(Game, new object[] { Account(), "PlayerLevelReward", "2", new List<Dictionary<string, object>> { reward }, "icon_common/mail_gift" });
		}

		public void Dispose() { m_Running.GetType().GetMethod("Stop").Invoke(m_Running, null); }
	}

	/// <summary>Runs frames until cond holds; the server answers on its own threads, so frames wait for it.</summary>
	public static bool Wait(Func<bool> cond, int seconds = 10)
	{
		var until = DateTime.UtcNow.AddSeconds(seconds);
		while (!cond() && DateTime.UtcNow < until)
		{
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return cond();
	}

	/// <summary>Sends req and waits for its answer, whether success or error; the handler tells which.</summary>
	public static PacketHandler Request(ReqObject req, Action<RecvData> onRecv = null, Action<object> onError = null)
	{
		using (var handler = PacketHandler.Request(req, onRecv, onError))
		{
			Assert.True(Wait(() => handler.isDone), "no answer for " + req.Cmd);
			return handler;
		}
	}

	public static void Send(ReqObject req, Action<RecvData> onRecv = null)
	{
		Assert.True(Request(req, onRecv).isSucess, req.Cmd + " failed");
	}

	/// <summary>A guest account made by the server: its uidUser and passcode.</summary>
	public static IDictionary SignUp()
	{
		IDictionary account = null;
		Send(ReqObject.Create(REQ_CMDS.signup).AddParam("accountType", "guest"), recv => account = recv.GetData(RES_CMDS.signup));
		return account;
	}

	public static ReqObject Login(long uid, string passcode)
	{
		return ReqObject.Create(REQ_CMDS.login).AddParam("uidUser", uid).AddParam("passcode", passcode)
			.AddParam("platform", PublishOption.Platform).AddParam("version", PublishOption.Version);
	}

	/// <summary>Logs in to an account as the title does: its passcode kept, the login's token taken.</summary>
	public static void LogIn(long uid, string passcode)
	{
		LDHandler.Inst.privateData.SetData(uid, passcode);
		Send(Login(uid, passcode), recv => LDHandler.Inst.Token = Convert.ToString(recv.GetData(RES_CMDS.login)["token"]));
	}

	/// <summary>A dungeon entered and cleared, as the board's end sends it.</summary>
	public static void ClearDungeon(int dungeonId)
	{
		IDictionary entry = null;
		Send(ReqObject.Create(REQ_CMDS.entryDungeon).AddParam("dungeonId", dungeonId), recv => entry = recv.GetData(RES_CMDS.EntryDungeon));
		Send(ReqObject.Create(REQ_CMDS.clearDungeon).AddParam("dungeonData", new Dictionary<string, object> {
			{ "dungeonId", dungeonId }, { "entryNumber", entry["entryNumber"] }, { "clearType", "clear" } }));
	}

	public static void LoadTables()
	{
		if (Datatable.Inst.dtDungeon.Count > 0)
			return;
		var load = Datatable.Inst.Load();
		while (load.MoveNext()) { }
	}

	/// <summary>A guest signs up, logs in and makes a user; then the game's after-login step runs.</summary>
	public static void NewUser(string nickname = "Tester")
	{
		Engine.Reset();
		var global = Global.Inst;
		LoadTables();
		IDictionary account = SignUp();
		LogIn(Convert.ToInt64(account["uidUser"]), Convert.ToString(account["passcode"]));
		Send(ReqObject.Create(REQ_CMDS.createUser).AddParam("nickname", nickname).AddParam("gender", "female"),
			recv => LDHandler.Inst.UpdateUser(recv.GetData(RES_CMDS.User)));
		GameDataManager.inst.InitManagerInit();
	}

	/// <summary>The player's data (units, dungeons, friends, mail..) as the title loads it after the login.</summary>
	public static void LoadUserData(bool fresh = true)
	{
		bool loaded = false;
		Singleton<GameManager>.Instance.StartCoroutine(LDHandler.Inst.Req_UserDataRoutine(() => loaded = true, fresh));
		Assert.True(Wait(() => loaded));
	}

	/// <summary>
	/// The user past the tutorial, the user's data loaded as GameManager.LoadingUserData loads it after the
	/// login (with the tables it rebuilds), the last dungeon set, then the scene through GameSceneManager.
	/// </summary>
	public static void Enter(string scene, Type logic)
	{
		TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
		LoadUserData();
		Datatable.Inst.dungeonInfoRewardDictionary.Clear();
		Datatable.Inst.MakeDungeonInfoRewardList();
		Datatable.Inst.MakeItemRecipeWithMaterialList();
		GameDataManager.inst.SetLastDungeon();
		GameDataManager.inst.m_DifficultyLevel = 1; // the world map takes it from the last dungeon
		Engine.RegisterScene(scene, logic);
		Singleton<GameSceneManager>.Instance.LoadSceneLevel(scene);
		Engine.Run(3);
	}

	/// <summary>Only the scene: loaded as Unity's SceneManager loads it, one frame run.</summary>
	public static void Load(string scene, Type logic)
	{
		Engine.RegisterScene(scene, logic);
		SceneManager.LoadScene(scene);
		Engine.Step();
	}

	/// <summary>A copy of the prefab named as T, made as ObjectFactory makes one: the prefab's T with its parts.</summary>
	public static T Prefab<T>() where T : Component
	{
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name));
		go.SetActive(false);
		return go.GetComponent<T>();
	}

	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A tap on the button at path, as the host's click gives it.</summary>
	public static void Tap(string path) { At<Button>(path).OnPointerClick(null); }

	/// <summary>Home's first visit of a session shows the flagged notice's event popup before the daily login: its OK.</summary>
	public static void ConfirmEventPopup()
	{
		Assert.True(Wait(() => Engine.AllGameObjects.Any(g => g.name == "EventPopupPrefab(Clone)" && g.activeInHierarchy)));
		Tap("EventPopupPrefab(Clone)/confirmButton");
	}

	/// <summary>The alert shown last.</summary>
	public static AlertView Alert() { return UnityEngine.Object.FindObjectsOfType<AlertView>().LastOrDefault(); }

	/// <summary>The object at a path under the scene's root, else the first object whose path ends with it.</summary>
	public static T At<T>(string path) where T : Component
	{
		Transform under = SceneLogicInfo.current == null ? null : ((Component)SceneLogicInfo.current).transform.Find(path);
		return (under != null ? under.gameObject : Engine.AllGameObjects.First(g => Engine.PathOf(g).EndsWith(path))).GetComponent<T>();
	}
}
