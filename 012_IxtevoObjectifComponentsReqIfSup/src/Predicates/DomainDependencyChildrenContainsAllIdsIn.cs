/*
 * Predicate that is true when no domain dependency of the listed subtypes exists below the element
 * other than those with the listed ids. It parses the parameter, builds a counting SQL query with
 * bound parameters and compares the count to zero.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Predicates
{
	[PredicateConfiguration(isServerOnly: true)]
	public class DomainDependencyChildrenContainsAllIdsIn : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			if (string.IsNullOrEmpty(param))
			{
				return false;
			}
			// The parameter holds subtypes, then ids, separated by '?', and each list is split by
			// '|'; for example 'A|B?5|7' gives subtypes A and B and ids 5 and 7.
			string[] parts = param.Split('?');
			string[] subtypeNames = parts[0].Split('|');
			string[] itemIds = parts[1].Split(new char[1]
			{
				'|'
			}, StringSplitOptions.RemoveEmptyEntries);
			// With no ids the predicate fails outright.
			if (itemIds.Length == 0)
			{
				return false;
			}
			string sql = "SELECT Count(1) FROM IElement e join IDomainDependency dd on dd.IDomainDependencyID = e.IElementID WHERE e.HierarchicalOwnerId like :ownerIdPrefix AND e.IElementId not In (:itemIds) ";
			if (subtypeNames.Length != 0)
			{
				string subtypeCondition = "dd.SubtypeName = :subtypeName0";
				for (int i = 1; i < subtypeNames.Length; i++)
				{
					subtypeCondition += string.Format(" OR dd.SubtypeName = :subtypeName{0}", i);
				}
				sql += string.Format("AND ({0})", subtypeCondition);
			}
			sql += ";";
			ISQLQuery query = session.GetNHibernateSession().CreateSQLQuery(sql);
			query.SetString("ownerIdPrefix", element.HierarchicalOwnerId + "%");
			query.SetParameterList("itemIds", itemIds.Select((string id) => long.Parse(id)).ToArray());
			for (int i = 0; i < subtypeNames.Length; i++)
			{
				query.SetString("subtypeName" + i, subtypeNames[i]);
			}
			return (int)query.UniqueResult() == 0;
		}
	}
}
