// Stand-in for Xamarin.Forms: DependencyService finds the platform implementation of an interface among the
// classes that the loaded assemblies register with [assembly: Dependency(typeof(...))], and keeps one instance of each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public class DependencyAttribute : Attribute
	{
		public DependencyAttribute (Type implementor)
		{
			Implementor = implementor;
		}

		public Type Implementor { get; private set; }
	}

	public static class DependencyService
	{
		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object> ();

		public static T Get<T> () where T : class
		{
			lock (instances) {
				object instance;
				if (!instances.TryGetValue (typeof (T), out instance)) {
					var implementor = AppDomain.CurrentDomain.GetAssemblies ()
						.SelectMany (a => a.GetCustomAttributes (typeof (DependencyAttribute), false).Cast<DependencyAttribute> ())
						.Select (d => d.Implementor)
						.FirstOrDefault (t => typeof (T).IsAssignableFrom (t));
					instance = implementor == null ? null : Activator.CreateInstance (implementor);
					instances [typeof (T)] = instance;
				}
				return (T)instance;
			}
		}
	}
}
