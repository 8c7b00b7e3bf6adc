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
	[Fact]
	public void AWrongPasscodeTypedIntoTheLoginPopupShowsTheLoginAlert()
	{
		Engine.Reset();
		var global = Global.Inst;
		using (new Play.Server())
		{
			IDictionary account = Play.SignUp();
			System.IO.File.Delete(AL.PersistentStore.GetPath("UserLoginData.json")); // a device that has never logged in
			Play.Load("Title", typeof(TitleLogic));
			Assert.True(Play.Wait(() => Play.At<Button>("deviceLoginPopup/LoginButton").isActiveAndEnabled));

			Play.At<InputField>("deviceLoginPopup/idInputField").text = Convert.ToString(account["uidUser"]);
			Play.At<InputField>("deviceLoginPopup/pwInputField").text = account["passcode"] + "9";
			Play.At<Button>("deviceLoginPopup/LoginButton").OnPointerClick(null);

			Assert.True(Play.Wait(() => Texts().Contains("Login failed")));
			Assert.Equal("Title", Engine.CurrentSceneName);
		}
	}

	static string[] Texts()
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled).Select(t => t.text).ToArray();
	}
}
