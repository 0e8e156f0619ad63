// Stand-in for UnityEngine.Resources: Load returns what the host registered under that path (else null).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return EngineLoop.LoadResource(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = EngineLoop.LoadResource(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>Every object of the type, inactive ones and prefabs included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> res = new List<T>();
            foreach (GameObject go in EngineLoop.AllGameObjects().ToArray())
            {
                if (go.m_Destroyed) continue;
                if (go is T) res.Add(go as T);
                res.AddRange(go.m_Components.Where(c => !c.m_Destroyed).OfType<T>());
            }
            res.AddRange(EngineLoop.AllResources().OfType<T>().Where(r => !res.Contains(r)));
            return res.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
