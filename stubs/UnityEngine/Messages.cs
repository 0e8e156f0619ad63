// Stand-in for the engine's message dispatch: methods are found by name through reflection (any visibility,
// the most derived first), as SendMessage, animation events and the player loop do; OnRenderImage takes two
// arguments. An exception in a receiver is logged and the frame goes on, as in the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache =
            new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name, bool twoArgs = false)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, twoArgs ? name + "/2" : name);
            MethodInfo[] res;
            if (s_Cache.TryGetValue(key, out res)) return res;
            List<MethodInfo> found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (twoArgs ? m.GetParameters().Length == 2 : m.GetParameters().Length <= 1) && !m.IsGenericMethodDefinition) found.Add(m);
                if (found.Count > 0) break;
            }
            res = found.ToArray();
            s_Cache[key] = res;
            return res;
        }

        internal static bool Has(Type type, string name, bool twoArgs = false) { return Find(type, name, twoArgs).Length > 0; }

        static MethodInfo Pick(MethodInfo[] methods, object arg)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                    return m;
                if (ps.Length == 0) none = m;
            }
            if (none != null) return none;
            return methods.Length > 0 ? methods[0] : null;
        }

        /// <summary>Calls the named method on the component; returns what it returned (null when absent).</summary>
        internal static object Invoke(Component c, string name, object arg)
        {
            MethodInfo m = Pick(Find(c.GetType(), name), arg);
            if (m == null) return null;
            return Call(c, m, arg);
        }

        /// <summary>Calls the named two-parameter method (OnRenderImage) on the component, when it has one.</summary>
        internal static void Invoke(Component c, string name, object arg0, object arg1)
        {
            MethodInfo[] found = Find(c.GetType(), name, true);
            if (found.Length > 0) Run(c, found[0], new[] { arg0, arg1 });
        }

        static object Call(Component c, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args;
            if (ps.Length == 0) args = new object[0];
            else if (arg == null && ps[0].ParameterType.IsValueType) args = new[] { Activator.CreateInstance(ps[0].ParameterType) };
            else if (arg == null && ps[0].HasDefaultValue) args = new[] { ps[0].DefaultValue };
            else if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": wrong parameter type " + arg.GetType().Name);
                return null;
            }
            else args = new[] { arg };
            return Run(c, m, args);
        }

        static object Run(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>An animation event on one GameObject: every component with the function receives it, with the
        /// event's parameter of the type the function takes (an enum from the int parameter).</summary>
        internal static bool SendEvent(GameObject go, AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                MethodInfo[] methods = Find(c.GetType(), e.functionName);
                if (methods.Length == 0) continue;
                received = true;
                ParameterInfo[] ps = methods[0].GetParameters();
                Type t = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = e.objectReferenceParameter;
                if (t == null) arg = null;
                else if (t == typeof(float)) arg = e.floatParameter;
                else if (t == typeof(int)) arg = e.intParameter;
                else if (t.IsEnum) arg = Enum.ToObject(t, e.intParameter);
                else if (t == typeof(string)) arg = e.stringParameter;
                else if (t == typeof(AnimationEvent)) arg = e;
                Call(c, methods[0], arg);
            }
            return received;
        }

        /// <summary>SendMessage on one GameObject: every component with the method receives it.</summary>
        internal static bool SendTo(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                MethodInfo m = Pick(Find(c.GetType(), name), arg);
                if (m == null) continue;
                received = true;
                Call(c, m, arg);
            }
            return received;
        }
    }
}
