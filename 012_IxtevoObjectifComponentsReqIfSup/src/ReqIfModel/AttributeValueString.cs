/*
 * Holds one string attribute value together with the string definition it belongs to.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueString: AttributeValue
    {
        public string TheValue { get; set; }
        public AttributeDefinitionString Definition { get; set; }
    }
}
