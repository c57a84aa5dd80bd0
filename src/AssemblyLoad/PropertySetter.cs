using System.Collections.Generic;
using System.Reflection;

namespace torneTec.HostCoreServer.AssemblyLoad
{
    /// <summary>
    /// Hands parameters to the properties of a plug-in that carry a <see cref="ParameterAttribute"/>.
    /// </summary>
    internal static class PropertySetter
    {
        /// <summary>
        /// Sets each public property of <paramref name="target"/> marked with [Parameter(name)] to parameters[name].
        /// </summary>
        /// <returns>False when a marked property has no entry in <paramref name="parameters"/>.</returns>
        internal static bool Set(object target, IDictionary<string, object> parameters)
        {
            foreach (var property in target.GetType().GetProperties())
            {
                var parameter = property.GetCustomAttribute<ParameterAttribute>(true);
                if (parameter == null)
                {
                    continue;
                }
                if (!parameters.TryGetValue(parameter.Name, out var value))
                {
                    return false;
                }
                property.SetValue(target, value, null);
            }
            return true;
        }
    }
}
