/*
 * A group of spec relation references running between a source and a target specification, typed
 * by RelationGroupType.
 */
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class RelationGroup : Identifiable
    {
        public RelationGroupType Type { get; set; }

        public SpecificationReference SourceSpecification { get; set; }
        public SpecificationReference TargetSpecification { get; set; }

        readonly IList<SpecRelationReference> _specRelations = new List<SpecRelationReference>();
        public ICollection<SpecRelationReference> SpecRelations { get { return _specRelations; } }
        public void AddToSpecRelations(SpecRelationReference value)
        {
            // ReqIfReference does not override Equals, so Contains compares instances. Two
            // references with the same Identifier are both added.
            if (!SpecRelations.Contains(value))
                _specRelations.Add(value);
        }
        public void RemoveFromSpecRelations(SpecRelationReference value)
        {
            _specRelations.Remove(value);
        }
    }
}
