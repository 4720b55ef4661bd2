using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class EngineTests : SceneTest
    {
        static T[] Live<T>() where T : Object
        {
            return Object.FindObjectsOfType<T>();
        }

        /// <summary>
        /// The base of every job: the engine loads Splash as at launch, whose controller makes the
        /// Valrovan prefab; another copy of the prefab destroys itself (the singleton guard), and loading
        /// the next scene keeps the first one (DontDestroyOnLoad) without making another.
        /// </summary>
        [Fact]
        public void SplashThenLobbyKeepsOneValrovan()
        {
            SceneManager.LoadScene("Splash");
            RunFrames(5);

            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Assert.Single(Live<SplashController>());
            var first = Assert.Single(Live<Valrovan>());

            Object.Instantiate(Resources.Load("Prefabs/Valrovan") as GameObject);
            RunFrames(2);
            Assert.Same(first, Assert.Single(Live<Valrovan>()));

            SceneManager.LoadScene("Lobby");
            RunFrames(1);

            Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
            Assert.Empty(Live<SplashController>());
            Assert.Single(Live<LobbyController>());

            RunFrames(5);
            Assert.Same(first, Assert.Single(Live<Valrovan>()));
            Assert.True(first);
        }
    }
}
