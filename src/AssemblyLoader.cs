using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace torneTec.HostCoreServer
{
    /// <summary>
    /// Finds and creates the plug-in classes of the loaded assemblies. Plug-ins reference this assembly,
    /// so it and the assemblies that reference it are searched.
    /// </summary>
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Creates the first class assignable to <typeparamref name="T"/> that carries an attribute equal to
        /// <paramref name="attribute"/>; default when there is none.
        /// </summary>
        internal static T CreateObjectHavingAttribute<T>(Attribute attribute)
        {
            return CreateObjectHavingAttribute<T>(attribute, new object[0]);
        }

        /// <summary>
        /// Creates with <paramref name="args"/> the first class assignable to <typeparamref name="T"/> that carries
        /// an attribute equal to <paramref name="attribute"/>; default when there is none.
        /// </summary>
        internal static T CreateObjectHavingAttribute<T>(Attribute attribute, object[] args)
        {
            var type = PluginTypes<T>().FirstOrDefault(t => HasAttribute(t, attribute));
            return type == null ? default(T) : (T)Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Creates the first class assignable to <typeparamref name="T"/> that has a constructor taking
        /// <paramref name="args"/>, and the attribute where one is given; default when there is none.
        /// </summary>
        internal static T CreateObject<T>(Attribute attribute, params object[] args)
        {
            var argTypes = args.Select(a => a.GetType()).ToArray();
            var type = PluginTypes<T>().FirstOrDefault(t =>
                (attribute == null || HasAttribute(t, attribute)) && t.GetConstructor(argTypes) != null);
            return type == null ? default(T) : (T)Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Returns the attributes of type <typeparamref name="TAttribute"/> that the classes carry.
        /// </summary>
        internal static IList<TAttribute> ShowAllInstalledAttributes<TAttribute>() where TAttribute : Attribute
        {
            return PluginTypes<object>().SelectMany(t => t.GetCustomAttributes<TAttribute>(false)).ToList();
        }

        private static bool HasAttribute(Type type, Attribute attribute)
        {
            return type.GetCustomAttributes(attribute.GetType(), false).Contains(attribute);
        }

        private static IEnumerable<Type> PluginTypes<T>()
        {
            var own = typeof(AssemblyLoader).Assembly;
            var ownName = own.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == own || a.GetReferencedAssemblies().Any(r => r.Name == ownName))
                .SelectMany(LoadableTypes)
                .Where(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
