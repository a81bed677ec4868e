/*
 * Enumeration literal with optional embedded properties. Merge applies the base field fill-in
 * first, then takes or merges the old Properties.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class EnumValue : Identifiable
    {
        public EmbeddedValue Properties { get; set; }


        public override void Merge(Identifiable oldData)
        {
            if(oldData == null)
                return;
            base.Merge(oldData);
            if (Properties == null)
                Properties = ((EnumValue)oldData).Properties;
            else
                Properties.Merge(((EnumValue)oldData).Properties);
        }
    }
}
