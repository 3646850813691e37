using System.Reflection;
using UnityEngine;

namespace Mosframe
{
    /// <summary> Calls a method by name on a component of an object (script runners). </summary>
    public class xAction : xMonoBehaviour
    {
        /// <summary> Calls Target's component ComponentName's method MethodName with the string arguments; false when there is none. </summary>
        public bool Execute(GameObject Target, string ComponentName, string MethodName, params string[] Args)
        {
            if (Target == null) return false;
            foreach (var c in Target.GetComponents<Component>())
            {
                if (c == null || c.GetType().Name != ComponentName) continue;
                foreach (var m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    if (m.Name != MethodName || m.GetParameters().Length != Args.Length) continue;
                    m.Invoke(c, Args);
                    return true;
                }
            }
            Warning("no method " + ComponentName + "." + MethodName);
            return false;
        }
    }
}
