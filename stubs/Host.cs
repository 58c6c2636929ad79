// Stand-in for the engine's player loop and the scene editor: the tests and the example build a
// scene with it, run frames, send trigger enter and exit, feed input, raise the VRTK events and
// read the records. There is no physics simulation. Its state is static, as the stand-ins' is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using OVR;
using UnityEngine.XR;
using VRTK;

namespace UnityEngine
{
    public static class Host
    {
        const float FixedStep = 1f / 72f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<IEnumerator> routines = new List<IEnumerator>();
        static List<IEnumerator> startedRoutines = new List<IEnumerator>();

        public static string ActiveScene { get; private set; }

        // Every GameObject goes, and the records and the input are cleared.
        public static void NewScene()
        {
            objects.Clear();
            loads.Clear();
            routines.Clear();
            startedRoutines.Clear();
            ActiveScene = string.Empty;
            Time.time = 0f;
            Input.pressed.Clear();
            OVRInput.axes.Clear();
            OVRInput.released.Clear();
            OVRInput.vibrations.Clear();
            OVRManager.display = new OVRDisplay();
            XRSettings.eyeTextureResolutionScale = 1f;
        }

        // Each frame: Start on scripts not yet started, FixedUpdate, Update, the coroutines resume,
        // scene loads finish, released buttons and pressed keys are let go, and time moves on.
        public static void Frames(int count)
        {
            for (int frame = 0; frame < count; frame++)
            {
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (GameObject obj in objects.ToArray())
                {
                    scripts.AddRange(obj.GetComponents<MonoBehaviour>());
                }
                foreach (MonoBehaviour script in scripts)
                {
                    if (script.started == false && script.gameObject.active == true)
                    {
                        script.started = true;
                        Call(script, "Start");
                    }
                }
                foreach (string method in new string[] { "FixedUpdate", "Update" })
                {
                    foreach (MonoBehaviour script in scripts)
                    {
                        if (script.started == true)
                        {
                            Call(script, method);
                        }
                    }
                }
                List<IEnumerator> waiting = new List<IEnumerator>();
                foreach (IEnumerator routine in routines)
                {
                    if (routine.MoveNext() == true)
                    {
                        waiting.Add(routine);
                    }
                }
                waiting.AddRange(startedRoutines);
                startedRoutines.Clear();
                routines = waiting;
                foreach (AsyncOperation load in loads)
                {
                    load.isDone = true;
                    ActiveScene = load.sceneName;
                }
                loads.Clear();
                Input.pressed.Clear();
                OVRInput.released.Clear();
                Time.time = Time.time + FixedStep;
            }
        }

        // A coroutine runs to its first yield at once and resumes once a frame after that.
        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext() == true)
            {
                startedRoutines.Add(routine);
            }
        }

        public static void Enter(Collider first, Collider second)
        {
            Send(first.gameObject, "OnTriggerEnter", second);
            Send(second.gameObject, "OnTriggerEnter", first);
        }

        public static void Exit(Collider first, Collider second)
        {
            Send(first.gameObject, "OnTriggerExit", second);
            Send(second.gameObject, "OnTriggerExit", first);
        }

        public static void SetAxis(OVRInput.Axis1D axis, float value)
        {
            OVRInput.axes[axis] = value;
        }

        // GetUp is true for the next frame only.
        public static void Release(OVRInput.Button button)
        {
            OVRInput.released.Add(button);
        }

        // GetKeyDown is true for the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        // The frequency and amplitude last set for the controller, zero where none was set.
        public static float[] Vibration(OVRInput.Controller controller)
        {
            float[] value;
            if (OVRInput.vibrations.TryGetValue(controller, out value) == false)
            {
                value = new float[] { 0f, 0f };
            }
            return value;
        }

        public static void PointerEnter(VRTK_DestinationMarker marker, Transform target)
        {
            marker.Point(true, target);
        }

        public static void PointerExit(VRTK_DestinationMarker marker, Transform target)
        {
            marker.Point(false, target);
        }

        public static void ReleaseTrigger(VRTK_ControllerEvents controllerEvents)
        {
            controllerEvents.ReleaseTrigger();
        }

        public static IList<AudioClip> Played(AudioSource source)
        {
            return source.played;
        }

        public static IList<Vector3> PlayedAt(SoundFXRef sound)
        {
            return sound.playedAt;
        }

        public static int GrabAttempts(VRTK_InteractGrab grab)
        {
            return grab.attempts;
        }

        static void Send(GameObject obj, string method, Collider other)
        {
            foreach (MonoBehaviour script in obj.GetComponents<MonoBehaviour>())
            {
                Call(script, method, other);
            }
        }

        // The engine calls a script's methods by name, private ones included; an inactive
        // GameObject's scripts get no calls.
        static void Call(MonoBehaviour script, string method, params object[] args)
        {
            if (script.gameObject.active == true)
            {
                for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.GetTypeArray(args), null);
                    if (info != null)
                    {
                        info.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
                        return;
                    }
                }
            }
        }
    }
}
