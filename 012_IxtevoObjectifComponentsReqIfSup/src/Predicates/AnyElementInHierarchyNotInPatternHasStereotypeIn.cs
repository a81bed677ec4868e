/*
 * Predicate that tells whether any element below the given element lies outside every pattern in
 * the current project and carries one of the named stereotypes, or a stereotype whose
 * super-stereotype id starts with theirs. The comma-separated names are resolved to stereotypes,
 * and the owner-id query gets one LIKE parameter per stereotype. A second query collects pattern
 * owner ids for the final prefix comparison.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Predicates
{
	[PredicateConfiguration(isServerOnly: true)]
	public class AnyElementInHierarchyNotInPatternHasStereotypeIn : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			Trace.TraceInformation(string.Format("Invoke AnyElementInHierarchyNotInPatternHasStereotypeIn on element <{0}> with param <{1}>", element.GetQualifiedTechnicalName("."), param));
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// An empty parameter, or names that resolve to no stereotype, means no restriction, so
			// the predicate passes.
			if (string.IsNullOrEmpty(param))
			{
				return true;
			}
			NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
			Project projectOrDefault = session.GetProjectOrDefault();
			List<IStereoType> stereoTypesByName = projectOrDefault.GetStereoTypesByName(session, (from s in param.Split(',')
				select s.Trim()).ToArray()).ToList();
			if (!stereoTypesByName.Any())
			{
				return true;
			}
			// For two stereotypes this yields 'HierarchicalSuperStereotypeId like
			// :stereotypePrefix0 OR HierarchicalSuperStereotypeId like :stereotypePrefix1', and
			// each parameter is bound below to that stereotype's id plus '%'.
			string stereotypeCondition = string.Join(" OR ", stereoTypesByName.Select((IStereoType st, int index) => $"HierarchicalSuperStereotypeId like :stereotypePrefix{index}"));
			string ownerIdSql = "SELECT HierarchicalOwnerId FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
			ownerIdSql += "WHERE HierarchicalOwnerId like :ownerIdPrefix ";
			ownerIdSql += $"AND ({stereotypeCondition});";
			NHibernate.ISQLQuery ownerIdQuery = nHibernateSession.CreateSQLQuery(ownerIdSql);
			ownerIdQuery.SetString("ownerIdPrefix", element.HierarchicalOwnerId + "%");
			for (int i = 0; i < stereoTypesByName.Count; i++)
			{
				ownerIdQuery.SetString("stereotypePrefix" + i, stereoTypesByName[i].HierarchicalSuperStereotypeId + "%");
			}
			IList<object> ownerIds = ownerIdQuery.List<object>();
			string sql = "select HierarchicalOwnerId from IElement where EntityTypeName = 'Pattern' AND HierarchicalOwnerId like :projectOwnerIdPrefix;";
			NHibernate.ISQLQuery patternQuery = session.GetNHibernateSession().CreateSQLQuery(sql);
			// The '_' requires at least one more character after the project's own id, so the
			// project row itself is not returned.
			patternQuery.SetString("projectOwnerIdPrefix", projectOrDefault.HierarchicalOwnerId + "_%");
			IEnumerable<string> patternOwnerIds = patternQuery.List().OfType<string>().ToList();
			// An owner id qualifies when it starts with no pattern's owner id; with no patterns at
			// all, every found element qualifies.
			return ownerIds.OfType<string>().Any((string curHID) => patternOwnerIds.All((string cur) => !curHID.StartsWith(cur)));
		}
	}
}
