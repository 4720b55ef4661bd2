using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using RaltaRa;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// A test that drives the game's scenes through the engine, as a fresh device against a server
    /// stand-in of its own: the game's endpoints point at it, and no token or local data is left from
    /// an earlier test.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly GameServer server = new GameServer(0);

        protected SceneTest()
        {
            server.Start();
            // As Valrovan's Awake does with the active environment, pointed at this server.
            EnvironmentStore.Load();
            Model.Environment environment = EnvironmentStore.ActiveEnvironment;
            environment.Port = server.Port;
            environment.AnalogEndpoint = server.BaseUrl + "/analog/events";
            Settings.Instance.Endpoint = environment.Url;
            NetworkManager.Initialize("/api/client_event");
            AnalogAnalytics.Instance.Init(environment);
            Gilbert.DeleteAllLocalData();
            if (Valrovan.Instance != null)
            {
                Valrovan.Instance.ForceReload();
            }
        }

        /// <summary>Leaves the game on an empty scene, so nothing of this test keeps running in the next.</summary>
        public void Dispose()
        {
            SceneManager.LoadScene("Loader");
            RunFrames(2);
            server.Stop();
        }

        protected static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
            }
        }

        /// <summary>Runs frames until done; the server's answers come in real time.</summary>
        protected static void RunUntil(Func<bool> done, string what, float seconds = 30f)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
                Engine.RunFrame();
                Thread.Sleep(1);
            }
        }

        /// <summary>Presses the active, interactable button of that name (under an object, if given) once it shows.</summary>
        protected static void Tap(string name, Transform under = null)
        {
            Button button = null;
            RunUntil(() => (button = (under == null ? Object.FindObjectsOfType<Button>() : under.GetComponentsInChildren<Button>())
                .FirstOrDefault(b => b.gameObject.name == name && b.isActiveAndEnabled && b.interactable)) != null, "the button " + name);
            button.onClick.Invoke();
            Engine.RunFrame();
        }

        /// <summary>The Splash scene, as at launch.</summary>
        protected static SplashController StartSplash()
        {
            SceneManager.LoadScene("Splash");
            Engine.RunFrame();
            return Object.FindObjectOfType<SplashController>();
        }

        /// <summary>Until the splash has loaded the player's data and shows its welcome and play button.</summary>
        protected static void WaitForWelcome()
        {
            RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.gameObject.name == "welcomeBlurbText" && t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)), "the welcome screen");
            Engine.RunFrame();
        }

        /// <summary>Once the splash shows its welcome, its play button leads to the next scene.</summary>
        protected static void EnterFrom(string next)
        {
            WaitForWelcome();
            Tap("enterGameButton");
            RunUntil(() => SceneManager.GetActiveScene().name == next, "the scene " + next);
        }
    }
}
