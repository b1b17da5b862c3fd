// Stand-in for the engine's player loop, driven by the host (example/): scenes, frames, messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, time, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyAtEndOfFrame = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool composing;
        private static string sceneToLoad;
        internal static double time, unscaledTime;

        public static string SceneName { get; private set; }

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// A clean engine: no scene, objects or coroutines, time at zero and running, no input.
        /// </summary>
        public static void Reset()
        {
            DestroyScene();
            destroyAtEndOfFrame.Clear();
            scenes.Clear();
            sceneToLoad = SceneName = null;
            QuitRequested = false;
            time = unscaledTime = 0;
            Time.timeScale = 1;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Mouse.current = new Mouse();
            Keyboard.current = new Keyboard();
            FMODUnity.RuntimeManager.Reset();
            Localization.Settings.LocalizationSettings.Reset();
            Resources.assets.Clear();
        }

        /// <summary>
        /// The builder composes the scene as its file would: objects, components and fields.
        /// </summary>
        public static void AddScene(string name, Action compose) => scenes[name] = compose;

        /// <summary>
        /// Destroys the current scene, composes the named one, awakens it and raises sceneLoaded.
        /// </summary>
        public static void Load(string name)
        {
            // Unity only logs an error for a scene that is not in the build and goes on; this
            // throws, and when called from Frame the exception leaves the frame.
            if (!scenes.TryGetValue(name, out var compose)) throw new ArgumentException("Scene not in the build: " + name);
            DestroyScene();
            SceneName = name;
            composing = true;
            try
            {
                compose();
            }
            finally
            {
                composing = false;
            }

            objects.Where(o => o.transform.parent is null && o.activeSelf).ToList().ForEach(o => ActivationChanged(o, true));
            SceneManager.RaiseSceneLoaded(new Scene { name = name });
        }

        /// <summary>
        /// Takes a composed object out of the scene: it stays as a prefab to instantiate.
        /// </summary>
        public static T Prefab<T>(T prefab) where T : Component
        {
            foreach (var o in Subtree(prefab.gameObject, false)) objects.Remove(o);
            return prefab;
        }

        /// <summary>
        /// One frame of step seconds: Start, Update, coroutines, animators, timelines, then what
        /// the frame left to do (destroys, a scene load) and the input of this frame is cleared.
        /// </summary>
        public static void Frame(float step)
        {
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            unscaledTime += step;
            time += Time.deltaTime;

            foreach (var behaviour in Live().Where(b => !b.started).ToList())
            {
                if (!Alive(behaviour)) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            // Unity skips Update on disabled behaviours and also sends FixedUpdate and LateUpdate;
            // this loop checks no enabled flag and sends only Update.
            foreach (var behaviour in Live().Where(b => b.started).ToList())
            {
                if (Alive(behaviour)) Send(behaviour, "Update");
            }

            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.stopped && Ready(coroutine)) Advance(coroutine);
            }

            Active<Animator>().ToList().ForEach(a => a.Tick(Time.deltaTime));
            Active<PlayableDirector>().ToList().ForEach(d => d.Tick());

            destroyAtEndOfFrame.ToList().ForEach(DestroyNow);
            destroyAtEndOfFrame.Clear();
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }

            Mouse.current.EndFrame();
            Keyboard.current.EndFrame();
        }

        private static void DestroyScene()
        {
            objects.Where(o => o.transform.parent is null).ToList().ForEach(DestroyNow);
            coroutines.Clear();
        }

        internal static void LoadAtEndOfFrame(string name) => sceneToLoad = name;

        internal static void Register(GameObject gameObject) => objects.Add(gameObject);

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        private static IEnumerable<MonoBehaviour> Live() => Active<MonoBehaviour>().Where(b => b.awoken);

        private static bool Alive(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        internal static IEnumerable<GameObject> Subtree(GameObject root, bool activeOnly)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
            {
                if (activeOnly && !child.gameObject.activeSelf) continue;
                foreach (var o in Subtree(child.gameObject, activeOnly)) yield return o;
            }
        }

        /// <summary>
        /// Calls the message on the most derived class that declares it, if any does.
        /// </summary>
        private static void Send(Component component, string message)
        {
            var type = component.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                messages[(type, message)] = method;
            }

            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a message and goes on with the other
                // behaviours; here it is rethrown with its own stack trace, so the calling loop
                // stops there.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Awaken(Component component)
        {
            if (composing || !(component is MonoBehaviour behaviour) || !component.gameObject.activeInHierarchy) return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            Send(behaviour, "OnEnable");
        }

        /// <summary>
        /// Awake (once) and OnEnable down a hierarchy that became active; OnDisable, and the end of
        /// its coroutines, down one that became inactive.
        /// </summary>
        internal static void ActivationChanged(GameObject root, bool active)
        {
            if (composing) return;
            foreach (var gameObject in Subtree(root, true).ToList())
            {
                if (gameObject.activeInHierarchy != active) continue;
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        if (!behaviour.awoken)
                        {
                            behaviour.awoken = true;
                            Send(behaviour, "Awake");
                        }

                        // Unity sends OnEnable only to enabled behaviours; here every behaviour of
                        // the object gets it.
                        if (gameObject.activeInHierarchy) Send(behaviour, "OnEnable");
                    }
                    else if (behaviour.awoken)
                    {
                        Send(behaviour, "OnDisable");
                        StopCoroutines(behaviour);
                    }
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!destroyAtEndOfFrame.Contains(obj)) destroyAtEndOfFrame.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                if (gameObject.activeInHierarchy) ActivationChanged(gameObject, false);
                var all = Subtree(gameObject, false).ToList();
                foreach (var component in all.SelectMany(o => o.components).ToList())
                {
                    if (component is MonoBehaviour { awoken: true }) Send(component, "OnDestroy");
                    component.destroyed = true;
                }

                all.ForEach(o => o.destroyed = true);
                objects.RemoveAll(o => o.destroyed);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour { awoken: true } behaviour)
                {
                    if (component.gameObject.activeInHierarchy) Send(behaviour, "OnDisable");
                    Send(behaviour, "OnDestroy");
                    StopCoroutines(behaviour);
                }

                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Unity refuses, with an error, to start a coroutine whose owner's GameObject is inactive;
        /// this stub starts it anyway.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner);
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                coroutine.stopped = true;
                coroutines.Remove(coroutine);
            }
        }

        private static bool Ready(Coroutine coroutine) => coroutine.waitFor switch
        {
            WaitForSeconds _ => time >= coroutine.waitUntil,
            WaitForSecondsRealtime _ => unscaledTime >= coroutine.waitUntil,
            Coroutine other => other.done,
            _ => true
        };

        /// <summary>
        /// Runs the coroutine to its next yield: a nested IEnumerator runs inside it, a finished
        /// Coroutine is passed at once, anything else is waited for.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                var top = coroutine.stack.Peek();
                var more = top.MoveNext();
                if (coroutine.stopped) return;
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }

                switch (top.Current)
                {
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case Coroutine other when other.done:
                        continue;
                    case WaitForSeconds wait:
                        coroutine.waitUntil = time + wait.seconds;
                        break;
                    case WaitForSecondsRealtime wait:
                        coroutine.waitUntil = unscaledTime + wait.seconds;
                        break;
                }

                coroutine.waitFor = top.Current;
                return;
            }

            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static Object Instantiate(Object original) => new Cloner(original, composing).Copy;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        public static bool isPlaying => true;

        /// <summary>
        /// Ends the host's loop.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double waitUntil;
        internal bool done, stopped;

        internal Coroutine(MonoBehaviour owner) => this.owner = owner;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// The scene is switched at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadAtEndOfFrame(sceneName);

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
