// Stand-in for Unity's Instantiate: copies an object tree into the scene. Each component is made
// anew and gets the fields Unity serialises (public or [SerializeField], inside [Serializable]
// classes, arrays and lists, never delegates); references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Unity stops serialising nested fields at a depth of ten; this stub stops at seven, and
        /// any array, list or class deeper than that is copied as null.
        /// </summary>
        const int maxDepth = 7;

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject source = original as GameObject;
            if (null == (object)source) source = ((Component)original).gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasPrefab = Engine.buildingPrefab;
            Engine.buildingPrefab = false;
            GameObject clone;
            try
            {
                clone = makeTree(source, map);
            }
            finally
            {
                Engine.buildingPrefab = wasPrefab;
            }
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component) copyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            if (null != (object)parent) clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // The tree was built inactive; switching the root on wakes it as Unity does.
            setFlags(source.transform, clone.transform);
            clone.activeFlag = false;
            clone.SetActive(source.activeFlag);

            object result;
            map.TryGetValue(original, out result);
            return (Object)result;
        }

        static GameObject makeTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeFlag = false;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = makeTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void setFlags(Transform source, Transform copy)
        {
            for (int i = 0; i < source.children.Count; i++)
            {
                copy.children[i].gameObject.activeFlag = source.children[i].gameObject.activeFlag;
                setFlags(source.children[i], copy.children[i]);
            }
        }

        static bool isSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void copyFields(object source, object copy, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; null != t && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!isSerialized(f) || !isSerializable(f.FieldType)) continue;
                    f.SetValue(copy, copyValue(f.GetValue(source), f.FieldType, map, depth));
                }
            }
        }

        static bool isSerializableClass(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        static bool isSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections such as int[][] or List<List<int>> pass this check and the list
            // check recursively, whereas Unity does not serialise them.
            if (t.IsArray) return 1 == t.GetArrayRank() && isSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return isSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false);
            return isSerializableClass(t);
        }

        static object copyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                object mapped;
                if (null != value && map.TryGetValue(value, out mapped)) return mapped;
                return value;
            }
            if (type.IsValueType || type == typeof(string)) return value;
            if (depth >= maxDepth) return null;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array from = (Array)value;
                Array to = Array.CreateInstance(element, null == from ? 0 : from.Length);
                for (int i = 0; i < to.Length; i++) to.SetValue(copyValue(from.GetValue(i), element, map, depth + 1), i);
                return to;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList to = (IList)Activator.CreateInstance(type);
                if (null != value)
                {
                    foreach (object item in (IList)value) to.Add(copyValue(item, element, map, depth + 1));
                }
                return to;
            }
            // A [Serializable] class: Unity never leaves one null.
            object copy = Activator.CreateInstance(type, true);
            if (null != value) copyFields(value, copy, type, map, depth + 1);
            return copy;
        }
    }
}
