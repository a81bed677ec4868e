using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
    /// <summary>
    /// Finds a stereotype by its name among the global stereotypes and those of the context
    /// (project or organization) of the entity that refers to it.
    /// </summary>
    public class StereoTypeByNameIdentificator : IEntityIdentificator
    {
        public string PropertyName
        {
            get { return "Name"; }
        }

        public string PropertyOwnerTypeFullName
        {
            get { return typeof(IStereoType).FullName; }
        }

        /// <summary>
        /// Below the lookups by id and by identifier.
        /// </summary>
        public int IdentificationPriority
        {
            get { return int.MaxValue / 4; }
        }

        /// <summary>
        /// No stereotype of that name gives null; the caller reports the missing stereotype.
        /// </summary>
        public object QueryEntity(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, object identificationValue, Type entityType)
        {
            var name = identificationValue?.ToString();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            contextEntity.TryCastToIElement(out IElement contextElement);
            var context = session.GetContextOrDefault(contextElement);

            return session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                .Add(Restrictions.Eq("Name", name))
                .List<IStereoType>()
                .FirstOrDefault(stereoType => stereoType.ContextKind == StereoTypeContextKind.Global
                                              || (context != null && (stereoType.ParentAsProject == context || stereoType.ParentAsOrganization == context)));
        }

        public void OnQueriedEntityReferencing(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // A stereotype is referenced as it is; nothing to prepare.
        }

        public void OnQueriedEntityReferenced(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // A stereotype is referenced as it is; nothing to follow up.
        }
    }
}
