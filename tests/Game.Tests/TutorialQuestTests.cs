using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The main tutorial's steps and the sub-tutorials' guides, for a user that the game-server stand-in
// has just made.
[Collection("engine")]
public class TutorialQuestTests
{
	static TutorialStory Story()
	{
		Engine.Step();
		return Play.Find<TutorialStory>();
	}

	static void Tap(TutorialStory story)
	{
		story.transform.Find("nextButton").GetComponent<Button>().onClick.Invoke();
	}

	/// A new user's first Home starts the tutorial: story 1 plays line by line, then story 2, and
	/// the step after it opens the sign-up form.
	[Fact]
	public void FirstHomePlaysStoryOneThenStoryTwo()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Engine.RegisterScene("Home", typeof(HomeLogic));
			SceneManager.LoadScene("Home");

			TutorialStory story = Story();
			Assert.Equal(101, TutorialManager.inst.CurrentTutorialId);
			Assert.Equal(1, story.storyId);
			int line = Datatable.Inst.dtStoryEvent[1].startDialogue;
			for (; line != 0; line = Datatable.Inst.dtStoryDialogue[line].nextDialogueId)
			{
				Assert.Equal(Datatable.Inst.dtStoryDialogue[line].dialogue, story.transform.Find("dialogueText").GetComponent<Text>().text);
				Tap(story);
			}

			story = Story();
			Assert.Equal(103, TutorialManager.inst.CurrentTutorialId);
			Assert.Equal(2, story.storyId);
			while (story.dialogue != null)
				Tap(story);

			Assert.Null(Story());
			Assert.Equal(104, TutorialManager.inst.CurrentTutorialId);
		}
	}

	/// The sign-up form refuses a name that another player has, and its Done then takes another name.
	[Fact]
	public void SignUpFormTakesANewNameAfterATakenOne()
	{
		using (new Play.Server())
		{
			Play.NewUser("Taken");
			IDictionary account = Play.SignUp();
			Play.LogIn(Convert.ToInt64(account["uidUser"]), Convert.ToString(account["passcode"]));
			BuiltInStringTable.Instance.Load(); // as the title does
			Engine.RegisterScene("Home", typeof(HomeLogic));
			SceneManager.LoadScene("Home");
			for (TutorialStory story = Story(); story != null; story = Story())
				Tap(story);
			var name = Play.At<InputField>("tutorialRegistPopup/NameField");
			Assert.True(name.gameObject.activeInHierarchy);

			name.text = "Taken";
			Play.Tap("tutorialRegistPopup/SubmitButton");
			string taken = BuiltInStringTable.Instance.GetString(NET_ERROR_CODE.DUPLICATE_NICKNAME.ToString());
			Assert.True(Play.Wait(() => Play.Alert() != null && Play.Alert().transform.Find("subTitleLabel").GetComponent<Text>().text == taken));
			Play.Tap("OkButton");

			name.text = "Fresh";
			Play.Tap("tutorialRegistPopup/SubmitButton");
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.nickname == "Fresh"));
		}
	}

	static void Click(string path)
	{
		Play.At<Button>(path).OnPointerClick(null);
		Engine.Run(3);
	}

	/// A new user whose tutorial stands at step id enters the scene, which takes the next step.
	static void EnterAt(int id, string scene, Type logic)
	{
		Play.NewUser();
		Play.LoadUserData();
		TutorialManager.inst.CurrentTutorialId = id;
		Play.Load(scene, logic);
	}

	/// In World at step 201, the dungeon, its ready button and the partner choice's start each move the
	/// tutorial on, so the board starts at 301 and shows story 4.
	[Fact]
	public void PartnerChoiceStartMovesTheTutorialOnToTheBoard()
	{
		using (new Play.Server())
		{
			Engine.RegisterScene("Board", typeof(BoardLogic));
			EnterAt(106, "World", typeof(WorldLogic));
			Assert.Equal(201, TutorialManager.inst.CurrentTutorialId);
			Click("worldMapObj/Dungeon1");
			Click("worldMapObj/rewardInfoPopup/readyButton");
			Assert.Equal(203, TutorialManager.inst.CurrentTutorialId);
			Click("worldMapObj/friendChoicePopup/startButton");
			Assert.True(Play.Wait(() => Play.Find<TutorialStory>() != null));
			Assert.Equal(301, TutorialManager.inst.CurrentTutorialId);
			Assert.Equal(4, Play.Find<TutorialStory>().storyId);
		}
	}

	/// A user whose saved step is one of World's (201) logs in again: Home goes back to the gate panel
	/// that leads to World, with the header, and World goes on at 201.
	[Fact]
	public void SavedWorldStepGoesOnFromHomesGate()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Play.Send(ReqObject.Create(REQ_CMDS.tutorial).AddParam("tutorialType", "main").AddParam("sequence", 201));
			Play.LoadUserData();
			GameDataManager.inst.InitManagerInit();
			Play.Load("Home", typeof(HomeLogic));
			Assert.True(Play.Wait(() => HomeLogic.mThis.gateTutorialPanel.activeInHierarchy));
			Assert.True(Play.At<Transform>("topUI").gameObject.activeSelf);
			Play.Load("World", typeof(WorldLogic));
			Assert.Equal(201, TutorialManager.inst.CurrentTutorialId);
		}
	}

	/// After the main tutorial, the first dorm visit shows a new fellow's popup first, if a reward brought
	/// one, then, once its Close is tapped, plays the skill guide's story; its end records it in the
	/// server, so the next visit shows none.
	[Fact]
	public void DormSkillGuidePlaysOnce()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			GameDataManager.inst.newFellowList.Add((int)server.Account().user.playerUnitId);
			Play.Enter("Dorm", typeof(DormLogic));
			Assert.Null(Story());
			Click("newFellowAnimation/closeButton");
			Assert.Empty(GameDataManager.inst.newFellowList);
			TutorialStory story = Story();
			Assert.Equal(Datatable.Inst.dtSubTutorial[2].storyEventId, story.storyId);
			Tap(story);
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.subTutorialSeq.Contains(2)));
			Assert.Contains(2, (System.Collections.Generic.List<int>)server.Account().user.subTutorialSeq);

			Play.Enter("Dorm", typeof(DormLogic));
			Assert.Null(Story());
		}
	}

	/// The dorm's first tutorial steps go on by the party editor's Equipment (702) and the fitting
	/// room's Close (703), which then points at the way home (704).
	[Fact]
	public void DormStepsGoOnByEquipmentAndClose()
	{
		using (new Play.Server())
		{
			EnterAt(602, "Dorm", typeof(DormLogic));
			Tap(Story());
			Assert.Equal(702, TutorialManager.inst.CurrentTutorialId);
			Click("dormPartyEdit/equipButton");
			Assert.Equal(703, TutorialManager.inst.CurrentTutorialId);
			Click("fitting/closeButton");
			Assert.Equal(704, TutorialManager.inst.CurrentTutorialId);
			Assert.True(DormLogic.mThis.homeButtonTutorialPanel.activeSelf);
		}
	}

	/// After the tutorial, closing Home's daily login shows the achievement panel of the reward guide,
	/// whose scene plays the guide's story once.
	[Fact]
	public void RewardGuidePointsAtTheAchievementsAfterTheTutorial()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			GameDataManager.inst.isCheckedLogin = false;	// the session's first Home asks for the daily login
			Play.Enter("Home", typeof(HomeLogic));
			Play.ConfirmEventPopup();
			Assert.True(Play.Wait(() => Play.At<Transform>("loginEventObject").gameObject.activeSelf));
			Click("loginEventObject/closeButton");
			Assert.True(Play.Wait(() => HomeLogic.mThis.achievementTutorialPanel.activeSelf));
			Engine.RegisterScene("Achievement", typeof(AchievementLogic));
			Click("achievementTutorialPanel/Achievement");
			Assert.True(Play.Wait(() => Play.Find<TutorialStory>() != null));
			Assert.Equal(Datatable.Inst.dtSubTutorial[4].storyEventId, Play.Find<TutorialStory>().storyId);
		}
	}

	/// A craft made in the tutorial saves its step (tutorialSeq 9011) in the server; a login there goes
	/// on at Home by story 300 and the atelier panel, past the craft (1107).
	[Fact]
	public void CraftsSavedStepGoesOnAtHomeToTheAtelier()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.recipe, 40001, 1);
			server.Give(RewardType.material, 30001, 1);
			server.Give(RewardType.material, 30002, 1);
			Play.Send(ReqObject.Create(REQ_CMDS.makeEquipment).AddParam("recipeId", 40001).AddParam("tutorialSeq", 9011));
			Play.LoadUserData();
			GameDataManager.inst.InitManagerInit();
			Play.Load("Home", typeof(HomeLogic));
			TutorialStory story = Story();
			Assert.Equal(300, story.storyId);
			Tap(story);
			Assert.True(HomeLogic.mThis.atelierTutorialPanel.activeSelf);
			Assert.Equal(1107, TutorialManager.inst.CurrentTutorialId);
		}
	}
}
