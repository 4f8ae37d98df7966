// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// EngineHost: the host-facing side of the stand-in (what a Unity player does itself). Members:
//   SetApplication(dataPath, persistentDataPath, version)  Application paths and version
//   RegisterScene(name, builder)       builder creates the scene's objects in code
//   BuildAssets(builder)               objects created inside are assets (prefabs): no lifecycle, not found by Find*
//   RegisterAsset(path, asset)         Resources path, e.g. "Prefabs/DiamondRed"
//   Boot(gameAssembly, firstScene)     once per process: first scene, then [RuntimeInitializeOnLoadMethod] methods
//   Step(deltaTime)                    one frame
//   PressKey / ReleaseKey / MoveMouse  input
//   PointerEnter / PointerExit / PointerDown / PointerUp   pointer handlers on the target's components
//   QuitRequested                      set by Application.Quit()
//   Quit()                             OnApplicationQuit to every live MonoBehaviour
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static bool booted;

        public static void SetApplication(string dataPath, string persistentDataPath, string version)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.version = version;
        }
        public static void RegisterScene(string name, Action builder) { Engine.scenes[name] = builder; }
        public static void BuildAssets(Action builder) { Engine.BuildAssets(builder); }
        public static void RegisterAsset(string path, Object asset)
        {
            Engine.assets.RemoveAll(a => a.Key == path);
            Engine.assets.Add(new System.Collections.Generic.KeyValuePair<string, Object>(path, asset));
        }

        public static void Boot(Assembly game, string firstScene = "MainMenu")
        {
            if (booted) throw new InvalidOperationException("EngineHost.Boot may be called only once per process.");
            booted = true;
            // A console host has no context of its own: the engine's stays installed on this thread.
            if (SynchronizationContext.Current == null) SynchronizationContext.SetSynchronizationContext(Engine.context);
            InContext(() =>
            {
                Engine.LoadSceneNow(firstScene);
                foreach (Type t in game.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a == null || a.loadType != RuntimeInitializeLoadType.AfterSceneLoad || m.GetParameters().Length != 0) continue;
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    }
            });
        }

        public static void Step(float deltaTime) { InContext(() => Engine.Step(deltaTime)); }

        public static void PressKey(KeyCode key) { Input.held.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (Input.held.Remove(key)) Input.upNext.Add(key); }
        public static void MoveMouse(Vector3 screenPosition) { Input.mousePosition = screenPosition; }

        public static void PointerEnter(GameObject target) { Pointer<IPointerEnterHandler>(target, (h, e) => h.OnPointerEnter(e)); }
        public static void PointerExit(GameObject target) { Pointer<IPointerExitHandler>(target, (h, e) => h.OnPointerExit(e)); }
        public static void PointerDown(GameObject target) { Input.pressed = true; Pointer<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e)); }
        public static void PointerUp(GameObject target) { Input.pressed = false; Pointer<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e)); }

        static void Pointer<T>(GameObject target, Action<T, PointerEventData> send)
        {
            if (!target) return;
            var data = new PointerEventData { pointerEnter = target };
            InContext(() =>
            {
                foreach (Component c in target.components.ToArray())
                    if (c is T h && !c.destroyed)
                    {
                        try { send(h, data); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
            });
        }

        public static bool QuitRequested { get; set; }
        public static void Quit() { InContext(Engine.QuitAll); }

        // Engine code always runs with the engine's SynchronizationContext current, so async completions
        // (e.g. WebClient's) are queued and run inside a frame, as on Unity's main thread.
        static void InContext(Action action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Engine.context);
            try { action(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }
    }

    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(() => d(state)); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Current == this) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                queue.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }
        public override SynchronizationContext CreateCopy() { return this; }

        // Runs what was queued before this frame's turn; later posts wait for the next frame.
        internal void RunPending()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out Action a); n--)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
