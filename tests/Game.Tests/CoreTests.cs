using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class CoreTests
    {
        /// Loading a scene runs its Logic's Awake (SceneLogic's): the scene becomes the current
        /// one and its alert, loading and line-notice managers come up.
        [Fact]
        public void SceneLogicAwakeRegistersTheSceneAndItsManagers()
        {
            Engine.Reset();
            Engine.RegisterScene("Title", typeof(TitleLogic));
            SceneManager.LoadScene("Title");

            Assert.Same(TitleLogic.mThis, SceneLogicInfo.current);
            Assert.True(AlertManager.inst != null);
            Assert.True(LoadingManager.inst != null);
            Assert.True(LineNoticeManager.inst != null);
        }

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
}
