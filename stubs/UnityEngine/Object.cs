// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID()
        {
            return id;
        }

        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++lastId;
            return o;
        }

        static bool Dead(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override bool Equals(object o)
        {
            // This is reference equality only, so a destroyed object is not Equals to null here;
            // Unity's Equals follows its == and treats a destroyed object as null.
            return base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object o, float t = 0)
        {
            Engine.Destroy(o, t);
        }

        // Callers pass game objects.
        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset, kept;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
            foreach (Type t in types)
                AddComponent(t);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            if (c is Transform nt)
            {
                // A RectTransform takes the place of the plain Transform.
                nt.gameObject = this;
                nt.TakeOver(transform);
                components[components.IndexOf(transform)] = nt;
                transform = nt;
                return nt;
            }
            Attach(c);
            if (c is MonoBehaviour mb && !asset && !Engine.building && activeInHierarchy)
                Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            T t = GetComponent<T>();
            if (t != null)
                return t;
            foreach (Transform child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null)
                    return t;
            }
            return default;
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (asset || Engine.building || was == activeInHierarchy)
                return;
            var list = new List<GameObject>();
            Engine.Subtree(this, list, true);
            foreach (GameObject go in list)
                if (value)
                    Engine.Activate(go, false);
                else
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken)
                        {
                            if (mb.enabled)
                                Engine.Send(mb, "OnDisable", null);
                            Engine.Stop(mb);
                        }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// An undefined tag gives an empty array here, and so null from FindGameObjectWithTag and
        /// FindWithTag; Unity throws for a tag not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects)
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }

        internal void SendMessageByName(string method, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Engine.Send(mb, method, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Only the getter is replaced: setting a component's name stores it on the component and
        /// leaves the game object's name alone, while in Unity it renames the game object.
        /// </summary>
        public override string name => gameObject.name;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string t)
        {
            return gameObject.tag == t;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }
}
