/*
 * Checks whether any element in the given element's hierarchy has a stereotype from the profile
 * named "Platform Independent Model", or a sub-stereotype of one. The first query collects that
 * profile's stereotype hierarchical ids. The second query counts elements whose owner id starts
 * with the element's own and whose stereotype id starts with any of them. Param only switches the
 * check on: its text is not read beyond being empty or not.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if any element in the hierarchy of the element has a stereotype of the 'Platform Independent Model' profile.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class InProfile : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			// Empty param skips the check and passes.
			if(string.IsNullOrEmpty(param))
			{
				return true;
			}

			var session2 = session.GetNHibernateSession();

			// The profile name is fixed in the SQL and does not come from param.
			var selectedProfileStereotypeHierarchicalIds = session2.CreateSQLQuery(
					"Select IStereoType.HierarchicalSuperStereotypeId from Profile " +
						"INNER JOIN ProfileStereoType on Profile.ProfileID = ProfileStereoType.ProfileID " +
						"INNER JOIN IStereoType on IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID " +
						"WHERE Profile.Name = 'Platform Independent Model';"
					).List<string>();

			// A profile with no stereotypes cannot match anything, so the result is false without
			// the second query.
			if(selectedProfileStereotypeHierarchicalIds.Count() == 0)
			{
                return false;
			}

			var query = $"SELECT COUNT(IElement.IElementID) from IElement INNER JOIN IStereoType on IElement.StereoTypeID = IStereoType.IStereoTypeID WHERE IElement.HierarchicalOwnerID like '{element.HierarchicalOwnerId}%' AND (";

			// The first clause gets no " OR ", so ids "3," and "5," give "(... like '3%' OR ...
			// like '5%')".
			var isFirst = true;
			foreach (var selectedProfileStereotypeHierarchicalId in selectedProfileStereotypeHierarchicalIds)
			{
				query += string.Format("{0}IStereoType.HierarchicalSuperStereotypeId like '{1}%'", isFirst ? string.Empty : " OR ", selectedProfileStereotypeHierarchicalId);
                isFirst = false;
			}

            query += ");";

			var result = session2.CreateSQLQuery(query).List<object>();

			// The single COUNT row must be above zero.
			return result.Count() == 1 && (int)result.First() > 0;
		}
	}
}
