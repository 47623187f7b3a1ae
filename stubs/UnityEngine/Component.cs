// Stands in for the Unity engine (Component, Behaviour, MonoBehaviour, Transform, RectTransform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal override void DestroyNow()
        {
            if (this is Transform) { gameObject.DestroyNow(); return; }
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>Start and Update, private ones included, are found and called by the frame loop (Engine.RunFrame).</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Unity's log; it is not the screen, so it goes to standard error.</summary>
        public static void print(object message) { Console.Error.WriteLine(message); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public int GetSiblingIndex() { return parent == null ? Engine.roots.IndexOf(this) : parent.children.IndexOf(this); }

        /// <summary>Appends this as the last child of p (p null: a scene root).</summary>
        public void SetParent(Transform p)
        {
            if (parent != null) parent.children.Remove(this); else Engine.roots.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this); else if (gameObject.inScene && !gameObject.destroyed) Engine.roots.Add(this);
        }

        public void SetParent(Transform p, bool worldPositionStays) { SetParent(p); }

        /// <summary>Walks 'a/b' one name at a time through direct children, inactive ones included; null on a miss.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead.")]
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>Euler angles in degrees; Rotate adds to them.</summary>
        public Vector3 localEulerAngles { get; set; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Vector3 e = localEulerAngles;
            localEulerAngles = new Vector3((e.x + xAngle) % 360f, (e.y + yAngle) % 360f, (e.z + zAngle) % 360f);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }

        /// <summary>The rectangle's size is sizeDelta (every anchor here is a point).</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
