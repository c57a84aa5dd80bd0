using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Extension
{
    /// <summary>Extensions of sequences.</summary>
    public static class EnumerableExtension
    {
        /// <summary>Calls <paramref name="action"/> for each item.</summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
