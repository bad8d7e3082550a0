// Stand-in for the runtime of the engine's script language (UnityScript.Lang): its growable Array and the
// late-bound call that the converted scripts make.
using System;
using System.Collections;
using System.Reflection;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly ArrayList items = new ArrayList();

        public int length => items.Count;
        public void Add(object value) => items.Add(value);
        public void Remove(object value) => items.Remove(value);
        public System.Array ToBuiltin(Type type) => items.ToArray(type);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public static class UnityRuntimeServices
    {
        // Picks the overload whose parameters take the arguments' runtime types, as a late-bound call does.
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != name || ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length; i++)
                    fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) return m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }
    }
}
