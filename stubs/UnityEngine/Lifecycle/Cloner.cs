// Stand-in for Unity: Instantiate, copying a hierarchy the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject hierarchy. Serialized fields (public or [SerializeField], not [NonSerialized]) are
    /// copied, plain [Serializable] classes, lists and arrays deeply; references into the hierarchy point to
    /// the clones. Everything else keeps what the constructor gave it.
    /// </summary>
    internal static class Cloner
    {
        /// <summary>
        /// Copying stops at seven nested levels, giving null there, where Unity's serializer goes
        /// ten levels deep.
        /// </summary>
        private const int MaxDepth = 7;

        internal static Object Clone(Object original)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            foreach (GameObject x in Host.Subtree(copy))
            {
                foreach (Component c in x.components) Lifecycle.Register(c);
            }
            Host.rootTransforms.Add(copy.transform);
            Lifecycle.Refresh(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Transform)Create(source.transform.GetType()));
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)Create(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields of the target's type (as Unity does, by declared type).
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = to.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
                    if (serialized && CanSerialize(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        private static bool CanSerialize(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && CanSerialize(type.GetElementType());
            // Lists and arrays of lists or arrays pass this check and are copied, while Unity's
            // serializer skips nested containers.
            if (IsList(type)) return CanSerialize(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.Assembly != typeof(object).Assembly);
        }

        /// <summary>
        /// As Unity's serializer leaves them: null strings come back empty, null lists, arrays and plain
        /// classes come back as empty instances.
        /// </summary>
        private static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type)) return value is Object o && map.TryGetValue(o, out Object clone) ? clone : value;
            if (type == typeof(string)) return value ?? "";
            // Structs are copied whole, so an object reference inside one still points into the
            // original hierarchy, unlike Unity, which remaps it like any other serialized field.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if (depth >= MaxDepth) return null;
            if (type.IsArray)
            {
                var source = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(Copy(source.GetValue(i), type.GetElementType(), map, depth + 1), i);
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value ?? list) list.Add(Copy(item, type.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            object copy = Create(type);
            if (value != null) CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
