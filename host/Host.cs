// The start: the console program that stands where the Unity player would. It starts the game server
// stand-in on the port of the active environment in BuildSettings.json, loads the scene Splash as the
// engine does at launch, then runs frames at real-time pace while it reads actions from standard input,
// one a line (see Usage). What happens is the game's own code; the host only presses, sends and waits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using GameServerStandIn;
using Opencoding.CommandHandlerSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    internal static class Program
    {
        private const string Usage =
            "Actions, one a line: a debug console command (as typed into the in-game console); " +
            "tap NAME [N]; send COMPONENT METHOD [ARG]; server METHOD [ARGS]; screen; wait SECONDS; back; pause; resume; quit.";

        /// <summary>Simulated seconds the frames go on after the last line of a piped input.</summary>
        private const float DrainSeconds = 1f;

        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

        private static volatile bool inputEnded;

        private static GameServer server;

        private static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            server = StartServer();
            Console.WriteLine("host: " + Usage);

            SceneManager.LoadScene("Splash");

            Thread reader = new Thread(ReadInput);
            reader.IsBackground = true;
            reader.Name = "stdin reader";
            reader.Start();

            RunLoop();

            if (server != null)
            {
                server.Stop();
            }
            return 0;
        }

        /// <summary>The game server stand-in on the port of the active environment (Local) in BuildSettings.json.</summary>
        private static GameServer StartServer()
        {
            TextAsset settings = Resources.Load<TextAsset>("BuildSettings");
            int port = settings == null ? 0 : ActiveEnvironmentPort(settings.text);
            if (port == 0)
            {
                Console.WriteLine("host: no active environment with a port in BuildSettings.json; no game server started");
                return null;
            }
            GameServer server = new GameServer(port);
            // The server's accounts last beside the data folder, so the next start signs in from the saved token;
            // the setting GAME_SERVER_STATE names another file, so that devices with their own data folders share one server.
            server.StateFile = Environment.GetEnvironmentVariable("GAME_SERVER_STATE") ?? Application.persistentDataPath.TrimEnd('/', '\\') + ".server.json";
            server.Start();
            // It serves the content of its own data files, as the real server holds its events, tournaments and packs.
            server.LoadContent(System.IO.Path.Combine(AppContext.BaseDirectory, "Server"));
            Console.WriteLine("host: game server at " + server.BaseUrl);
            return server;
        }

        /// <summary>The port of the active environment, the one named Local first; 0 when none has one.</summary>
        private static int ActiveEnvironmentPort(string json)
        {
            int port = 0;
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement environments;
                if (!document.RootElement.TryGetProperty("environments", out environments) || environments.ValueKind != JsonValueKind.Array)
                {
                    return 0;
                }
                foreach (JsonElement environment in environments.EnumerateArray())
                {
                    JsonElement active;
                    JsonElement portValue;
                    if (!environment.TryGetProperty("active", out active) || active.ValueKind != JsonValueKind.True
                        || !environment.TryGetProperty("port", out portValue) || portValue.ValueKind != JsonValueKind.Number)
                    {
                        continue;
                    }
                    JsonElement name;
                    bool local = environment.TryGetProperty("name", out name) && name.ValueKind == JsonValueKind.String && name.GetString() == "Local";
                    if (port == 0 || local)
                    {
                        port = portValue.GetInt32();
                    }
                    if (local)
                    {
                        break;
                    }
                }
            }
            return port;
        }

        /// <summary>Reads standard input on its own thread, so the frames keep running while it waits.</summary>
        private static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        }

        /// <summary>
        /// One frame, then at most one action, so every action comes after the frames before it. A wait
        /// holds the following actions back; at the end of the input the frames run on a little, then stop.
        /// </summary>
        private static void RunLoop()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long paced = 0;
            float waitUntil = 0f;
            float drainUntil = -1f;
            while (true)
            {
                RunFrame();
                paced++;
                Pace(clock, ref paced);

                if (Engine.QuitRequested)
                {
                    Console.WriteLine("host: the game quit");
                    Engine.ApplicationQuit();
                    return;
                }
                if (Time.realtimeSinceStartup < waitUntil)
                {
                    continue;
                }
                string line;
                if (lines.TryDequeue(out line))
                {
                    drainUntil = -1f;
                    if (!Act(line.Trim(), ref waitUntil))
                    {
                        return;
                    }
                    continue;
                }
                if (inputEnded)
                {
                    if (drainUntil < 0f)
                    {
                        drainUntil = Time.realtimeSinceStartup + DrainSeconds;
                    }
                    else if (Time.realtimeSinceStartup >= drainUntil)
                    {
                        Console.WriteLine("host: end of input");
                        Engine.ApplicationQuit();
                        return;
                    }
                }
            }
        }

        /// <summary>A game exception that escaped the engine's own catching is printed and the frames go on.</summary>
        private static void RunFrame()
        {
            try
            {
                Engine.RunFrame();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }

        /// <summary>Sleeps until the frame's simulated time is due on the wall clock; a host that fell behind does not rush.</summary>
        private static void Pace(Stopwatch clock, ref long paced)
        {
            double due = paced * (double)Engine.FrameStep;
            double now = clock.Elapsed.TotalSeconds;
            if (now - due > 1.0)
            {
                paced = (long)(now / Engine.FrameStep);
                return;
            }
            if (due > now)
            {
                Thread.Sleep(TimeSpan.FromSeconds(due - now));
            }
        }

        /// <summary>Runs one action line; false when the host is to stop.</summary>
        private static bool Act(string line, ref float waitUntil)
        {
            if (line.Length == 0)
            {
                return true;
            }
            Console.WriteLine("> " + line);
            if (line.StartsWith("#", StringComparison.Ordinal))
            {
                return true;
            }
            string[] words = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "tap":
                        Tap(words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : "1");
                        return true;
                    case "send":
                        Send(words);
                        return true;
                    case "server":
                        Steer(line);
                        return true;
                    case "screen":
                        Screen();
                        return true;
                    case "wait":
                        float seconds;
                        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        {
                            Console.WriteLine("host: wait SECONDS");
                            return true;
                        }
                        waitUntil = Time.realtimeSinceStartup + seconds;
                        return true;
                    case "back":
                        Engine.ReleaseKey(KeyCode.Escape);
                        return true;
                    case "pause":
                    case "resume":
                        Engine.ApplicationPause(words[0].ToLowerInvariant() == "pause");
                        return true;
                    case "quit":
                        Engine.ApplicationQuit();
                        return false;
                    default:
                        string message = CommandHandlers.Execute(line);
                        if (message != null)
                        {
                            Console.WriteLine(message);
                        }
                        return true;
                }
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
                return true;
            }
        }

        /// <summary>
        /// Presses the active, interactable button whose object has that name, or whose path ends in it
        /// ("cells1/questions2/button": the object's parents named before it, nearest last); an index N
        /// after it picks the Nth such button in the order `screen` lists them.
        /// </summary>
        private static void Tap(string name, string index)
        {
            int n;
            int.TryParse(index, out n);
            if (string.IsNullOrEmpty(name))
            {
                Console.WriteLine("host: tap NAME [N]");
                return;
            }
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (PathEndsWith(button.transform, name) && button.isActiveAndEnabled && button.interactable && --n <= 0)
                {
                    button.onClick.Invoke();
                    return;
                }
            }
            Console.WriteLine("host: no active, interactable button named " + name);
        }

        private static bool PathEndsWith(Transform transform, string path)
        {
            string[] names = path.Split('/');
            for (int i = names.Length - 1; i >= 0; i--, transform = transform.parent)
            {
                if (transform == null || transform.gameObject.name != names[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Unity's SendMessage to the active component of that type name.</summary>
        private static void Send(string[] words)
        {
            if (words.Length < 3)
            {
                Console.WriteLine("host: send COMPONENT METHOD [ARG]");
                return;
            }
            string argument = words.Length > 3 ? words[3] : null;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.GetType().Name == words[1] && behaviour.isActiveAndEnabled)
                {
                    if (!Engine.Send(behaviour, words[2], argument))
                    {
                        Console.WriteLine("host: " + words[1] + " has no method " + words[2] + (argument == null ? " without parameters" : " taking " + argument));
                    }
                    return;
                }
            }
            Console.WriteLine("host: no active component " + words[1]);
        }

        /// <summary>
        /// The server operator's part: calls the game server stand-in's public method of that name with the
        /// arguments after it, one a word ("null" for none), the last taking the rest of the line (e.g. a command's JSON data).
        /// </summary>
        private static void Steer(string line)
        {
            string[] words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            MethodInfo method = words.Length < 2 || server == null ? null : typeof(GameServer).GetMethod(words[1]);
            if (method == null)
            {
                Console.WriteLine("host: server METHOD [ARGS], METHOD a public method of the game server stand-in");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            string[] given = words.Length < 3 ? new string[0] : words[2].Split((char[])null, Math.Max(1, parameters.Length), StringSplitOptions.RemoveEmptyEntries);
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = Nullable.GetUnderlyingType(parameters[i].ParameterType) ?? parameters[i].ParameterType;
                arguments[i] = i >= given.Length ? parameters[i].DefaultValue : given[i] == "null" ? null : Convert.ChangeType(given[i], type, CultureInfo.InvariantCulture);
            }
            object result = method.Invoke(server, arguments);
            Console.WriteLine("host: " + words[1] + (method.ReturnType == typeof(void) ? " done" : " returned " + result));
        }

        /// <summary>The active scene's visible texts and buttons, in the order their objects were made.</summary>
        private static void Screen()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                string text = behaviour is Text ? ((Text)behaviour).text : behaviour is TMP_Text ? ((TMP_Text)behaviour).text : null;
                if (!string.IsNullOrEmpty(text))
                {
                    screen.AppendLine("  text " + behaviour.gameObject.name + ": " + text.Replace("\n", " / "));
                }
                Button button = behaviour as Button;
                if (button != null)
                {
                    screen.AppendLine("  button " + button.gameObject.name + (button.interactable ? string.Empty : " (not interactable)"));
                }
            }
            Console.Write(screen.ToString());
        }
    }
}
