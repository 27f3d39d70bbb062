using System;
using System.Linq;
using System.Windows;

namespace Misc
{
    /// <summary>
    /// Finds the window class that a table's windowType names.
    /// </summary>
    public static class TypeResolver
    {
        private static readonly string[] Namespaces = { "QUABEVIK", "UI.NEO" };

        /// <summary>
        /// The window class of this assembly with the name in one of the window namespaces,
        /// internal ones too; null when there is none.
        /// </summary>
        public static Type FindUIType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return Namespaces
                .Select(ns => typeof(TypeResolver).Assembly.GetType(ns + "." + name, false))
                .FirstOrDefault(type => type != null && !type.IsAbstract && typeof(Window).IsAssignableFrom(type));
        }
    }
}
