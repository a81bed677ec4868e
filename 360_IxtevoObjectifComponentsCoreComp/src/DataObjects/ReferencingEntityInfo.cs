/*
 * Identifies a referencing entity by number, name and stereotype name.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects
{
    public class ReferencingEntityInfo
    {
        public long Identifier { get; set; }
        public string Name { get; set; }
        public string StereoTypeName { get; set; }
    }
}
