/*
 * Maps a persona scenario to and from the view data shown inside a persona-scenario node.
 * CopyFromEntity reads a live scenario and CopyFromEntityRevision reads a stored revision, each
 * filling name, description and stereotype. CopyToEntity writes edited view data back and saves
 * the scenario. CreateEntity builds a new scenario tied to whichever kind of parent it receives.
 * These overrides are called through the generic entity-and-revision base service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenarioNodePersonaScenarioViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenarioNodePersonaScenarioViewData, PersonaScenario, PersonaScenarioRevision>
	{
		/// <summary>
		/// With a scenario, fills name, description, stereotype and owner; with no scenario, only
		/// OwnerEntityId is set, from parentEntity, so a blank view data still points at its
		/// container.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, PersonaScenarioNodePersonaScenarioViewData resultViewData, object parentEntity, PersonaScenario sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Description = sourceEntity.Description;
				// Name lives on the wrapped Instance, while Description is read from the wrapper
				// itself.
				resultViewData.Name = (sourceEntity.Instance).Name;
				// Without a stereotype, StereoTypeId and StereoTypeName keep whatever values
				// resultViewData already held.
				if ((sourceEntity.Instance).StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, (sourceEntity.Instance).StereoType);
					resultViewData.StereoTypeName = (sourceEntity.Instance).StereoType.Name;
				}

				// A parent package takes priority over a parent pattern; with neither set,
				// OwnerEntityId is left unchanged.
				if (sourceEntity.ParentPackage != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, PersonaScenario targetEntity, PersonaScenarioNodePersonaScenarioViewData sourceViewData)
		{
			// Query-only view data is never written back, so neither a revision nor a save happens
			// for it.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}
			// Compares against the stored name before the assignment below overwrites it; moving
			// this check after that assignment would stop renames from creating the automatic
			// revision.
			if (targetEntity.Name != sourceViewData.Name)
			{
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
			}

			if (sourceViewData.StereoTypeId == null)
			{
				// The default stereotype id is written into the incoming view data, so the
				// caller's object carries the chosen id afterwards.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PersonaScenario"));
			}
			targetEntity.Description = sourceViewData.Description;

			(targetEntity.Instance).Name = sourceViewData.Name;

			// Runs after the defaulting step, so the scenario always receives a stereotype looked
			// up from a non-null id.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Parent kinds are tested in order: package, then pattern, then element, then wrapper; a
		/// parent matching none of these yields null.
		/// </summary>
		protected override PersonaScenario CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaScenario personaScenario = null;
			if (parentEntity is IPackage)
			{
				IPackage parentPackage = (IPackage)parentEntity;
				personaScenario = new PersonaScenario(session);
				personaScenario.ParentPackage = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parentAsPattern = (Pattern)parentEntity;
				personaScenario = new PersonaScenario(session);
				personaScenario.ParentAsPattern = parentAsPattern;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				personaScenario = new PersonaScenario(session);
				(personaScenario.Instance).Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on the wrapped instance, so a
				// wrapped package is handled like a bare one.
				personaScenario = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return personaScenario;
		}

		/// <summary>
		/// Unlike CopyFromEntity, sets no OwnerEntityId and has no fallback when the revision is
		/// null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioNodePersonaScenarioViewData resultViewData, object parentEntity, PersonaScenarioRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = (sourceEntity.Instance).Name;
				if ((sourceEntity.Instance).StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, (sourceEntity.Instance).StereoType);
					resultViewData.StereoTypeName = (sourceEntity.Instance).StereoType.Name;
				}
			}
		}
	}
}
