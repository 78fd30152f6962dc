// Stand-in for the third-party Android in-app billing plugin: its Prime31.Utils helper.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		/// Prints an object (a list's items one after another) as one line.
		public static void logObject(object obj)
		{
			if (obj is IEnumerable items && !(obj is string))
			{
				System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
				foreach (object item in items) parts.Add(Describe(item));
				Debug.Log("[" + string.Join(", ", parts) + "]");
			}
			else Debug.Log(Describe(obj));
		}
		static string Describe(object o)
		{
			if (o == null) return "null";
			System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();
			foreach (System.Reflection.PropertyInfo p in o.GetType().GetProperties()) fields.Add(p.Name + "=" + p.GetValue(o));
			foreach (System.Reflection.FieldInfo f in o.GetType().GetFields()) fields.Add(f.Name + "=" + f.GetValue(o));
			return fields.Count == 0 ? o.ToString() : "{" + string.Join(", ", fields) + "}";
		}
	}
}
