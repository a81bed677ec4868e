/*
 * Mutable holder pairing a source entity with one of its property values.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;

internal class FilterPropertyValue
{
    internal object SourceEntity { get; set; }
    internal object PropertyValue { get; set; }
}
