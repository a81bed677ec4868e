/*
 * Adds extension methods to HierarchicalQuery that turn its related dependency elements into typed
 * wrappers. Each method picks a source: the Dependencies collection, the Servers collection, or
 * the dependencies found through the inverse reference DynamicHierarchicalQuery. It keeps only
 * items whose SubtypeName equals the full name of the wanted wrapper type and wraps each one in a
 * new QueryCommandItem or QueryPatternItem bound to the given session. Every call builds a fresh
 * list, which is empty when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
	[EntityWrapperExtensionAttribute(typeof(HierarchicalQuery))]
	public static class QueryEntityWrappersHierarchicalQueryExt
	{
		[ExtensionMethodWrapperType(typeof(QueryCommandItem))]
		[SubsetsAttribute(typeof(IElement), "Dependencies")]
		public static IList<QueryCommandItem> GetChildQueryCommandItems(this HierarchicalQuery hierarchicalQuery,RiaSession session) {
			IList<QueryCommandItem> result = new List<QueryCommandItem>();
			// OfType drops any member that is not an IDomainDependency before the SubtypeName
			// test; the string must equal the wrapper's full type name exactly, case included, for
			// an item to be kept.
			foreach (IDomainDependency item in hierarchicalQuery.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem"))
			{
				result.Add(new QueryCommandItem(session, item));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(QueryPatternItem))]
		[SubsetsAttribute(typeof(IElement), "Dependencies")]
		public static IList<QueryPatternItem> GetChildQueryPatternItems(this HierarchicalQuery hierarchicalQuery,RiaSession session) {
			IList<QueryPatternItem> result = new List<QueryPatternItem>();
			// Same source as the command items, but matched against the pattern-item type name, so
			// one dependency can appear in at most one of the two lists.
			foreach (IDomainDependency item in hierarchicalQuery.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem"))
			{
				result.Add(new QueryPatternItem(session, item));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(QueryCommandItem))]
		[SubsetsAttribute(typeof(IElement), "Servers")]
		public static IList<QueryCommandItem> GetQueryCommandItems(this HierarchicalQuery hierarchicalQuery,RiaSession session) {
			IList<QueryCommandItem> result = new List<QueryCommandItem>();
			// Same filter as the Dependencies variant but over the Servers collection, so the two
			// methods can return different items of the same wrapper type.
			foreach (IDomainDependency item in hierarchicalQuery.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem"))
			{
				result.Add(new QueryCommandItem(session, item));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(QueryPatternItem))]
		[SubsetsAttribute(typeof(IElement), "Servers")]
		public static IList<QueryPatternItem> GetQueryPatternItems(this HierarchicalQuery hierarchicalQuery,RiaSession session) {
			IList<QueryPatternItem> result = new List<QueryPatternItem>();
			foreach (IDomainDependency item in hierarchicalQuery.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem"))
			{
				result.Add(new QueryPatternItem(session, item));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(QueryCommandItem))]
		[InverseDomainElementProperty(typeof(IDomainDependencyProperty), "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem", "DynamicHierarchicalQuery")]
		public static IList<QueryCommandItem> GetReferencingQueryCommandItems(this HierarchicalQuery hierarchicalQuery, RiaSession session) {
			IList<QueryCommandItem> result = new List<QueryCommandItem>();
			// Finds dependencies that point back at this query through the property named
			// DynamicHierarchicalQuery in the given session, then applies the same SubtypeName
			// filter.
			foreach (var item in hierarchicalQuery.GetReferencingDomainDependenciesForInverseReference("DynamicHierarchicalQuery",session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem"))
			{
				result.Add(new QueryCommandItem(session, item));
			}
			return result;
		}
	}
}
