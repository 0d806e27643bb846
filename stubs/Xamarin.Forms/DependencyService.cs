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

	// GlobalInstance: the one shared instance; NewInstancePerDependency: a new instance at each call.
	public enum DependencyFetchTarget
	{
		GlobalInstance,
	}

	public static class DependencyService
	{
		public static T Get<T> (DependencyFetchTarget fetchTarget) where T : class
		{
			if (fetchTarget == DependencyFetchTarget.GlobalInstance)
				return Get<T> ();
			Type implementor = FindImplementor (typeof (T));
			return implementor == null ? null : (T)Activator.CreateInstance (implementor);
		}

		static Type FindImplementor (Type type)
		{
			return AppDomain.CurrentDomain.GetAssemblies ()
				.SelectMany (a => a.GetCustomAttributes (typeof (DependencyAttribute), false).Cast<DependencyAttribute> ())
				.Select (d => d.Implementor)
				.FirstOrDefault (t => type.IsAssignableFrom (t));
		}

		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object> ();

		public static T Get<T> () where T : class
		{
			lock (instances) {
				object instance;
				if (!instances.TryGetValue (typeof (T), out instance)) {
					var implementor = FindImplementor (typeof (T));
					instance = implementor == null ? null : Activator.CreateInstance (implementor);
					instances [typeof (T)] = instance;
				}
				return (T)instance;
			}
		}
	}
}
