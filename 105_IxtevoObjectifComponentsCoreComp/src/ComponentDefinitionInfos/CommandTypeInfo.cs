/*
 * A plain data holder for one command: its name, its type text, its fully qualified name and its
 * Guid, all settable with no checks.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class CommandTypeInfo
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string FullyQualifiedName { get; set; }

        public Guid CommandUuid { get; set; }
    }
}
