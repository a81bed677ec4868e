using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    using System.Text;

    /// <summary>
    /// Filter that checks if an element has a variant in the hierarchy.
    /// </summary>
    [PredicateConfiguration(true)]
    public class HasVariantInHierarchy : 
        PredicateBase<IElement>
    {
        /// <summary>
        /// Evaluates Predicate
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="element">The element.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="param">The ouid of the entity to look for.</param>
        /// <returns>Result of evaluation.</returns>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            // This trace dereferences element before the null check below runs, so a null element
            // fails here first.
            Trace.TraceInformation("Invoke HasVariantInHierarchy on element <{0}> with param <{1}>", element.GetQualifiedTechnicalName("."), param);

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // A null or empty param returns false instead of throwing.
            if (String.IsNullOrEmpty(param))
            {
                return false;
            }

            var splittedPraam = param.Split('|');

            // The param must be a single token with no '|'. Both this case and an unparsable Guid
            // throw ArgumentNullException even though param is not null.
            if (splittedPraam.Length != 1)
            {
                throw new ArgumentNullException("param");
            }

            Guid ouid;
            if (Guid.TryParse(splittedPraam[0], out ouid) == false)
            {
                throw new ArgumentNullException("param");
            }

            ISession sess = session.GetNHibernateSession();
            var sb = new StringBuilder();

            // we can restrict to IElement because the situation is OK for Configurations, Packages and Folders of variant types of Configurations or Packages
            // not necessary for PackageFolders and Functional Packages which are not variant type.
            sb.AppendLine("SELECT COUNT(IElementId) FROM IElement");
            // This is a prefix match on the hierarchical owner path. For example, owner "1.5."
            // matches "1.5.7." and also "1.5." itself, so the element's own row can count. A '%'
            // or '_' inside the stored path would act as a wildcard.
            sb.AppendLine("WHERE HierarchicalOwnerId LIKE :hierarchicalOwnerId AND");
            sb.AppendLine("Ouid = :ouid");
            var sql = sb.ToString();
            var query = sess.CreateSQLQuery(sql);
            query.SetParameter("hierarchicalOwnerId", element.HierarchicalOwnerId + "%");
            // The raw string is passed rather than the parsed Guid, so the comparison depends on
            // how the column compares against that text.
            query.SetParameter("ouid", splittedPraam[0]);
            var result = query.List<object>();

            // The cast to int assumes the provider returns COUNT as Int32. A different numeric
            // type, such as Oracle's decimal, would make the cast throw.
            if (result.Count() == 1 && (int)result.First() > 0)
            {
                return true;
            }

            return false;
        }
    }
}
