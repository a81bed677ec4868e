/*
 * Describes a string attribute whose datatype may be a string or an XHTML datatype definition. A
 * merge runs the base merge, then fills only a null Type or DefaultValue from the older
 * definition.
 */
using System;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeDefinitionString : AttributeDefinition
    {
        private DatatypeDefinition _type;
        public DatatypeDefinition Type
        {
            get { return _type;}
            // The setter accepts only the two allowed datatype classes or their subclasses.
            // Anything else, including null, throws.
            set
            {
                if (!(value is DatatypeDefinitionString) && !(value is DatatypeDefinitionXHTML))
                {
                    throw new Exception("DataType must be DatatypeDefinitionString or DatatypeDefinitionXHTML");
                }

                _type = value;
            }
        }
        public AttributeValueString DefaultValue { get; set; }

        public override void Merge(Identifiable oldData)
        {
            if (oldData == null) { return; }
            base.Merge(oldData);

            // The cast throws InvalidCastException when the old data is a different Identifiable
            // subtype.
            var data = (AttributeDefinitionString)oldData;
            if (Type == null)
            {
                Type = data.Type;
            }
            if (DefaultValue == null)
            {
                DefaultValue = data.DefaultValue;
            }
        }
    }
}
