/*
 * Collects, for each RiaSession, the ids of elements whose hourly rates were saved, deleted or had
 * their validity or rate values changed, then reschedules the affected projects just before the
 * transaction commits. Each change stores its owner's id in a set kept in the session's extended
 * data and registers a commit handler. That handler turns the ids into projects and calls
 * RescheduleProject once for each distinct project.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Extension for the 'HourlyRate' entity. Handles changes of the validity state of an hourly rate.
	/// </summary>
	public class HourlyRateExtension : EntityExtensionBase<HourlyRate>
	{
		/// <summary>
		/// Key of the set of owner ids in the session's extended data; the change notifications and
		/// the commit handler share this set.
		/// </summary>
		private const string ParentsOfModifiedHourlyRatesKey = "parentsOfModifiedHourlyRates";

		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.HourlyRate;
		}

		public override void OnSave(ISession session, HourlyRate entity)
		{
			OnHourlyRateChanged(session, entity);
		}

		public override void OnDelete(ISession session, HourlyRate entity)
		{
			OnHourlyRateChanged(session, entity);
		}

		/// <summary>
		/// Updates of other properties are ignored and record nothing.
		/// </summary>
		public override void OnUpdate(ISession session, HourlyRate entity, string propertyName)
		{
			if ((propertyName == "ValidFrom") || (propertyName == "ValidTo") ||
				(propertyName == "InternalHourlyRate") || (propertyName == "ExternalHourlyRate"))
			{
				OnHourlyRateChanged(session, entity);
			}
		}

		private void OnHourlyRateChanged(ISession session, HourlyRate entity)
		{
			RiaSession riaSession;

			if (!session.TryGetRiaSession(out riaSession))
			{
				return;
			}

			// Determine the parent element owning the changed hourly rate.
			IElement parentElement = null;

			// The first non-null owner in the order Project, ProjectGroup, ProjectUser,
			// ResourcePool, User is used; a rate with none of these records nothing.
			if (entity.Project != null)
			{
				parentElement = entity.Project;
			}
			else if (entity.ProjectGroup != null)
			{
				parentElement = entity.ProjectGroup;
			}
			else if (entity.ProjectUser != null)
			{
				parentElement = entity.ProjectUser;
			}
			else if (entity.ResourcePool != null)
			{
				parentElement = entity.ResourcePool;
			}
			else if (entity.User != null)
			{
				parentElement = entity.User;
			}

			if (parentElement != null)
			{
				// List of the Id's of parent elements owing one changed or deleted hourly rate
				HashSet<long> modifiedParentElementIds;

				// The set is created on the first change in a session and reused afterwards, so
				// several changed rates of the same owner store its id only once.
				if (!riaSession.TryGetExtendedSessionData(ParentsOfModifiedHourlyRatesKey, out modifiedParentElementIds))
				{
					modifiedParentElementIds = new HashSet<long>();
					riaSession.SetExtendedSessionData(ParentsOfModifiedHourlyRatesKey, modifiedParentElementIds);
				}

				modifiedParentElementIds.Add(parentElement.Id);

				// Transaction commit handler is added in order to process the changed hourly rates
				// before the transaction is committed.

				riaSession.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommit;
				// Removing before adding keeps at most one subscription of this handler, however
				// many rates change in the transaction.
				riaSession.BeforeTransactionCommitEvent += RiaSession_BeforeTransactionCommit;
			}
		}

		private void RiaSession_BeforeTransactionCommit(RiaSession sender, EventArgs e)
		{
			// The handler unsubscribes itself first, so it runs once for this commit.
			sender.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommit;

			HashSet<long> modifiedParentElementIds;

			if (!sender.TryGetExtendedSessionData(ParentsOfModifiedHourlyRatesKey, out modifiedParentElementIds))
			{
				return;
			}

			// A set, so each project is rescheduled once: rates changed on a project and on one of
			// its ProjectUsers with activity resources both lead to that project, giving one
			// RescheduleProject call.
			var affectedProjects = new HashSet<Project>();

			foreach (var modifiedParentElementId in modifiedParentElementIds)
			{
				AddAffectedProjectsToRecalculate(sender, modifiedParentElementId, affectedProjects);
			}

			foreach (var project in affectedProjects)
			{
				ActivitySchedulerService.RescheduleProject(sender, project);
			}
		}

		private void AddAffectedProjectsToRecalculate(RiaSession session, long hourlyRateParentId, HashSet<Project> affectedProjects)
		{
			IElement element = null;

			// If loading fails, element stays null, no type test below matches and the id adds no
			// project.
			try
			{
				element = session.Get<IElement>(hourlyRateParentId);
			}
			catch
			{ }

			if (element is Project)
			{
				var project = (Project)element;

				if (!project.IsEntityDeleted)
				{
					affectedProjects.Add(project);
				}
			}

			if (element is ProjectGroup)
			{
				var projectGroup = (ProjectGroup)element;

				if (!projectGroup.IsEntityDeleted && projectGroup.Project != null)
				{
					// A group adds its project only when it belongs to one and has at least one
					// activity resource.
					if (projectGroup.ActivityResources.Count > 0)
					{
						affectedProjects.Add(projectGroup.Project);
					}
				}
			}

			if (element is ProjectUser)
			{
				var projectUser = (ProjectUser)element;

				if (!projectUser.IsEntityDeleted && projectUser.Project != null)
				{
					if (projectUser.ActivityResources.Count > 0)
					{
						affectedProjects.Add(projectUser.Project);
					}
				}
			}
			else if (element is ResourcePool)
			{
				var resourcePool = (ResourcePool)element;

				if (!resourcePool.IsEntityDeleted)
				{
					// A resource pool adds the project of each of its resource requests that has
					// activity resources.
					foreach (var resourceRequest in resourcePool.ResourceRequests)
					{
						if (resourceRequest.ActivityResources.Count > 0)
						{
							affectedProjects.Add(resourceRequest.Project);
						}
					}
				}
			}
			else if (element is User)
			{
				var user = (User)element;

				if (!user.IsEntityDeleted)
				{
					foreach (var projectUser in user.ProjectUsers)
					{
						// A user's rate counts only for project users whose internal or external
						// rate default is the user and which have activity resources.
						if ((projectUser.InternalHourlyRateDefault == HourlyRateDefaultKind.User) ||
							(projectUser.ExternalHourlyRateDefault == HourlyRateDefaultKind.User))
						{
							if (projectUser.ActivityResources.Count > 0)
							{
								affectedProjects.Add(projectUser.Project);
							}
						}
					}
				}
			}
		}
	}
}
