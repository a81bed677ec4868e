/*
 * Validates a single element-reference property. The stereotype of the element it points to must
 * lie under the property type's accepted stereotype, which is tested by a hierarchy id prefix.
 * Deleted properties, other property kinds, and properties with no parent, no referenced element
 * or no accepted stereotype pass without a check. On failure, the message key depends on whether
 * the property is being updated or created.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IPropertyValidationExtension : EntityExtensionBase<IProperty>
    {
        const string CreateMessage = "Property_Exception_ReferencePropertyCreateFailed";
        const string UpdateMessage = "Property_Exception_ReferencePropertyUpdateFailed";

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }
        public override string OnValidate(ISession session, IProperty property)
        {
            string result = string.Empty;

            //sanity checks
            if (property.IsEntityDeleted)
            {
                return result;
            }

            if (property.PropertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                return result;
            }

            if (property.Parent == null || property.ValueAsReference == null || property.PropertyType.AcceptedStereoType == null)
            {
                return result;
            }

            //do the hierarchy check
            string actualStereoType = property.ValueAsReference.StereoType.HierarchicalSuperStereotypeId;
            string accpetedStereoType = property.PropertyType.AcceptedStereoType.HierarchicalSuperStereotypeId;

            // This is a prefix test. An accepted id of 'A.B' accepts 'A.B' itself and 'A.B.C',
            // while 'A.X' falls through to the error.
            if (actualStereoType.StartsWith(accpetedStereoType))
            {
                return result;
            }

            // A persistent property is an existing row being changed, so it gets UpdateMessage; a
            // new one gets CreateMessage. The arguments are the property type name, then the
            // accepted stereotype name.
            result = string.Format("_MESSAGE_|{0}|{1}|{2}", property.IsEntityPersistent ? UpdateMessage : CreateMessage, property.PropertyType.Name, property.PropertyType.AcceptedStereoType.Name);

            return result;
        }

    }
}
