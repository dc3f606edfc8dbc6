// Part of the plain stand-in for Unity's engine API (not Unity's code): the Java bridge. There is no JVM:
// a class's static field is a C# object that the player registers (Host.RegisterJava), and Call invokes
// that object's public method of the same name and argument count by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        internal object target;
        internal string className;

        internal AndroidJavaObject()
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            statics.TryGetValue(className + "." + fieldName, out object value);
            return As<T>(value);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return As<T>(Invoke(methodName, args));
        }

        static T As<T>(object value)
        {
            if (value == null)
            {
                return default;
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !(value is AndroidJavaObject))
            {
                value = new AndroidJavaObject { target = value };
            }
            return value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        object Invoke(string methodName, object[] args)
        {
            args = args ?? Array.Empty<object>();
            if (target == null)
            {
                throw new InvalidOperationException("AndroidJavaObject has no object behind it: " + methodName);
            }
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != methodName || ps.Length != args.Length)
                {
                    continue;
                }
                object[] a = new object[args.Length];
                try
                {
                    for (int i = 0; i < args.Length; i++)
                    {
                        object v = args[i] is AndroidJavaObject j ? j.target : args[i];
                        a[i] = v == null || ps[i].ParameterType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, ps[i].ParameterType, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    continue;
                }
                try
                {
                    return m.Invoke(m.IsStatic ? null : target, a);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
            throw new MissingMethodException(target.GetType().Name, methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }
}
