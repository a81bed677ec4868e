/*
 * Holds one integer attribute value, stored as a long, with its integer definition.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueInteger: AttributeValue
    {
        public long TheValue { get; set; }
        public AttributeDefinitionInteger Definition { get; set; }
    }
}
