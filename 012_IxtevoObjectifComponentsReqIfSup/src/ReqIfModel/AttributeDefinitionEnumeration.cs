/*
 * Describes an enumeration attribute by its datatype, default value and multi-value flag. A merge
 * runs the base merge, then fills only a null Type or DefaultValue from the older definition.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeDefinitionEnumeration: AttributeDefinition
    {
        public bool MultiValued { get; set; }
        public DatatypeDefinitionEnumeration Type { get; set; }
        public AttributeValueEnumeration DefaultValue { get; set; }
        public override void Merge(Identifiable oldData)
        {
            if (oldData == null) { return; }
            base.Merge(oldData);

            // The cast throws InvalidCastException when the old data is a different Identifiable
            // subtype.
            var data = (AttributeDefinitionEnumeration)oldData;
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
