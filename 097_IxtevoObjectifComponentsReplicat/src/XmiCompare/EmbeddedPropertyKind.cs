/*
 * Names three kinds of embedded property: none, a wrapper property or an element property.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    internal enum EmbeddedPropertyKind
    {
        None,
        WrapperProperty,
        ElementProperty,
    }
}
