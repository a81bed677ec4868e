/*
 * Immutable pair of an entity or wrapper type's full name and a stereotype name, both fixed by the
 * constructor.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;

internal class CompositeType
{
    public CompositeType(string entityOrWrapperTypeFullName, string stereoTypeName)
    {
        EntityOrWrapperTypeFullName = entityOrWrapperTypeFullName;
        StereoTypeName = stereoTypeName;
    }

    public string EntityOrWrapperTypeFullName { get; }
    public string StereoTypeName { get; }
}
