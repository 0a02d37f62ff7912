// Stand-in for the Unity engine's player loop, written for this project. Engine itself is not an engine type:
// the player and the tests drive frames, reset the world and make prefab assets through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        const double Eps = 1e-4;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> built = new List<GameObject>();
        internal static bool building;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object o, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        public static IEnumerable<GameObject> SceneObjects => objects.FindAll(o => !o.destroyed);

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building)
                built.Add(go);
        }

        public static GameObject MakePrefab(GameObject go)
        {
            var list = new List<GameObject>();
            Subtree(go, list, false);
            foreach (GameObject g in list)
            {
                g.asset = true;
                objects.Remove(g);
            }
            return go;
        }

        internal static void Subtree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children)
                if (!activeOnly || c.gameObject.activeSelf)
                    Subtree(c.gameObject, list, activeOnly);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
            return list;
        }

        /// <summary>
        /// One frame; update, if given, runs in the Update phase, as a button's call does.
        /// </summary>
        public static void Frame(Action update = null)
        {
            Time.Advance();
            Input.Advance();
            bool any;
            do
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = any = true;
                        Send(mb, "Start", null);
                    }
            }
            while (any);
            // Physics advances exactly once per frame by the frame's delta, and no FixedUpdate
            // message is ever sent, unlike Unity, which steps 2D physics and calls FixedUpdate on
            // its own fixed timestep, zero or more times per frame.
            Physics2D.Step(Time.deltaTime);
            // Only Update is sent here; Unity also sends LateUpdate after every script's Update,
            // which this loop never does.
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    Send(mb, "Update", null);
            update?.Invoke();
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.frame < Time.frames && Due(c))
                    Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToArray())
                if (i.at <= Time.now + Eps && invokes.Remove(i) && !i.owner.destroyed)
                    Send(i.owner, i.method, null);
            DestroyDue();
            SceneManager.LoadPending();
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.now + Eps)
                {
                    destroys.Remove(d);
                    DestroyNow(d.o);
                }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            built.Clear();
            building = false;
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            SceneManager.Clear();
            Time.Reset();
            Input.SetMouse(false, Vector3.zero);
            Input.Advance();
            Input.Advance();
        }

        internal static void Load(Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.kept)
                    DestroyNow(go);
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            GameObject[] created = built.ToArray();
            built.Clear();
            foreach (GameObject go in created)
                if (!go.destroyed && !go.asset && go.activeInHierarchy)
                    Activate(go, true);
            // Objects that the new scene's Awake destroyed go before they start.
            DestroyDue();
        }

        // Messages by name, public or private, declared on the script's class or a base script class.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1)
                    {
                        m = x;
                        break;
                    }
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null)
                return;
            object r;
            try
            {
                r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return;
            }
            if (r is IEnumerator routine)
                mb.StartCoroutine(routine);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Send(mb, "OnEnable", null);
        }

        // Awake (once) and OnEnable for the scripts of an object that is now active in the hierarchy.
        internal static void Activate(GameObject go, bool newOnly)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                {
                    if (!mb.awoken)
                        Wake(mb);
                    else if (!newOnly && mb.enabled)
                        Send(mb, "OnEnable", null);
                }
        }

        internal static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Console.Error.WriteLine(e);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frames;
            if (c.wait is WaitForSeconds w)
                c.until = Time.now + w.seconds;
        }

        static bool Due(Coroutine c)
        {
            if (c.owner.destroyed)
                return !(c.done = true);
            if (c.wait is WaitForSeconds)
                return Time.now + Eps >= c.until;
            if (c.wait is AsyncOperation op)
                return op.isDone;
            return true;
        }

        // Stops the coroutines and invokes of a script.
        internal static void Stop(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb))
                    c.done = true;
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }

        internal static void Destroy(Object o, float t)
        {
            if (o)
                destroys.Add((o, Time.now + t));
        }

        static void DestroyNow(Object o)
        {
            if (!o)
                return;
            if (o is Component comp)
            {
                Kill(comp, comp.gameObject.activeInHierarchy && !comp.gameObject.asset);
                comp.gameObject.components.Remove(comp);
                return;
            }
            var go = (GameObject)o;
            var list = new List<GameObject>();
            Subtree(go, list, false);
            var active = list.ConvertAll(g => g.activeInHierarchy && !g.asset);
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Component c in list[i].components.ToArray())
                    Kill(c, active[i]);
                list[i].destroyed = true;
                objects.Remove(list[i]);
            }
            go.transform.parent?.children.Remove(go.transform);
            go.transform.parent = null;
        }

        static void Kill(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled)
                    Send(mb, "OnDisable", null);
                Send(mb, "OnDestroy", null);
                Stop(mb);
            }
            c.destroyed = true;
        }

        // Instantiate: copies the hierarchy of original (its objects and components, field by field),
        // points references into the copied hierarchy at the copies, and wakes the copies.
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var list = new List<GameObject>();
            Subtree(source, list, false);
            var map = new Dictionary<Object, Object>();
            foreach (GameObject go in list)
            {
                map[go] = go.Copy();
                foreach (Component c in go.components)
                    map[c] = c.Copy();
            }
            foreach (Object copy in map.Values)
                foreach (FieldInfo f in Fields(copy.GetType()))
                    f.SetValue(copy, Remap(f.GetValue(copy), map));
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.localRotation = rotation;
            var copies = list.ConvertAll(go => (GameObject)map[go]);
            foreach (GameObject go in copies)
            {
                go.asset = go.kept = false;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        mb.awoken = mb.started = false;
                Register(go);
            }
            if (!building)
                foreach (GameObject go in copies)
                    if (!go.destroyed && go.activeInHierarchy)
                        Activate(go, true);
            return root;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] result))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType && f.FieldType != typeof(string))
                            list.Add(f);
                fields[type] = result = list.ToArray();
            }
            return result;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++)
                        b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l)
                    n.Add(Remap(x, map));
                return n;
            }
            return v;
        }
    }
}
