// Stand-in for the Unity engine's player host (UnityEngine): what the engine's player does around the
// scripts. example/ and tests call it to register scenes, run frames and give input.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>The builder makes the scene's objects; their Awake/OnEnable run after it returns.</summary>
        public static void RegisterScene(string name, Action builder) => Engine.scenes[name] = builder;

        /// <summary>Loads a scene now (for the first scene; scripts use SceneManager.LoadScene).</summary>
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);

        /// <summary>Runs code that makes objects the way a scene loads them: Awake/OnEnable after it returns.</summary>
        public static void Build(Action builder) => Engine.Build(builder);

        /// <summary>Makes a root object a prefab: outside every scene, never woken, only copied by Instantiate.</summary>
        public static T MakePrefab<T>(T root) where T : Object
        {
            GameObject go = root as GameObject ?? (root as Component).gameObject;
            go.isPrefab = true;
            Engine.roots.Remove(go.transform);
            return root;
        }

        /// <summary>An inspector-wired listener: Instantiate copies it, pointing it at the copied target.</summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Delegate call) => unityEvent.persistent.Add(call);

        /// <summary>One frame: input edges, queued callbacks, Start, Update, coroutines, LateUpdate, then end-of-frame destroys and scene loads.</summary>
        public static void Frame() => Engine.Frame();

        /// <summary>Frames for that much game time (at least one).</summary>
        public static void RunFor(float gameSeconds)
        {
            float end = Time.time + gameSeconds - Time.FrameStep * Time.timeScale / 2;
            do Frame(); while (Time.time < end && !Application.quitRequested);
        }

        public static bool QuitRequested => Application.quitRequested;

        // ---- input ----
        /// <summary>Down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.pressOnce.Add(key);
        public static void HoldKey(KeyCode key, bool held) { if (held) Input.setHeld.Add(key); else Input.setHeld.Remove(key); }
        public static void SetMouseButton(int button, bool held) => HoldKey(KeyCode.Mouse0 + button, held);
        public static void ClickMouse(int button) => PressKey(KeyCode.Mouse0 + button);
        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
        public static void SetTouches(params Touch[] touches) => Input.m_touches = touches;
        public static Vector3 Acceleration { get { return Input.acceleration; } set { Input.acceleration = value; } }
        public static DeviceOrientation DeviceOrientation { get { return Input.deviceOrientation; } set { Input.deviceOrientation = value; } }
        /// <summary>Whether the user allows location (default no) and where the device is.</summary>
        public static void SetLocation(bool enabledByUser, float latitude = 0, float longitude = 0)
        {
            Input.location.enabledByUser = enabledByUser;
            Input.location.data = new LocationInfo { latitude = latitude, longitude = longitude, timestamp = Time.realtimeSinceStartup };
        }
        public static void SetScreen(int width, int height, float dpi = 96f) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
        public static bool IsMobilePlatform { get { return Application.mobile; } set { Application.mobile = value; } }
        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool PointerOverUI { get { return EventSystem.pointerOverGameObject; } set { EventSystem.pointerOverGameObject = value; } }

        // ---- UI events (exceptions from the game's handlers are logged) ----
        static PointerEventData Pointer(GameObject target) => new PointerEventData(EventSystem.current)
        {
            position = MousePosition, pressPosition = MousePosition, pointerEnter = target, pointerPress = target,
            rawPointerPress = target, pointerCurrentRaycast = new RaycastResult { gameObject = target }, eligibleForClick = true
        };

        static bool Send<T>(GameObject target, BaseEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            try { return ExecuteEvents.ExecuteHierarchy(target, data, f) != null; }
            catch (Exception e) { Debug.LogException(e); return true; }
        }

        /// <summary>Pointer down, up and click on the object (or the nearest parent handling each); false if nothing took the click.</summary>
        public static bool Click(GameObject target)
        {
            PointerEventData data = Pointer(target);
            Send(target, data, ExecuteEvents.pointerDownHandler);
            Send(target, data, ExecuteEvents.pointerUpHandler);
            return Send(target, data, ExecuteEvents.pointerClickHandler);
        }

        public static bool Hover(GameObject target) => Send(target, Pointer(target), ExecuteEvents.pointerEnterHandler);

        /// <summary>Begin drag on source, drag, drop on target, end drag on source.</summary>
        public static void Drag(GameObject source, GameObject target)
        {
            PointerEventData data = Pointer(source);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(source) ?? source;
            data.dragging = true;
            Send(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            data.pointerEnter = target;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            Send(data.pointerDrag, data, ExecuteEvents.dragHandler);
            if (target != null) Send(target, data, ExecuteEvents.dropHandler);
            data.dragging = false;
            Send(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>Focuses the field, sets its text (onValueChanged) and ends the edit (onEndEdit).</summary>
        public static void Type(InputField field, string text)
        {
            try
            {
                field.ActivateInputField();
                field.text = text;
                field.EndEdit();
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- tests ----
        /// <summary>Destroys every object and clears the engine's state (scenes, time, input, prefs cache, paths).</summary>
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
            Screen.width = 1280; Screen.height = 720; Screen.dpi = 96f;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
