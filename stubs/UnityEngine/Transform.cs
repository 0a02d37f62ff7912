// Stand-in for the Unity engine's Transform and RectTransform, written for this project:
// world position = parent's world position + localPosition; rotation is held, not combined.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform()
        {
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            children = old.children;
            foreach (Transform c in children)
                c.parent = this;
            parent = old.parent;
            if (parent != null)
                parent.children[parent.children.IndexOf(old)] = this;
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation => localRotation;

        public Transform root => parent == null ? this : parent.root;

        public int childCount => children.Count;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root always gives 0 here; Unity gives its index among the scene's root objects.
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        public Transform Find(string name)
        {
            // Only a direct child's exact name matches; Unity's Find also takes a path through
            // descendants.
            return children.Find(c => c.name == name);
        }

        public void Translate(float x, float y, float z)
        {
            localPosition += new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }
}
