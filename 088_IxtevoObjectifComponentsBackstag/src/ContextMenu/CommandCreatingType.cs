/*
 * Pairs an entity type full name with a stereotype name; the context menu adapters fill lists of
 * these.
 */
#pragma warning disable SA1402 // singe namespaces are allowed

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal class CommandCreatingType
    {
        public string EntityTypeFullName { get; set; }

        public string StereoTypeName { get; set; }
    }
}
