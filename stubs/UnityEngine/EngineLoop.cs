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

        // "A/B/C" from a root, or the first object of that name (an active one before an inactive one). A name part
        // may end in "#N": the Nth live object of that name, counting from 1 in the order Tree prints them.
        public static GameObject Find(string pathOrName)
        {
            if (pathOrName.Split('/').Any(p => NumberedPart(p, out _, out _))) return FindNumbered(pathOrName);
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

        private static bool NumberedPart(string part, out string name, out int number)
        {
            var hash = part.LastIndexOf('#');
            name = hash > 0 ? part.Substring(0, hash) : part;
            number = 0;
            return hash > 0 && int.TryParse(part.Substring(hash + 1), out number) && number > 0;
        }

        // The live objects in the order Tree prints them.
        private static IEnumerable<GameObject> TreeOrder()
        {
            var order = new List<GameObject>();
            foreach (var root in Scene.Roots()) AddInTreeOrder(order, root);
            return order;
        }

        private static void AddInTreeOrder(List<GameObject> order, GameObject go)
        {
            order.Add(go);
            foreach (var child in go.transform._children.ToArray())
            {
                if (Object.IsAlive(child.gameObject)) AddInTreeOrder(order, child.gameObject);
            }
        }

        // A path whose parts may be numbered: an object whose path ends in those names, where each numbered part is the
        // Nth live object of its name (an active match before an inactive one).
        private static GameObject FindNumbered(string path)
        {
            var order = TreeOrder().ToList();
            var parts = path.Trim('/').Split('/');
            var names = new string[parts.Length];
            var fixedAt = new GameObject[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                int number;
                if (!NumberedPart(parts[i], out names[i], out number))
                {
                    continue;
                }
                var name = names[i];
                fixedAt[i] = order.Where(go => go.name == name).Skip(number - 1).FirstOrDefault();
                if (fixedAt[i] == null) return null;
            }
            var plain = (path.StartsWith("/") ? "/" : "") + string.Join("/", names);
            var matches = order.Where(go => Scene.MatchesPath(go, plain) && Fits(go, fixedAt)).ToList();
            return matches.FirstOrDefault(go => go.activeInHierarchy) ?? matches.FirstOrDefault();
        }

        // The object's ancestors (from the last part up) are the numbered parts' objects.
        private static bool Fits(GameObject go, GameObject[] fixedAt)
        {
            var t = go.transform;
            for (var i = fixedAt.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (fixedAt[i] != null && t.gameObject != fixedAt[i]) return false;
            }
            return true;
        }

        // A click as the EventSystem delivers it: pointer down, up and click to the first handler from the object up.
        public static bool Click(string pathOrName)
        {
            var go = Find(pathOrName);
            if (go == null || !go.activeInHierarchy || !Reachable(go)) return false;
            var handled = Deliver(go, Input.mousePosition);
            // An object with a collider (a button in the 3D scene) gets the engine's mouse messages too.
            var collider = go._components.OfType<Collider>().FirstOrDefault(Object.IsAlive);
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
            var field = go._components.OfType<InputField>().FirstOrDefault(Object.IsAlive) ?? go.GetComponentsInChildren<InputField>().FirstOrDefault();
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

        // ---- a finger, as the engine's touch input sees it ----

        // A finger put down at a screen point (one frame) and lifted (one frame), then a frame more.
        public static void Tap(Vector2 point)
        {
            Input.SetTouches(Finger(point, Vector2.zero, TouchPhase.Began));
            RunFrame();
            Input.SetTouches(Finger(point, Vector2.zero, TouchPhase.Ended));
            RunFrames(2);
        }

        // A finger put down at a screen point, moved by delta over four frames, and lifted.
        public static void Drag(Vector2 from, Vector2 delta)
        {
            Input.SetTouches(Finger(from, Vector2.zero, TouchPhase.Began));
            RunFrame();
            for (var i = 1; i <= 4; i++)
            {
                Input.SetTouches(Finger(from + delta * (i / 4f), delta / 4f, TouchPhase.Moved));
                RunFrame();
            }
            Input.SetTouches(Finger(from + delta, Vector2.zero, TouchPhase.Ended));
            RunFrames(2);
        }

        private static Touch Finger(Vector2 position, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase };
        }

        // A tap on an object: on the interface (an object under a canvas) the EventSystem delivers it as a click, and the
        // scene's input, seeing the finger over the interface, leaves it; in the scene a finger at the point given, and
        // an object with an enabled collider gets the engine's mouse messages. False if the object is not there.
        public static bool Tap(GameObject go, Vector2 point)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (IsInterface(go)) return Reachable(go) && Deliver(go, point);
            var collider = go._components.OfType<Collider>().FirstOrDefault(c => Object.IsAlive(c) && c.enabled);
            Input.SetTouches(Finger(point, Vector2.zero, TouchPhase.Began));
            RunFrame();
            if (collider != null && go.activeInHierarchy) go.SendMessage("OnMouseDown");
            Input.SetTouches(Finger(point, Vector2.zero, TouchPhase.Ended));
            RunFrame();
            if (collider != null && go.activeInHierarchy) go.SendMessage("OnMouseUpAsButton");
            RunFrame();
            return true;
        }

        private static bool IsInterface(GameObject go)
        {
            return go.transform is RectTransform && go.GetComponentInParent<Canvas>() != null;
        }

        // Where an object is on the screen: an interface object at its own position (the canvas is the screen); a scene
        // object where the camera that shows it sees it (a camera of its own root first, the first in Tree's order that
        // has it in front and on the screen). Looks only at the components the objects have.
        public static Vector2 ScreenPoint(GameObject go)
        {
            if (IsInterface(go)) return go.transform.position;
            var camera = CameraShowing(go.transform.position, go.transform.root);
            return camera == null ? Vector2.zero : (Vector2)camera.WorldToScreenPoint(go.transform.position);
        }

        private static Camera CameraShowing(Vector3 position, Transform root)
        {
            var cameras = TreeOrder().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Camera>())
                .Where(c => Object.IsAlive(c) && c.enabled).OrderBy(c => c.transform.root == root ? 0 : 1).ToList();
            Func<Camera, bool> inFront = c => c.WorldToScreenPoint(position).z > 0;
            Func<Camera, bool> onScreen = c =>
            {
                var p = c.WorldToScreenPoint(position);
                return p.z > 0 && p.x >= 0 && p.x <= c.pixelWidth && p.y >= 0 && p.y <= c.pixelHeight;
            };
            return cameras.FirstOrDefault(onScreen) ?? cameras.FirstOrDefault(inFront) ?? cameras.FirstOrDefault();
        }

        // The pointer's down, up and click to the first handler from the object up, as the EventSystem delivers them.
        private static bool Deliver(GameObject go, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current) { position = position, pointerPress = go };
            var handled = false;
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return handled;
        }

        // The mouse wheel turned by delta notches, seen for one frame.
        public static void Wheel(float delta)
        {
            Input.SetWheel(delta);
            RunFrame();
            Input.SetWheel(0f);
            RunFrame();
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
