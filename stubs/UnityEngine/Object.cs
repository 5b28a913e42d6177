// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with Unity's
// null semantics for destroyed objects, Instantiate (deep clone of a GameObject) and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CloneGameObject(go);
            if (original is Component c)
            {
                GameObject clone = CloneGameObject(c.gameObject);
                // The clone is looked up by type on the cloned root only, so this gives the first
                // component of that type there; when the root holds several of that type it may
                // not be the copy of c, whereas Unity returns the exact copy of the component
                // passed in.
                return clone.GetComponent(c.GetType());
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Awake has already run on the clone by the time position and rotation are set below,
            // whereas Unity places the clone before its Awake runs.
            Object result = Instantiate(original);
            Transform t = result is GameObject g ? g.transform : (result as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return result;
        }

        static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            foreach (var pair in map)
                if (pair.Value is GameObject g) Engine.Register(g);
            Engine.AwakeTree(root);
            return root;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null) copy.transform.SetParentLocal(parent);
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone carries over every field, private and non-serialized ones
                // included, whereas Unity's clone copies only serialized fields and leaves the
                // rest at their initial values.
                var cc = (Component)c.MemberwiseClone();
                cc.ResetEngineState(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Fields are copied as Unity copies serialized fields: lists, arrays and serializable classes are
        // copied, and references to objects inside the cloned hierarchy point at their clones.
        static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(target, Copy(f.GetValue(target), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object clone) ? clone : value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value?.GetType();
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (type != null && type.IsClass && type.IsSerializable && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = MemberwiseCopy(value);
                Remap(copy, map);
                return copy;
            }
            return value;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object value) { return memberwiseClone.Invoke(value, null); }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
        public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj is GameObject go ? go : (obj as Component)?.gameObject;
            // A child object here marks its root to be kept, whereas Unity applies
            // DontDestroyOnLoad only to root objects or their components and otherwise just warns.
            if ((object)g != null) g.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
