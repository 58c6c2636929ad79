// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.SceneManagement and
// UnityEngine.XR): only the members that src/ calls, and what Host needs to run the scripts.
// Nothing is rendered, simulated or played; Host does the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Takes a component off its GameObject at once.
        public static void Destroy(Object obj)
        {
            // In this stub, a GameObject passed here stays in the scene, while Unity destroys it
            // with its components. Unity also removes a component only after the current Update
            // loop.
            Component component = obj as Component;
            if (component != null)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        // Every GameObject has a Transform, and belongs to the scene that Host runs.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent in this stub, whereas Unity sends them when a component
            // is added to an active GameObject. Only Start follows, through Host.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            if (found.Length > 0)
            {
                return found[0];
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here in this stub, unlike Unity.
            active = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started = false;

        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0f, 0f, 0f, 1f);

        // The local z axis turned by rotation.
        public Vector3 forward
        {
            get
            {
                Quaternion q = rotation;
                return new Vector3(2f * (q.x * q.z + q.w * q.y), 2f * (q.y * q.z - q.w * q.x), 1f - 2f * (q.x * q.x + q.y * q.y));
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public static class Mathf
    {
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Alpha1,
        Alpha2
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // Each active collider is a sphere of radius 0.5 around its position; the nearest one in
        // front of the origin is hit, and one that holds the origin is not.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            bool bRet = false;
            float nearest = float.MaxValue;
            float length = Vector3.Distance(direction, new Vector3(0f, 0f, 0f));
            hitInfo = new RaycastHit();
            foreach (GameObject obj in Host.objects)
            {
                Collider collider = obj.GetComponent<Collider>();
                if (obj.active == true && collider != null)
                {
                    Vector3 centre = obj.transform.position;
                    float along = ((centre.x - origin.x) * direction.x + (centre.y - origin.y) * direction.y + (centre.z - origin.z) * direction.z) / length;
                    float apart = Vector3.Distance(centre, origin);
                    float offRay = apart * apart - along * along;
                    if (apart > 0.5f && along > 0f && offRay <= 0.25f)
                    {
                        float entry = along - (float)Math.Sqrt(0.25f - offRay);
                        if (entry < nearest)
                        {
                            nearest = entry;
                            hitInfo.collider = collider;
                            bRet = true;
                        }
                    }
                }
            }
            return bRet;
        }
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag;
    }

    public class HingeJoint : Component
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Color color;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        internal List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Host finishes the load at the end of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Nothing is unloaded in this stub: every GameObject stays and keeps getting calls. In
            // Single mode, Unity closes the scenes already loaded.
            AsyncOperation load = new AsyncOperation();
            load.sceneName = sceneName;
            Host.loads.Add(load);
            return load;
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static float eyeTextureResolutionScale = 1f;
    }
}
