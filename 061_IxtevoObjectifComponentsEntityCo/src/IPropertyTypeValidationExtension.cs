/*
 * Checks element-reference property types for existing data that would break their accepted
 * stereotype, and logs deletions of property types. GetExtensionType sets two flags, so the
 * validation hook and the delete hook both apply. OnValidate runs a native SQL count over stored
 * properties and returns an empty string on success or a pipe-separated message on failure.
 * OnDelete records names and the user right away and logs them later, from a commit callback on
 * the RiaSession.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IPropertyTypeValidationExtension : EntityExtensionBase<IPropertyType>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IPropertyTypeValidationExtension));
        public override EntityExtensionType GetExtensionType()
        {
            // This is a bitwise OR of two flags, so one instance takes part in both validation and
            // deletion.
            return EntityExtensionType.Validation | EntityExtensionType.DeleteEntity;
        }

        public override string OnValidate(ISession session, IPropertyType propertyType)
        {
            // An empty string means the type is valid. Every early exit returns it unchanged.
            string result = string.Empty;

            //sanity checks
            if (propertyType.IsEntityDeleted)
            {
                return result;
            }

            if (propertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                return result;
            }

            if (propertyType.AcceptedStereoType == null)
            {
                return result;
            }

            //do the check
            const string countAllPropertiesOfTheType = @"SELECT Count(1) FROM IProperty INNER JOIN IElement ON IElement.IElementID = IProperty.ValueAsReferenceID INNER JOIN IStereoType ON IStereotype.IStereoTypeID = IElement.StereoTypeID WHERE IProperty.PropertyTypeID = :propertyTypeId AND IStereoType.HierarchicalSuperStereotypeId NOT LIKE :superStereotypeIdPrefix";
            // Counts stored properties of this type whose referenced element's stereotype
            // hierarchy id does not start with the accepted stereotype's id. Appending '%' turns
            // NOT LIKE into a prefix test. For example, with an accepted id of 'A.B', 'A.B.C'
            // passes and 'A.X' is counted.
            IEnumerable<object> countResult = session.CreateSQLQuery(countAllPropertiesOfTheType)
                .SetParameter("propertyTypeId", propertyType.Id)
                .SetParameter("superStereotypeIdPrefix", propertyType.AcceptedStereoType.HierarchicalSuperStereotypeId + "%")
                .List<Object>();

            // The single scalar is unboxed as int, so the driver must return the count as Int32.
            // Any count above zero means existing data would break the accepted stereotype.
            if ((countResult.Count() == 1) && ((int)countResult.First() > 0))
            {
                // The message has four parts: the marker, the resource key, then the accepted
                // stereotype name and the property type name as arguments.
                result = string.Format("_MESSAGE_|{0}|{1}|{2}", "PropertyType_Exception_AcceptedStereotypeNotValid", propertyType.AcceptedStereoType.Name, propertyType.Name);
            }

            return result;
        }
        public override void OnDelete(ISession session, IPropertyType proertType)
        {
            if(proertType != null)
            {
                // The names and the user are copied into locals now, so the deferred callback logs
                // the values from the time of deletion.
                string stereoTypeName = (proertType.Parent != null) ? proertType.Parent.Name : string.Empty;
                string propertyName = proertType.Name;
                string userName = string.Empty;
                if (session.TryGetRiaSession(out RiaSession riaSession))
                {
                    userName = riaSession.Identity.UserName;
                }

                // riaSession is null when TryGetRiaSession fails, and no warning is logged then.
                // Otherwise the warning is attached to AfterTransactionCommitEvent rather than
                // written during the delete call.
                if (riaSession != null)
                {
                    riaSession.AfterTransactionCommitEvent += (RiaSession sender, EventArgs e) =>
                    {
                        _logger.WarnFormat("Delete IPropertyType '{0}' from stereotype '{1}' by user '{2}'", propertyName, stereoTypeName, userName);
                    };
                }
            }
        }
    }
}
