// Stand-in for the Unity engine's player host (UnityEngine): what the engine's player does around the
// scripts. example/ and tests call it to register scenes, run frames and give input.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>The builder makes the scene's objects; their Awake/OnEnable run after it returns.</summary>
        public static void RegisterScene(string name, Action builder) => Engine.scenes[name] = builder;

        /// <summary>Loads a scene now (for the first scene; scripts use SceneManager.LoadScene).</summary>
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);

        /// <summary>Makes objects the way a scene loads them: Awake/OnEnable run after the builder returns.</summary>
        public static void Build(Action builder) => Engine.Build(builder);

        /// <summary>Makes a root object a prefab: outside every scene, never woken, only copied by Instantiate.</summary>
        public static T MakePrefab<T>(T root) where T : Object
        {
            GameObject go = root as GameObject ?? (root as Component).gameObject;
            go.isPrefab = true;
            Engine.roots.Remove(go.transform);
            return root;
        }

        /// <summary>An inspector-wired listener (a method of an object, e.g. new UnityAction(x.Method)), called with
        /// the event's arguments or with the fixed ones given (as the inspector's static arguments). Instantiate
        /// copies it, pointing the target and object arguments at their copies.</summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Delegate call, params object[] fixedArguments)
            => unityEvent.persistent.Add(new UnityEventBase.PersistentCall { call = call, args = fixedArguments.Length > 0 ? fixedArguments : null });

        /// <summary>One frame: input edges, queued callbacks, Start, Update, coroutines, LateUpdate, then
        /// end-of-frame destroys and scene loads. Time.time advances by Time.FrameStep * timeScale.</summary>
        public static void Frame() => Engine.Frame();

        /// <summary>Frames for that many seconds at Time.FrameStep each (at least one; stops on quit).</summary>
        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.FrameStep));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        /// <summary>Every root object, in order (the scene's and the DontDestroyOnLoad ones; not prefabs).</summary>
        public static GameObject[] RootObjects => Engine.roots.Select(t => t.gameObject).ToArray();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested => Application.quitRequested;

        // ---- input ----
        /// <summary>Down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.pressOnce.Add(key);
        /// <summary>Held down from the next frame until released.</summary>
        public static void HoldKey(KeyCode key, bool held) { if (held) Input.setHeld.Add(key); else Input.setHeld.Remove(key); }
        public static void SetMouseButton(int button, bool held) => HoldKey(KeyCode.Mouse0 + button, held);
        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
        public static void SetTouches(params Touch[] touches) => Input.touches = touches;
        public static Vector3 Acceleration { get { return Input.acceleration; } set { Input.acceleration = value; } }
        public static DeviceOrientation DeviceOrientation { get { return Input.deviceOrientation; } set { Input.deviceOrientation = value; } }
        /// <summary>Whether the user allows location (default no) and where the device is.</summary>
        public static void SetLocation(bool enabledByUser, float latitude = 0, float longitude = 0)
        {
            Input.location.enabledByUser = enabledByUser;
            Input.location.data = new LocationInfo { latitude = latitude, longitude = longitude };
        }
        public static void SetScreen(int width, int height, float dpi = 96f) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
        /// <summary>Application.isMobilePlatform (default false).</summary>
        public static bool IsMobilePlatform { get { return Application.mobile; } set { Application.mobile = value; } }
        /// <summary>What EventSystem.IsPointerOverGameObject answers (default false).</summary>
        public static bool PointerOverUI { get { return EventSystem.pointerOverGameObject; } set { EventSystem.pointerOverGameObject = value; } }

        // ---- UI events, each after the pending Starts (as the engine's event system takes input in its
        // Update, after them); an exception from a game handler is logged ----
        /// <summary>Calls T's handlers on the nearest object, from target up through its parents, that has
        /// enabled ones (all such objects when everyLevel); false if none did.</summary>
        static bool Send<T>(GameObject target, Action<T> call, bool everyLevel = false)
        {
            bool any = false;
            if (target == null || !target.activeInHierarchy) return false;
            for (Transform t = target.transform; t != null && (everyLevel || !any); t = t.parent)
                foreach (T h in t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled))
                {
                    any = true;
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            return any;
        }

        static PointerEventData Pointer(GameObject target)
            => new PointerEventData(EventSystem.current) { position = MousePosition, pointerEnter = target };

        /// <summary>A left click (clickCount 2: the second of a double click) on the object, or the nearest
        /// parent handling clicks; false if nothing took it.</summary>
        public static bool Click(GameObject target, int clickCount = 1)
        {
            Engine.RunPendingStarts();
            PointerEventData data = Pointer(target);
            data.clickCount = clickCount;
            return Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>Pointer enter on the object and its parents; the pointer stays over it (OnMouseOver) until the next hover.</summary>
        public static bool Hover(GameObject target)
        {
            Engine.RunPendingStarts();
            Engine.mouseOver = target;
            PointerEventData data = Pointer(target);
            return Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data), true);
        }

        /// <summary>Begin drag, drag where it began, drag with the pointer moved by the target's offset from
        /// the source, drop on the target (the pointer over it, at its position; or its nearest parent handling
        /// drops), end drag.</summary>
        public static void Drag(GameObject source, GameObject target)
        {
            Engine.RunPendingStarts();
            PointerEventData data = Pointer(source);
            for (Transform t = source.transform; t != null && data.pointerDrag == null; t = t.parent)
                if (t.GetComponents<IDragHandler>().Any()) data.pointerDrag = t.gameObject;
            data.pointerDrag = data.pointerDrag ?? source;
            data.dragging = true;
            Send<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            data.pointerEnter = target;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = target.transform.position };
            data.position += (Vector2)(target.transform.position - source.transform.position);
            Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            Send<IDropHandler>(target, h => h.OnDrop(data));
            data.dragging = false;
            Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
        }

        /// <summary>Focuses the field, sets its text (onValueChanged) and ends the edit (onEndEdit).</summary>
        public static void Type(InputField field, string text)
        {
            Engine.RunPendingStarts();
            try
            {
                field.ActivateInputField();
                field.text = text;
                field.EndEdit();
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- tests ----
        /// <summary>Destroys every object and clears the engine's state: scenes, time, input, loaded
        /// resources, social and store state, the PlayerPrefs cache and the data paths (re-read from the environment).</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            EventSystem.Reset();
            Resources.Reset();
            Social.Reset();
            Purchasing.TestStore.Clear();
            PlayerPrefs.Forget();
            Application.ResetPaths();
            Application.quitRequested = false;
            Application.mobile = false;
            SetScreen(1280, 720);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
