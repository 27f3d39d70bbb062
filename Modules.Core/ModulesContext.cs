using System;

namespace Modules.Core
{
    /// <summary>
    /// Settings of the running program, set by its start before anything is loaded.
    /// </summary>
    public static class ModulesContext
    {
        /// <summary>In the Lite version only drivers marked [AvailableInLite] are loaded.</summary>
        public static bool IsLiteVersion { get; set; }

        /// <summary>The folder, under the user's application data, where the program keeps its settings.</summary>
        public static string ApplicationFolder { get; set; }

        public static string ApplicationName { get; set; }
    }

    /// <summary>
    /// Marks a driver that the Lite version offers. Subclasses are not marked by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AvailableInLiteAttribute : Attribute
    {
    }
}
