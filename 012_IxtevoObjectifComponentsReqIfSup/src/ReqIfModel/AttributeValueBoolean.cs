/*
 * Holds one boolean attribute value together with the boolean definition it belongs to.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueBoolean: AttributeValue
    {
        public bool TheValue { get; set; }
        public AttributeDefinitionBoolean Definition { get; set; }
    }
}
