// Part of the plain stand-in for Unity's engine API (not Unity's code): objects, the GameObject tree,
// components, MonoBehaviour messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal Object Shallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return Engine.CloneTree(go);
            }
            if (original is Component c && c.gameObject != null)
            {
                GameObject clone = Engine.CloneTree(c.gameObject);
                return clone.components[c.gameObject.components.IndexOf(c)];
            }
            Object copy = original.Shallow();
            if (copy is Texture2D t)
            {
                t.pixels = (Color32[])t.pixels.Clone();
            }
            return copy;
        }

        /// <summary>
        /// Unity defers destruction to the end of the frame; here the object is gone, and OnDestroy
        /// is sent, at once. Destroying a Transform is silently ignored, where Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Engine.DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m)
                {
                    Engine.Stop(m);
                    if (m.awoken)
                    {
                        Engine.Send(m, "OnDestroy");
                    }
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            if ((object)y == null)
            {
                return (object)x == null || x.destroyed;
            }
            if ((object)x == null)
            {
                return y.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }
    }
#pragma warning restore CS0660, CS0661

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return go != null ? go.GetComponent<T>() : default;
        }

        public T GetComponentInChildren<T>()
        {
            if (go == null)
            {
                return default;
            }
            List<T> list = new List<T>();
            Engine.Collect(go, list, false, true);
            return list.Count > 0 ? list[0] : default;
        }

        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine co = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Engine.Stop(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void OnCloned()
        {
            awoken = false;
            started = false;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal double resumeAt;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        readonly RectTransform rt;

        public GameObject() : this(true)
        {
        }

        internal GameObject(bool root)
        {
            name = "New Game Object";
            rt = new RectTransform { go = this };
            components.Add(rt);
            if (root)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform => rt;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rt; t != null; t = t.parentT)
                {
                    if (!t.go.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, value);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Engine.Collect(this, list, includeInactive, false);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            // Unity turns the Transform into a RectTransform; here every object has one from the start
            if (typeof(T) == typeof(RectTransform))
            {
                return (T)(Component)rt;
            }
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                Engine.behaviours.Add(b);
            }
            if (c is MonoBehaviour m && activeInHierarchy)
            {
                Engine.Wake(m);
            }
            return c;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            if (parts.Length == 1 && name[0] != '/')
            {
                foreach (GameObject g in Engine.DrawOrder())
                {
                    if (g.name == name)
                    {
                        return g;
                    }
                }
                return null;
            }
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.active || root.destroyed || root.name != parts[0])
                {
                    continue;
                }
                Transform t = root.rt;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (Transform child in t.children)
                    {
                        if (child.go.active && child.go.name == parts[i])
                        {
                            next = child;
                            break;
                        }
                    }
                    t = next;
                }
                if (t != null)
                {
                    return t.go;
                }
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 scale = new Vector3(1, 1, 1);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        // kept and shown by the player's screen view; positions and rectangles ignore it
        public Vector3 localEulerAngles { get; set; }

        internal Vector3 lossyScale
        {
            get
            {
                if (parentT == null)
                {
                    return scale;
                }
                Vector3 p = parentT.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentT == null)
                {
                    return localPos;
                }
                Vector3 p = parentT.position;
                Vector3 s = parentT.lossyScale;
                return new Vector3(p.x + s.x * localPos.x, p.y + s.y * localPos.y, p.z + s.z * localPos.z);
            }
            set
            {
                localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Among the parent's children (the scripts order only children).
        public int GetSiblingIndex()
        {
            // On a root this throws, since parentT is null; Unity gives the index among the
            // scene's roots.
            return parentT.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // On a root this throws too, where Unity reorders the scene's roots.
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t == this ? null : t;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 world = position;
            Vector3 lossy = lossyScale;
            bool was = go.activeInHierarchy;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(go);
            }
            parentT = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!go.prefab)
            {
                Engine.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
                Vector3 s = parent != null ? parent.lossyScale : new Vector3(1, 1, 1);
                scale = new Vector3(Engine.Div(lossy.x, s.x), Engine.Div(lossy.y, s.y), Engine.Div(lossy.z, s.z));
            }
            if (was != go.activeInHierarchy)
            {
                Engine.ActiveChanged(go, !was);
            }
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = this.position;
            Vector3 s = lossyScale;
            return new Vector3(Engine.Div(position.x - p.x, s.x), Engine.Div(position.y - p.y, s.y), Engine.Div(position.z - p.z, s.z));
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; }

        // kept only: the screen view puts every element's top-left corner at its position
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    // The scene and the scheduler behind the classes above; Host drives it.
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal static void Clear()
        {
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
        }

        internal static bool InScene(GameObject g)
        {
            Transform t = g.transform;
            while (t.parentT != null)
            {
                t = t.parentT;
            }
            return !t.go.prefab && !g.destroyed;
        }

        internal static bool Live(Behaviour b)
        {
            return !b.destroyed && b.go != null && InScene(b.go) && b.go.activeInHierarchy;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                if (m.Invoke(b, null) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (!m.destroyed && m.go.activeInHierarchy)
            {
                Send(m, "OnEnable");
            }
        }

        static void Subtree(GameObject g, List<GameObject> list, bool activeOnly)
        {
            list.Add(g);
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (!activeOnly || child.go.active)
                {
                    Subtree(child.go, list, activeOnly);
                }
            }
        }

        /// <summary>
        /// Deactivation stops coroutines as in Unity, but OnDisable is never sent, here or on
        /// Destroy.
        /// </summary>
        internal static void ActiveChanged(GameObject g, bool on)
        {
            List<GameObject> list = new List<GameObject>();
            Subtree(g, list, true);
            foreach (GameObject o in list)
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || m.destroyed)
                    {
                        continue;
                    }
                    if (!on)
                    {
                        Stop(m);
                    }
                    else if (o.activeInHierarchy)
                    {
                        Wake(m);
                    }
                }
            }
        }

        internal static void Collect<T>(GameObject g, List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !g.activeInHierarchy)
            {
                return;
            }
            List<GameObject> objects = new List<GameObject>();
            Subtree(g, objects, !includeInactive);
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.components)
                {
                    if (c is T t)
                    {
                        list.Add(t);
                        if (firstOnly)
                        {
                            return;
                        }
                    }
                }
            }
        }

        internal static List<GameObject> DrawOrder()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                if (root.active && !root.destroyed && !root.prefab)
                {
                    Subtree(root, list, true);
                }
            }
            return list;
        }

        internal static GameObject CloneTree(GameObject src)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> clones = new List<Component>();
            GameObject root = Copy(src, null, map, clones);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            roots.Add(root);
            foreach (Component c in clones)
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object && map.TryGetValue(v, out object n))
                        {
                            f.SetValue(c, n);
                        }
                    }
                }
                if (c is Behaviour b)
                {
                    behaviours.Add(b);
                }
            }
            foreach (Component c in clones)
            {
                if (c is MonoBehaviour m && !m.destroyed && m.go.activeInHierarchy)
                {
                    Wake(m);
                }
            }
            return root;
        }

        /// <summary>
        /// Components are copied field by field, so a list or array a script holds is shared with
        /// the original, where Unity gives the clone its own copy of serialized fields. The pivot
        /// is not carried over and is 0.5, 0.5 in the clone.
        /// </summary>
        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> clones)
        {
            GameObject g = new GameObject(false) { name = src.name, active = src.active };
            RectTransform t = (RectTransform)g.transform;
            RectTransform st = (RectTransform)src.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localEulerAngles = st.localEulerAngles;
            t.sizeDelta = st.sizeDelta;
            t.parentT = parent;
            parent?.children.Add(t);
            map[src] = g;
            map[st] = t;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = (Component)src.components[i].Shallow();
                c.go = g;
                c.OnCloned();
                g.components.Add(c);
                map[src.components[i]] = c;
                clones.Add(c);
            }
            foreach (Transform child in st.children)
            {
                Copy(child.go, t, map, clones);
            }
            return g;
        }

        internal static void DestroyTree(GameObject g)
        {
            List<GameObject> list = new List<GameObject>();
            Subtree(g, list, false);
            foreach (GameObject o in list)
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (c is MonoBehaviour m && !m.destroyed)
                    {
                        Stop(m);
                        if (m.awoken)
                        {
                            Send(m, "OnDestroy");
                        }
                    }
                }
            }
            Transform t = g.transform;
            if (t.parentT != null)
            {
                t.parentT.children.Remove(t);
                t.parentT = null;
            }
            roots.Remove(g);
            foreach (GameObject o in list)
            {
                o.destroyed = true;
                foreach (Component c in o.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour m)
                    {
                        Stop(m);
                    }
                }
            }
        }

        internal static void Stop(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        internal static void Step(Coroutine co)
        {
            try
            {
                if (co.done || !co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
                co.wait = co.routine.Current;
                co.frame = inFrame ? Time.frames : Time.frames - 1;
                if (co.wait is WaitForSeconds w)
                {
                    // Waits count 60 frames as one second however long the frames took, unlike
                    // Unity's scaled game time.
                    co.resumeAt = Time.frames / 60.0 + w.seconds;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                bool ready;
                if (co.wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame || co.frame >= Time.frames)
                {
                    ready = false;
                }
                else
                {
                    ready = co.wait switch
                    {
                        WaitForSeconds _ => Time.frames / 60.0 >= co.resumeAt - 1e-6,
                        WWW w => w.isDone,
                        Coroutine c => c.done,
                        _ => true
                    };
                }
                if (ready)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
