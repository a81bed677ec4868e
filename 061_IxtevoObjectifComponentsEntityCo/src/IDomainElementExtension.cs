using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Helpers for reading domain element properties and looking up setting instances.
    /// </summary>
    public static class IDomainElementExtension
    {
        public static IDomainElementProperty GetDomainProperty(this IDomainElement context, string propertyName)
        {
            if (context == null)
            {
                return null;
            }
            return context.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }

        /// <summary>
        /// Finds every domain element that has a property referencing the given element. Results
        /// are lazy, so the query runs only when they are enumerated.
        /// </summary>
        public static IEnumerable<IDomainElement> GetReferencingDomainPropertyParents(this IElement referencedElement, RiaSession session)
        {
            var criteria = session.GetNHibernateSession().CreateCriteria<IDomainElementProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", referencedElement));

            var results = criteria.List<IDomainElementProperty>();

            // Properties are unproxied before DomainElement is read. Properties that have no
            // owning element are skipped.
            foreach (var prop in results.Select(prop => EntityService.UnproxyEntity<IDomainElementProperty>(session, prop)))
            {
                if (prop.DomainElement != null)
                {
                    yield return prop.DomainElement;
                }
            }
        } 

        /// <summary>
        /// Gives null when the property is missing or the element is null.
        /// </summary>
        public static string GetDomainPropertyValueAsPlainText(this IDomainElement context, string propertyName)
        {
            var prop = context.GetDomainProperty(propertyName);
            return prop != null
                ? prop.ValueAsRtfAsPlainText
                : null;
        }

        /// <summary>
        /// Gets an instance of a setting for an owner based on the setting type and name
        /// </summary>
        /// <typeparam name="TSettingType">T for system settings</typeparam>
        /// <param name="owner">owner of a setting</param>
        /// <param name="session">Ria session</param>
        /// <param name="propertyName">Name of a setting, for system settings usually part of the context provider name</param>
        /// <param name="propertyValue">Value of a setting</param>
        /// <returns>an IDomainElement with the given parameters</returns>
        public static IDomainElement GetInstanceOfSetting<TSettingType>(this IElement owner, RiaSession session, string propertyName, string propertyValue)
        {
            // A null owner gives null without querying.
            if (owner == null)
            {
                return null;
            }

            // Matches by the setting type's full CLR name, the owner, and a property whose string
            // value equals the given value. The inner join means elements without that property
            // never match.
            var settingInstances = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
               .CreateAlias("DomainElementProperties", "dep", JoinType.InnerJoin)
               .Add(Restrictions.Eq("dep.PropertyName", propertyName))
               .Add(Restrictions.Eq("dep.ValueAsString", propertyValue))
               .Add(Restrictions.Eq("SubtypeName", typeof(TSettingType).FullName))
               .Add(Restrictions.Eq("Owner", owner))
               .List<IDomainElement>();

            // When several instances match, the first one returned by the query is used.
            var instance = settingInstances.FirstOrDefault();
            if (instance != null)
            {
                return instance;
            }
            return null;
        }

        /// <summary>
        /// Gets instances of a setting for an owner based on the setting type and name
        /// </summary>
        /// <typeparam name="TSettingType">T for system settings</typeparam>
        /// <param name="owner">owner of a setting</param>
        /// <param name="session">Ria session</param>
        /// <returns>a list of IDomainElements with the given parameters</returns>
        public static IList<IDomainElement> GetInstancesOfSetting<TSettingType>(this IElement owner, RiaSession session)
        {
            // A null owner returns null here, not an empty list, so callers must check for it.
            if (owner == null)
            {
                return null;
            }

            var settingInstances = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
               .Add(Restrictions.Eq("SubtypeName", typeof(TSettingType).FullName))
               .Add(Restrictions.Eq("Owner", owner))
               .List<IDomainElement>();
            return settingInstances;
        }
    }
}
