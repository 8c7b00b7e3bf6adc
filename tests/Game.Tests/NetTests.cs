using System;
using System.Collections;
using UnityEngine;
using Xunit;

// PacketHandler against the game-server stand-in, started in this process on a free port.
[Collection("engine")]
public class NetTests
{
	[Fact]
	public void GuestSignupAndLoginGiveTheUserTheServerMade()
	{
		Engine.Reset();
		var global = Global.Inst;
		using (new Play.Server())
		{
			IDictionary account = Play.SignUp();
			long uid = Convert.ToInt64(account["uidUser"]);
			string passcode = Convert.ToString(account["passcode"]);
			LDHandler.Inst.privateData.SetData(uid, passcode);

			bool isUserData = true;
			Play.Request(Play.Login(uid, passcode), recv =>
			{
				IDictionary login = recv.GetData(RES_CMDS.login);
				LDHandler.Inst.Token = Convert.ToString(login["token"]);
				isUserData = bool.Parse(login["isUserData"].ToString());
			});
			Assert.False(isUserData);
			Assert.False(string.IsNullOrEmpty(LDHandler.Inst.Token));

			var create = Play.Request(ReqObject.Create(REQ_CMDS.createUser).AddParam("nickname", "Tester").AddParam("gender", "female"),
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
			IDictionary account = Play.SignUp();
			object error = null;
			bool received = false;
			var login = Play.Request(Play.Login(Convert.ToInt64(account["uidUser"]), account["passcode"] + "9"), recv => received = true, obj => error = obj);
			Assert.False(login.isSucess);
			Assert.False(received);
			Assert.Equal(NET_ERROR_CODE.DONT_MATCH_PASSCODE, login.errorCode);
			Assert.Equal(NET_ERROR_CODE.DONT_MATCH_PASSCODE.ToString(), error.ToString());
		}
	}
}
