/*
 * An AttributeValue holding original and current XHTML content. It hides the base IsSimplified and
 * Definition with its own members.
 */
using System;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueXHTML : AttributeValue
    {
        /// <summary>
        /// Declared with new, so code holding an AttributeValue reference reads the base member,
        /// not this one.
        /// </summary>
        public new Boolean IsSimplified { get; set; }
        public new AttributeDefinitionXHTML Definition { get; set; }
        public XhtmlContent TheOriginalValue { get; set; }
        public XhtmlContent TheValue { get; set; }
    }
}
