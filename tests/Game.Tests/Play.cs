using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// What the job tests share: the game-server stand-in in this process, frames that wait for its answers,
/// and a new user made the way the game makes one.
/// </summary>
static class Play
{
	/// <summary>Starts stubs/GameServer's listener in this process (as NetTests does); Dispose stops it.</summary>
	public sealed class Server : IDisposable
	{
		readonly object m_Running;

		public Server()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.sln")))
				root = Path.GetDirectoryName(root);
			string dll = Directory.GetFiles(Path.Combine(root, "stubs", "GameServer", "bin"), "GameServer.dll", SearchOption.AllDirectories)
				.OrderByDescending(File.GetLastWriteTimeUtc).First();
			m_Running = Assembly.LoadFrom(dll).GetType("GameServer.Program").GetMethod("Start").Invoke(null, new object[] { 0, Path.Combine(root, "data") });
			PacketHandler.ServerUrl = (string)m_Running.GetType().GetField("Url").GetValue(m_Running);
		}

		public void Dispose() { m_Running.GetType().GetMethod("Stop").Invoke(m_Running, null); }
	}

	/// <summary>Runs frames until cond holds; the server answers on its own threads, so frames wait for it.</summary>
	public static bool Wait(Func<bool> cond)
	{
		var until = DateTime.UtcNow.AddSeconds(10);
		while (!cond() && DateTime.UtcNow < until)
		{
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return cond();
	}

	public static void Send(ReqObject req, Action<RecvData> onRecv = null)
	{
		using (var handler = PacketHandler.Request(req, onRecv, null))
		{
			Assert.True(Wait(() => handler.isDone), "no answer for " + req.Cmd);
			Assert.True(handler.isSucess, req.Cmd + " failed");
		}
	}

	/// <summary>A guest signs up, logs in and makes a user; then the game's after-login step runs.</summary>
	public static void NewUser(string nickname = "Tester")
	{
		Engine.Reset();
		var global = Global.Inst;
		if (Datatable.Inst.dtDungeon.Count == 0)
		{
			var load = Datatable.Inst.Load();
			while (load.MoveNext()) { }
		}
		IDictionary account = null;
		Send(ReqObject.Create(REQ_CMDS.signup).AddParam("accountType", "guest"), recv => account = recv.GetData(RES_CMDS.signup));
		long uid = Convert.ToInt64(account["uidUser"]);
		LDHandler.Inst.privateData.SetData(uid, Convert.ToString(account["passcode"]));
		Send(ReqObject.Create(REQ_CMDS.login).AddParam("uidUser", uid).AddParam("passcode", Convert.ToString(account["passcode"]))
			.AddParam("platform", PublishOption.Platform).AddParam("version", PublishOption.Version),
			recv => LDHandler.Inst.Token = Convert.ToString(recv.GetData(RES_CMDS.login)["token"]));
		Send(ReqObject.Create(REQ_CMDS.createUser).AddParam("nickname", nickname).AddParam("gender", "female"),
			recv => LDHandler.Inst.UpdateUser(recv.GetData(RES_CMDS.User)));
		GameDataManager.inst.InitManagerInit();
	}
}
