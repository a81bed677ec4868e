/*
 * Describes a real-number attribute by its datatype and default value. A merge with an older
 * definition first runs the base merge, then fills only the properties that are still null.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeDefinitionReal: AttributeDefinition
    {
        public DatatypeDefinitionReal Type { get; set; }
        public AttributeValueReal DefaultValue { get; set; }

        public override void Merge(Identifiable oldData)
        {
            if (oldData == null) { return; }
            base.Merge(oldData);

            // The cast throws InvalidCastException when the old data is a different Identifiable
            // subtype.
            var data = (AttributeDefinitionReal)oldData;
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
