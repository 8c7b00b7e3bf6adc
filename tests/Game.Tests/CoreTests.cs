using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class CoreTests
{
	/// Title's enter handler goes through GameSceneManager.LoadSceneLevel("Home"): the Title
	/// scene is gone and HomeLogic is awake.
	[Fact]
	public void TitleEnterLoadsHome()
	{
		Engine.Reset();
		Engine.RegisterScene("Title", typeof(TitleLogic));
		Engine.RegisterScene("Home", typeof(HomeLogic));
		SceneManager.LoadScene("Title");
		TitleLogic title = TitleLogic.mThis;

		title.OnEnter(null);

		Assert.Equal("Home", Engine.CurrentSceneName);
		Assert.True(title == null);
		Assert.True(HomeLogic.mThis != null);
		Assert.Same(HomeLogic.mThis, SceneLogicInfo.current);
	}
}
