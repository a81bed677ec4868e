/*
 * A plain data holder for an event type: its Guid, the Guid of its parent stereotype and its name.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos
{
    class EventTypeInfo
    {
        public Guid Uuid { get; set; }

        public Guid ParentStereotypeUuid { get; set; }

        public string Name { get; set; }
    }
}
