/*
 * Holds one date and time attribute value together with the date definition it belongs to.
 */
using System;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueDate: AttributeValue
    {
        public DateTime TheValue { get; set; }
        public AttributeDefinitionDate Definition { get; set; }
    }
}
