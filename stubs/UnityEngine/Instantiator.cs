// Stand-in for the engine's Instantiate of a GameObject tree: clones the objects and their components,
// copies the serialized fields (public or [SerializeField], not [NonSerialized]; arrays, lists and
// [Serializable] classes deep), and points references to objects inside the tree at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// CloneTree builds detached copies of the objects and bare components depth-first, mapping
    /// each original to its clone by reference. CopyFields then fills each non-Transform component
    /// through that map, so references into the tree land on the clones. The root is parented or
    /// put in the target scene, posed and refreshed. The map then returns the clone of what was
    /// passed, so a Component original yields its matching component.
    /// </summary>
    internal static class Instantiator
    {
        internal static Object Instantiate(Object original, Transform parent, bool usePose, Vector3 position, Quaternion rotation,
            bool worldSpace = true)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CloneTree(srcRoot, map);
            clone.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if (src == null || src is Transform) continue;
                CopyFields(src, (Component)pair.Value, src.GetType(), map);
                if (src is Behaviour) ((Behaviour)pair.Value).m_Enabled = ((Behaviour)src).m_Enabled;
            }
            Transform t = clone.transform;
            if (parent != null) t.SetParentQuiet(parent);
            else
            {
                clone.m_Scene = EngineLoop.TargetSceneForNewObjects();
                if (clone.m_Scene != null) clone.m_Scene.roots.Add(clone);
            }
            if (usePose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null || worldSpace)
            {
                t.position = srcRoot.transform.position;
                t.rotation = srcRoot.transform.rotation;
            }
            EngineLoop.RefreshHierarchy(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = GameObject.CreateDetached(src.name, src.transform.GetType());
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.Children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParentQuiet(dt);
            }
            return dst;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.IsPublic) return true;
            return f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == typeof(Object).Assembly;
                    if (!engineType && !IsSerialized(f)) continue;
                    if (engineType && (f.IsStatic || f.IsLiteral)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, f.FieldType));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, Type declared)
        {
            // A null reference to a [Serializable] class stays null here, while Unity's serializer
            // gives the clone a new instance.
            if (v == null) return null;
            Object uo = v as Object;
            if (uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, t.GetElementType()), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) list.Add(CopyValue(o, map, t.GetGenericArguments()[0]));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && t.Assembly != typeof(object).Assembly
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, t, map);
                return copy;
            }
            if (!t.IsValueType && t.Assembly == typeof(Object).Assembly
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, t, map);
                return copy;
            }
            if (t.IsValueType && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(v, copy, t, map);
                return copy;
            }
            // Any other type, such as a public dictionary, is shared with the original; Unity does
            // not serialize such fields, so its clone keeps its own initial value.
            return v;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
