// Stand-in for the Unity engine: the player loop, driven by hand (the example program and the tests call it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Seconds one frame advances Time.
        public static float FrameTime = 1f / 30f;

        // One frame: input, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, end of frame, destroy queue,
        // scene loads, Time.
        public static void RunFrame()
        {
            Application.MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Input.NextFrame();
            Scene.RunStarts();
            Scene.Broadcast("FixedUpdate", null, true);
            Scene.Broadcast("Update", null, true);
            Coroutines.RunTimers();
            Coroutines.Run(false);
            Scene.Broadcast("LateUpdate", null, true);
            Coroutines.Run(true);
            Scene.RunDestroyQueue();
            SceneManagement.SceneManager.RunPending();
            Time.Advance(FrameTime);
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++) RunFrame();
        }

        // Runs frames until done() is true (checked before each frame); false if maxFrames ran out first.
        // Each frame waits a millisecond of real time, so replies from sockets and web requests can come in.
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            return done();
        }

        // Destroys every object and clears Time, Input, PlayerPrefs' cache, loaded assets and the log handlers the
        // game registered (between tests).
        public static void Reset()
        {
            Application.MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Scene.Reset();
            SceneManagement.SceneManager.Reset();
            Placeholders.Clear();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.ClearCache();
            Application.isQuitting = false;
            Application.ResetLogHandlers();
            EventSystem.current = null;
        }

        // The live scene: one line a GameObject, indented by depth, with its active flag and components.
        public static string Tree()
        {
            var sb = new StringBuilder();
            foreach (var root in Scene.Roots()) Append(sb, root, 0);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, GameObject go, int depth)
        {
            sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? " [on]" : " [off]");
            var parts = new List<string>();
            foreach (var c in go._components)
            {
                if (!Object.IsAlive(c) || c is Transform) continue;
                var text = c is Text t ? "(\"" + t.text + "\")" : c is InputField f ? "(\"" + f.text + "\")" : c is Toggle tg ? "(" + (tg.isOn ? "on" : "off") + ")" : "";
                parts.Add(c.GetType().Name + text);
            }
            if (parts.Count > 0) sb.Append(": ").Append(string.Join(", ", parts));
            sb.Append('\n');
            foreach (var child in go.transform._children.ToArray())
            {
                if (Object.IsAlive(child.gameObject)) Append(sb, child.gameObject, depth + 1);
            }
        }

        // "A/B/C" from a root, or the first object of that name (an active one before an inactive one).
        public static GameObject Find(string pathOrName)
        {
            var all = Scene.LiveObjects().ToList();
            if (pathOrName.Contains("/"))
            {
                var parts = pathOrName.Trim('/').Split(new[] { '/' }, 2);
                foreach (var root in Scene.Roots().Where(r => r.name == parts[0]))
                {
                    var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null) return t.gameObject;
                }
                return all.FirstOrDefault(go => go.activeInHierarchy && Scene.MatchesPath(go, pathOrName))
                    ?? all.FirstOrDefault(go => Scene.MatchesPath(go, pathOrName));
            }
            return all.FirstOrDefault(go => go.name == pathOrName && go.activeInHierarchy) ?? all.FirstOrDefault(go => go.name == pathOrName);
        }

        // A click as the EventSystem delivers it: pointer down, up and click to the first handler from the object up.
        public static bool Click(string pathOrName)
        {
            var go = Find(pathOrName);
            if (go == null || !go.activeInHierarchy || !Reachable(go)) return false;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerPress = go };
            var handled = false;
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            // An object with a collider (a button in the 3D scene) gets the engine's mouse messages too.
            var collider = go.GetComponent<Collider>();
            if (collider != null && collider.enabled)
            {
                go.SendMessage("OnMouseDown");
                go.SendMessage("OnMouseUpAsButton");
                handled = true;
            }
            return handled;
        }

        // As the EventSystem sees it: some event system is on (when the scene has one), and no CanvasGroup above the
        // object stops raycasts.
        private static bool Reachable(GameObject go)
        {
            var systems = Scene.LiveObjects().SelectMany(g => g._components.OfType<EventSystem>()).Where(Object.IsAlive).ToList();
            if (systems.Count > 0 && !systems.Any(e => e.isActiveAndEnabled)) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var groups = t.GetComponents<CanvasGroup>().Where(g => g.enabled).ToList();
                if (groups.Any(g => !g.blocksRaycasts)) return false;
                if (groups.Any(g => g.ignoreParentGroups)) break;
            }
            return true;
        }

        // Text typed into an InputField and confirmed: onValueChanged, then onEndEdit.
        public static bool Type(string pathOrName, string text)
        {
            var go = Find(pathOrName);
            if (go == null || !go.activeInHierarchy || !Reachable(go)) return false;
            var field = go.GetComponent<InputField>() ?? go.GetComponentInChildren<InputField>();
            if (field == null || !field.IsInteractable()) return false;
            try
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // OnApplicationQuit on every behaviour.
        public static void Quit()
        {
            Application.isQuitting = true;
            foreach (var mb in Scene.LiveObjects().SelectMany(go => go._components.OfType<MonoBehaviour>()).ToList())
            {
                if (Object.IsAlive(mb) && Scene.HasMessage(mb, "OnApplicationQuit")) Scene.CallMessage(mb, "OnApplicationQuit", null);
            }
        }

        // OnApplicationPause / OnApplicationFocus, as the player sends them when it goes to the background and back.
        public static void Pause(bool paused)
        {
            Scene.Broadcast("OnApplicationPause", paused, false);
            Scene.Broadcast("OnApplicationFocus", !paused, false);
        }
    }
}
