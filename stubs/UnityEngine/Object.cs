// Stands in for the Unity engine (UnityEngine.Object): only the members the DranoNo front end calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the scene holds. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        /// <summary>
        /// A prefab is a registered factory: the copy is built fresh by it (so every copy has its own
        /// field-initialised events and references into itself), named like Unity names clones, at the
        /// scene root, active if the template is.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject template = original as GameObject;
            if (template == null || template.factory == null)
                throw new NotSupportedException("The stand-in instantiates only prefabs built by a registered factory: " + original.name);
            GameObject copy = template.factory();
            copy.transform.SetParent(null);
            copy.name = template.name + "(Clone)";
            copy.SetActive(template.activeSelf);
            return copy;
        }

        /// <summary>Destroys a GameObject or a Component at the end of the current frame; a second call does nothing.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.pendingDestroys.Contains(obj)) Engine.pendingDestroys.Add(obj);
        }

        /// <summary>The first T on an active GameObject, in scene order; null if none.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && c != null) return t;
            return null;
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }
}
