using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The login through Title's ID and passcode popup, against the game-server stand-in in this process.
[Collection("engine")]
public class NetTests
{
	/// The ID and a wrong passcode typed into Title's login popup show the login alert; the right one logs in to Home.
	[Fact]
	public void TheLoginPopupRefusesAWrongPasscodeAndTakesTheRightOneToHome()
	{
		Engine.Reset();
		var global = Global.Inst;
		using (new Play.Server())
		{
			IDictionary account = Play.SignUp();
			string loginData = AL.PersistentStore.GetPath("UserLoginData.json");
			if (System.IO.File.Exists(loginData)) System.IO.File.Delete(loginData); // a device that has never logged in
			Engine.RegisterScene("Home", typeof(HomeLogic));
			Play.Load("Title", typeof(TitleLogic));
			Assert.True(Play.Wait(() => Play.At<Button>("deviceLoginPopup/LoginButton").isActiveAndEnabled));

			// the popup takes the ID that the game shows, which it turns back into the account's uid
			Play.At<InputField>("deviceLoginPopup/idInputField").text = LDHandler.ConvertUIDUser(Convert.ToInt64(account["uidUser"])).ToString();
			Play.At<InputField>("deviceLoginPopup/pwInputField").text = account["passcode"] + "9";
			Play.At<Button>("deviceLoginPopup/LoginButton").OnPointerClick(null);
			Assert.True(Play.Wait(() => Texts().Contains("Login failed")));
			Assert.Contains("Dont match passcode.", Texts());
			Assert.Equal("Title", Engine.CurrentSceneName);

			Play.At<InputField>("deviceLoginPopup/pwInputField").text = Convert.ToString(account["passcode"]);
			Play.At<Button>("deviceLoginPopup/LoginButton").OnPointerClick(null);
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "Home"));
		}
	}

	static string[] Texts()
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled).Select(t => t.text).ToArray();
	}
}
