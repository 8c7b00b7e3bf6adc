using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// PacketHandler against the game-server stand-in, started in this process on a free port.
[Collection("engine")]
public class NetTests
{
	static PacketHandler Send(ReqObject req, Action<RecvData> onRecv = null, Action<object> onError = null)
	{
		using (var handler = PacketHandler.Request(req, onRecv, onError))
		{
			Assert.True(Engine.RunUntil(() => handler.isDone, 600), "no answer for " + req.Cmd);
			return handler;
		}
	}

	static IDictionary SignUp()
	{
		var signup = Send(ReqObject.Create(REQ_CMDS.signup).AddParam("accountType", "guest"));
		Assert.True(signup.isSucess);
		return signup.RecveData.GetData(RES_CMDS.signup);
	}

	static ReqObject Login(long uid, string passcode)
	{
		return ReqObject.Create(REQ_CMDS.login).AddParam("uidUser", uid).AddParam("passcode", passcode)
			.AddParam("platform", PublishOption.Platform).AddParam("version", PublishOption.Version);
	}

	[Fact]
	public void GuestSignupAndLoginGiveTheUserTheServerMade()
	{
		Engine.Reset();
		var global = Global.Inst;
		using (new Play.Server())
		{
			IDictionary account = SignUp();
			long uid = Convert.ToInt64(account["uidUser"]);
			string passcode = Convert.ToString(account["passcode"]);
			LDHandler.Inst.privateData.SetData(uid, passcode);

			bool isUserData = true;
			Send(Login(uid, passcode), recv =>
			{
				IDictionary login = recv.GetData(RES_CMDS.login);
				LDHandler.Inst.Token = Convert.ToString(login["token"]);
				isUserData = bool.Parse(login["isUserData"].ToString());
			});
			Assert.False(isUserData);
			Assert.False(string.IsNullOrEmpty(LDHandler.Inst.Token));

			var create = Send(ReqObject.Create(REQ_CMDS.createUser).AddParam("nickname", "Tester").AddParam("gender", "female"),
				recv => LDHandler.Inst.UpdateUser(recv.GetData(RES_CMDS.User)));
			Assert.True(create.isSucess);
			LDHandler.User user = LDHandler.Inst.m_PlayUser;
			Assert.Equal(uid, user.uidUser);
			Assert.Equal("Tester", user.nickname);
			Assert.Equal(1, user.level);
			Assert.True(user.gold > 0);
			Assert.NotEmpty(user.partyList);
		}
	}

	[Fact]
	public void LoginWithAWrongPasscodeGivesItsErrorCode()
	{
		Engine.Reset();
		var global = Global.Inst;
		using (new Play.Server())
		{
			IDictionary account = SignUp();
			object error = null;
			bool received = false;
			var login = Send(Login(Convert.ToInt64(account["uidUser"]), account["passcode"] + "9"), recv => received = true, obj => error = obj);
			Assert.False(login.isSucess);
			Assert.False(received);
			Assert.Equal(NET_ERROR_CODE.DONT_MATCH_PASSCODE, login.errorCode);
			Assert.Equal(NET_ERROR_CODE.DONT_MATCH_PASSCODE.ToString(), error.ToString());
		}
	}
}
