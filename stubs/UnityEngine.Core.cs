// Stand-in for the Unity engine (not rebuilt): objects, components, activation, engine messages,
// coroutines and the frame loop, so that the game's own scripts run for real. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Instantiate and AddComponent send no Awake in this stub, and no other code here sends it
        /// either; Unity calls Awake on each behaviour of an active new object before its OnEnable.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach (Object o in map.Values.ToArray())
            {
                o.Remap(map);
            }
            if (copy.activeInHierarchy)
            {
                Engine.ActivationChanged(copy, true);
            }
            return (T)map[original];
        }

        /// <summary>
        /// Destruction waits for the end of Engine.Frame and sends no OnDestroy in this stub; Unity
        /// calls OnDestroy on each behaviour it destroys.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.toDestroy.Add(obj);
            }
        }

        /// <summary>
        /// This is an empty body in this stub; Unity moves the target to a scene that is kept when
        /// other scenes load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>Points the game script's references into an instantiated original at the copy.</summary>
        internal virtual void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value is Object o && map.ContainsKey(o))
                    {
                        f.SetValue(this, map[o]);
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] != null && map.ContainsKey(copy[i])) copy[i] = map[copy[i]];
                        }
                        f.SetValue(this, copy);
                    }
                }
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// This stub returns only the name; Unity's ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName) { Engine.SendMessage(gameObject, methodName, new object[0]); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(gameObject, methodName, new[] { value }); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour && gameObject.activeInHierarchy)
                {
                    Engine.Send((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) : this(name, true)
        {
        }

        GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.objects.Add(this);
            if (withTransform)
            {
                transform = new Transform { gameObject = this };
                components.Add(transform);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                var rect = new RectTransform { gameObject = this };
                rect.TakeOver(transform);
                components[components.IndexOf(transform)] = rect;
                transform = rect;
                return rect as T;
            }
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Engine.Send(behaviour, "OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !was);
            }
        }

        public static GameObject Find(string name)
        {
            // The name is compared as a whole in this stub; Unity's Find also reads a name
            // containing '/' as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, active = source.active };
            map[source] = go;
            foreach (Component c in source.components)
            {
                var copy = (Component)c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is Transform t)
                {
                    go.transform = t;
                    t.children = new List<Transform>();
                    t.parentTransform = parent;
                    if (parent != null) parent.children.Add(t);
                }
                if (copy is MonoBehaviour mb) mb.started = false;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, go.transform, map);
            }
            return go;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// World position here is each parent's position plus the local offset; Unity also applies
        /// the parents' rotation and scale, so scaled or rotated parents give other results.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                Vector3 p = parentTransform.position;
                return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
            }
            set
            {
                Vector3 p = parentTransform == null ? new Vector3(0, 0, 0) : parentTransform.position;
                localPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, !was);
            }
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            parentTransform = old.parentTransform;
            children = old.children;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (Transform child in children) child.parentTransform = this;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Both values are only stored in this stub and never move localPosition; in Unity, setting
        /// anchoredPosition moves the transform within its parent's rectangle.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    /// <summary>
    /// The host's side of the engine (not Unity's API): runs frames of simulated time and keeps the
    /// scene. Frame: input edges, pointer and trigger passes, Start and Update, coroutines, end of
    /// frame, then destroys.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Collider2D pressed;
        static double clock;
        static int frameCount;

        /// <summary>True once Application.Quit has run: the host ends its loop.</summary>
        public static bool Quit { get; internal set; }

        public static void Frame()
        {
            frameCount++;
            clock += 1.0 / 60;
            // Every frame is a fixed 1/60 second in this stub; Unity's deltaTime follows the real
            // time of the last frame.
            Time.deltaTime = 1f / 60;
            Time.time = (float)clock;
            Input.NextFrame();
            PointerPass();
            TriggerPass();

            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.Where(o => o.activeInHierarchy).ToArray())
            {
                behaviours.AddRange(go.components.OfType<MonoBehaviour>().Where(b => b.enabled));
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, "Start");
            }
            // Only Start and Update run as per-frame messages here; Unity also calls FixedUpdate
            // and LateUpdate in each frame.
            foreach (MonoBehaviour b in behaviours)
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            Resume(false);
            Resume(true);

            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !Quit; i++) Frame();
        }

        public static void Reset()
        {
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            contacts.Clear();
            pressed = null;
            clock = 0;
            frameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Quit = false;
            Camera.main = null;
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Social.Reset();
            Networking.UnityWebRequest.Reset();
        }

        static void PointerPass()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                pressed = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (pressed) SendAll(pressed.gameObject, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                Collider2D released = pressed;
                pressed = null;
                if (released) SendAll(released.gameObject, "OnMouseUp");
            }
        }

        static void TriggerPass()
        {
            Collider2D[] colliders = Physics2D.Active().ToArray();
            bool[] moving = colliders.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            bool[] listening = colliders.Select(c => HasMethod(c.gameObject, "OnTriggerEnter2D")).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(moving[i] || moving[j]) || !(listening[i] || listening[j]) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) entered.Add((a, b));
                }
            }
            contacts = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a && b)
                {
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
        }

        static bool HasMethod(GameObject go, string name)
        {
            return go.components.OfType<MonoBehaviour>().Any(b => FindMethod(b.GetType(), name, 1) != null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls an engine message on one behaviour, if it has it; returns what it returned.</summary>
        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            return m == null ? null : Call(b, m, args);
        }

        static void SendAll(GameObject go, string name, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
            {
                Send(b, name, args);
            }
        }

        static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + b.GetType().Name + "." + m.Name + ": " + e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object[] args)
        {
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = FindMethod(b.GetType(), name, args.Length);
                if (m == null) continue;
                received = true;
                if (Call(b, m, args) is IEnumerator routine) StartCoroutine(b, routine, name);
            }
            if (!received) Debug.Log("SendMessage " + name + " has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && (method == null || c.method == method)) c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in coroutine " + c.owner.GetType().Name + "." + c.method + ": " + e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            if (c.wait is WaitForSeconds w) c.until = clock + w.seconds - 1e-6;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                bool ready;
                if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || c.frame >= frameCount) ready = false;
                else if (c.wait is WaitForSeconds) ready = clock >= c.until;
                else if (c.wait is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Sends OnEnable (or OnDisable, stopping coroutines) to the behaviours of the object and its children that changed.</summary>
        internal static void ActivationChanged(GameObject go, bool enabled)
        {
            var behaviours = new List<MonoBehaviour>();
            Collect(go, behaviours);
            foreach (MonoBehaviour b in behaviours)
            {
                if (!enabled) StopCoroutines(b, null);
                Send(b, enabled ? "OnEnable" : "OnDisable");
            }
        }

        static void Collect(GameObject go, List<MonoBehaviour> behaviours)
        {
            behaviours.AddRange(go.components.OfType<MonoBehaviour>().Where(b => b.enabled));
            foreach (Transform child in go.transform.children)
            {
                if (child.gameObject.activeSelf) Collect(child.gameObject, behaviours);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.enabled && b.gameObject.activeInHierarchy)
                {
                    StopCoroutines(b, null);
                    Send(b, "OnDisable");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Every active behaviour, for Application.Quit.</summary>
        internal static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }
    }
}
