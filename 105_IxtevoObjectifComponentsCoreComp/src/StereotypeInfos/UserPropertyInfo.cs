/*
 * Describes one user property: its Guid, name, type text, default value as a string, a list of
 * enum values and a format string.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos
{
    class UserPropertyInfo
    {
        public Guid Uuid { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Starts null; nothing here ties it to Type or checks it against DefaultValue.
        /// </summary>
        public List<string> EnumValues { get; set; }

        public string Format { get; set; }
    }
}
