/*
 * On deletion of a project resource workload chart instance, this deletes every settings element
 * bound to it. An NHibernate criteria query selects domain elements of the settings subtype, joins
 * their property rows and keeps those whose ViewUuid value equals the instance UUID in string
 * form. Each element it returns is then removed.
 */
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using EntityExtensionType = Ixtevo.RiaFramework.RiaServices.EntityExtensionType;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains methods for extending entity operations for the entity Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance.
	/// </summary>
	public class ProjectResourceWorkloadChartInstanceDeletedExtension : EntityWrapperExtensionBase<ProjectResourceWorkloadChartInstance>
	{
		///<summary>
		/// Extension type
		///</summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		/// <summary>
		/// Handles the OnDelete-event for the entity Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnDelete(RiaSession session, ProjectResourceWorkloadChartInstance entity)
		{
			// Settings elements with no ViewUuid property, or with one whose text differs from
			// Uuid.ToString(), are not matched and stay in place.
			var query = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
				.CreateAlias("DomainElementProperties", "DomainElementProperties", NHibernate.SqlCommand.JoinType.InnerJoin)
				.Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings"))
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
