/*
 * Describes one composition that links a parent view type entity to a child view type by Guid,
 * with its own Guid, the navigation property used and two flags.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class ViewCompositionInfo
    {
        #region Properties
        public Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType ParentViewType { get; set; }
        public Guid ChildViewTypeUuid { get; set; }
        public Guid CompositionUuid { get; set; }
        public string NavigationProperty { get; set; }
        public bool IsProfileRelevant { get; set; }
        public bool IsManualComposition { get; set; }
        #endregion
    }
}
