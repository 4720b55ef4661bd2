// Part of the Unity engine stand-in (not the real engine): the engine side that the real engine keeps
// to itself. It knows every live game object, sends the messages (Awake, Start, Update, ...) by
// reflection (private and inherited ones too; a method named Reset is never called), runs one frame at
// a time with simulated time, resumes coroutines, fires Invoke timers, advances tweens and carries out
// Destroy at the end of the frame. As in the engine, an exception in one message, coroutine, tween or
// scene load is logged and the rest of the frame goes on. The host drives it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated seconds a frame lasts.</summary>
        public static float FrameStep = 1f / 30f;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();

        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();

        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();

        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        private sealed class PendingDestroy
        {
            public Object target;
            public float time;
        }

        // ---- Frames ----

        /// <summary>
        /// Runs one frame: Start, Update, tweens (LeanTween's own Update), coroutines, Invoke timers,
        /// animation events, then pending destroys.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameStep;
            Input.BeginFrame();

            CompleteOperations();
            RunStarts();
            RunUpdates();
            try
            {
                LeanTween.Advance(Time.deltaTime);
            }
            catch (Exception e)
            {
                // A tween's callback threw: logged, as the engine logs it; the frame goes on.
                Debug.LogException(e);
            }
            RunCoroutines();
            RunInvokes();
            Animator.PlayClips();
            RunDestroys();
        }

        /// <summary>Logs an exception the host caught from the game (a button's listener, a console command).</summary>
        public static void ReportException(Exception exception)
        {
            Debug.LogException(exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception);
        }

        /// <summary>
        /// Unity's SendMessage to one component, as a scene's wiring (a button) would call it: the method of
        /// that name taking no parameter, or, with an argument, one parameter that the text converts to.
        /// Exceptions are logged. False when the component has no such method or the argument does not fit.
        /// </summary>
        public static bool Send(MonoBehaviour target, string methodName, string argument)
        {
            if (argument == null)
            {
                return SendMessage(target, methodName);
            }
            MethodInfo method = FindMessage(target.GetType(), methodName, 1);
            if (method == null)
            {
                return false;
            }
            Type parameterType = method.GetParameters()[0].ParameterType;
            object value;
            try
            {
                value = parameterType.IsEnum ? Enum.Parse(parameterType, argument, true)
                    : Convert.ChangeType(argument, parameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return false;
            }
            return SendMessage(target, methodName, value);
        }

        /// <summary>Whether the game called Application.Quit.</summary>
        public static bool QuitRequested
        {
            get { return Application.quitRequested; }
        }

        /// <summary>A key (e.g. Escape, the Android back key) reads as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            Input.Release(key);
        }

        /// <summary>OnApplicationPause(paused) to every active component, as when the app goes to or leaves the background.</summary>
        public static void ApplicationPause(bool paused)
        {
            SendToActive("OnApplicationPause", paused);
        }

        /// <summary>OnApplicationFocus(focused) to every active component.</summary>
        public static void ApplicationFocus(bool focused)
        {
            SendToActive("OnApplicationFocus", focused);
        }

        /// <summary>OnApplicationQuit to every active component, as when the app closes.</summary>
        public static void ApplicationQuit()
        {
            SendToActive("OnApplicationQuit");
        }

        private static void SendToActive(string methodName, params object[] args)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.ComponentList.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.isActiveAndEnabled)
                    {
                        SendMessage(behaviour, methodName, args);
                    }
                }
            }
        }

        private static void RunStarts()
        {
            MonoBehaviour[] toStart = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (MonoBehaviour behaviour in toStart)
            {
                if (Object.IsNull(behaviour) || started.Contains(behaviour))
                {
                    continue;
                }
                if (!behaviour.isActiveAndEnabled)
                {
                    // Starts once it is enabled again.
                    continue;
                }
                started.Add(behaviour);
                SendMessage(behaviour, "Start");
            }
        }

        private static void RunUpdates()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.ComponentList.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && started.Contains(behaviour) && behaviour.isActiveAndEnabled)
                    {
                        SendMessage(behaviour, "Update");
                    }
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy pending in destroys.ToArray())
            {
                if (pending.time <= Time.time)
                {
                    destroys.Remove(pending);
                    if (!pending.target.destroyed)
                    {
                        pending.target.DestroyNow();
                    }
                }
            }
        }

        private static void CompleteOperations()
        {
            foreach (AsyncOperation operation in operations.ToArray())
            {
                bool done;
                try
                {
                    done = operation.TryComplete();
                }
                catch (Exception e)
                {
                    // A scene's building threw (a constructor, a sceneLoaded handler): logged, the frame goes on.
                    Debug.LogException(e);
                    done = true;
                }
                if (done)
                {
                    operations.Remove(operation);
                }
            }
        }

        internal static void AddOperation(AsyncOperation operation)
        {
            operations.Add(operation);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add(new PendingDestroy { target = target, time = Time.time + Math.Max(0f, delay) });
        }

        // ---- Objects ----

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            gameObjects.Remove(go);
        }

        /// <summary>Live objects of a type (a GameObject or component type), active ones unless asked.</summary>
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component component in go.ComponentList.ToArray())
                {
                    if (!component.destroyed && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        /// <summary>The root objects that are alive, in creation order.</summary>
        internal static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in gameObjects)
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        /// <summary>Creates a component (its constructor runs, as in the engine) and attaches it; no message yet.</summary>
        internal static Component CreateComponent(Type type, GameObject owner)
        {
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                throw;
            }
            component.Attach(owner);
            return component;
        }

        internal static void ComponentEnabled(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && !started.Contains(behaviour) && !pendingStart.Contains(behaviour))
            {
                pendingStart.Add(behaviour);
            }
        }

        internal static void ComponentDeactivated(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                StopAllCoroutines(behaviour);
            }
        }

        internal static void ComponentDestroyed(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                StopAllCoroutines(behaviour);
                CancelInvoke(behaviour, null);
                pendingStart.Remove(behaviour);
                started.Remove(behaviour);
            }
        }

        // ---- Messages ----

        /// <summary>
        /// Calls the parameterless method of that name that the component's class (or a base class up
        /// to the engine's own) declares, private or public. Exceptions are logged, as the engine does.
        /// </summary>
        internal static bool SendMessage(Object target, string methodName, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), methodName, args.Length);
            if (method == null)
            {
                return false;
            }
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour behaviour = target as MonoBehaviour;
                if (routine != null && behaviour != null)
                {
                    // "IEnumerator Start()" and the like run as coroutines.
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static MethodInfo FindMessage(Type type, string methodName, int argumentCount)
        {
            string key = type.AssemblyQualifiedName + ":" + methodName + ":" + argumentCount;
            MethodInfo method;
            if (messageCache.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(AnyInstance))
                {
                    if (candidate.Name == methodName && !candidate.IsGenericMethodDefinition && candidate.GetParameters().Length == argumentCount)
                    {
                        method = candidate;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            messageCache[key] = method;
            return method;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (ReferenceEquals(owner, null) ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            // The routine runs at once up to its first yield.
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine == null)
            {
                return;
            }
            coroutine.finished = true;
            coroutines.Remove(coroutine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    coroutine.finished = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.finished && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object waitingOn = coroutine.waitingOn;
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= coroutine.resumeTime;
            }
            if (waitingOn is WWW)
            {
                return ((WWW)waitingOn).isDone;
            }
            if (waitingOn is AsyncOperation)
            {
                return ((AsyncOperation)waitingOn).isDone;
            }
            if (waitingOn is Coroutine)
            {
                return ((Coroutine)waitingOn).finished;
            }
            return Time.frameCount >= coroutine.resumeFrame;
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.finished)
            {
                coroutine.finished = true;
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            // A yielded routine runs nested, as a coroutine of the same owner that this one waits for.
            if (current is IEnumerator)
            {
                current = StartCoroutine(coroutine.owner, (IEnumerator)current);
            }
            coroutine.waitingOn = current;
            coroutine.resumeFrame = Time.frameCount + 1;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null)
            {
                coroutine.resumeTime = Time.time + wait.seconds;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeTimer { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(timer => ReferenceEquals(timer.owner, owner) && (methodName == null || timer.methodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                if (!invokes.Contains(timer) || timer.time > Time.time)
                {
                    continue;
                }
                if (Object.IsNull(timer.owner))
                {
                    invokes.Remove(timer);
                    continue;
                }
                if (timer.repeatRate > 0f)
                {
                    timer.time += timer.repeatRate;
                }
                else
                {
                    invokes.Remove(timer);
                }
                if (!SendMessage(timer.owner, timer.methodName))
                {
                    Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.methodName + " couldn't be called.");
                }
            }
        }
    }
}
