using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Represents a configuration extension of a project (client).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ConfigurationExtensionAttribute : Attribute
    {
        /// <summary>
        /// Constructs a new ConfigurationExtensionAttribute instance.
        /// </summary>
        public ConfigurationExtensionAttribute()
        {
            // Null means no configuration file of that kind is supplied.
            ContextMenuConfigurationPath = null;
            DragDropConfigurationPath = null;
            DiagramHandlerConfigurationPath = null;
        }

        /// <summary>
        /// The path of the context menu configuration.
        /// </summary>
        public string ContextMenuConfigurationPath
        {
            get;
            set;
        }

        /// <summary>
        /// The path of the drag drop configuration.
        /// </summary>
        public string DragDropConfigurationPath
        {
            get;
            set;
        }

        /// <summary>
        /// The path of the diagram handler configuration.
        /// </summary>
        public string DiagramHandlerConfigurationPath
        {
            get;
            set;
        }
    }
}
