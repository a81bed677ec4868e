/*
 * When an organization road map chart instance is deleted, this removes the stored settings
 * elements that refer to it. It finds them with an NHibernate criteria query over domain elements
 * of the settings subtype, inner-joined to their properties. It keeps those whose ViewUuid
 * property holds the deleted instance's UUID as a string, then removes each match in turn.
 */
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using EntityExtensionType = Ixtevo.RiaFramework.RiaServices.EntityExtensionType;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains methods for extending entity operations for the entity Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance.
	/// </summary>
	public class OrganizationRoadMapChartInstanceDeletedExtension : EntityWrapperExtensionBase<OrganizationRoadMapChartInstance>
	{
		///<summary>
		/// Extension type
		///</summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		/// <summary>
		/// Handles the OnDelete-event for the entity Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnDelete(RiaSession session, OrganizationRoadMapChartInstance entity)
		{
			// Because of the inner join and the string comparison, a settings element is matched
			// only if it has a ViewUuid property whose text equals Uuid.ToString() exactly.
			var query = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
				.CreateAlias("DomainElementProperties", "DomainElementProperties", NHibernate.SqlCommand.JoinType.InnerJoin)
				.Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings"))
				.Add(Restrictions.Eq("DomainElementProperties.PropertyName", "ViewUuid"))
				.Add(Restrictions.Eq("DomainElementProperties.ValueAsString", entity.Instance.Uuid.ToString()));

			foreach (var chartSetting in query.List<IDomainElement>())
			{
				// Null entries in the result list are skipped rather than removed.
				if (chartSetting != null)
				{
					chartSetting.Remove();
				}
			}
		}
	}
}
