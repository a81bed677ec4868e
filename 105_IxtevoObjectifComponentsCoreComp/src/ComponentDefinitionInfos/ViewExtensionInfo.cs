/*
 * Describes one extension of a view: the parent view type entity, the extended view's Guid, the
 * extension's Guid, the extension point name and a flag.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class ViewExtensionInfo
    {
        #region Properties
        public Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType ParentViewType { get; set; }
        public Guid ExtendedViewUuid { get; set; }
        public Guid ExtensionUuid { get; set; }
        public string ExtensionPointName { get; set; }
        public bool IsProfileRelevant { get; set; }
        #endregion
    }
}
