/*
 * Holds one real attribute value, stored as a double, with its real definition.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueReal: AttributeValue
    {
        public double TheValue { get; set; }
        public AttributeDefinitionReal Definition { get; set; }
    }
}
