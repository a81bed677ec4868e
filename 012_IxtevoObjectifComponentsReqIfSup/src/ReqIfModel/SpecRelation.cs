/*
 * A spec element with attribute values that links a source spec object to a target by reference,
 * typed by SpecRelationType.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecRelation : SpecElementWithAttributes
    {
        public SpecObjectReference Target { get; set; }
        public SpecObjectReference Source { get; set; }
        public SpecRelationType Type { get; set; }
    }
}
