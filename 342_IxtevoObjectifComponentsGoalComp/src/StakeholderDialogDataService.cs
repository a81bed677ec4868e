/*
 * Maps a stakeholder, or a stored revision of one, into dialog view data and writes edited dialog
 * data back onto a stakeholder. Reading copies the scalar fields, narrows four relationship
 * collections through GetItems and turns each into a child view-data collection through
 * ViewDataServiceFactory, fetching grandchild counts only at depth 1. Writing stores the dialog
 * settings, copies the fields back, saves the stakeholder and then saves its four owned
 * relationship lists against it. New stakeholders are attached to a package, pattern or element
 * parent and then get an identifier built from the stereotype chosen in the dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Binds the dialog view data to both the live Stakeholder entity and its StakeholderRevision,
	/// so the entity path and the revision path below fill the same fields.
	/// </summary>
	public class StakeholderDialogDataService : EntityAndRevisionViewDataServiceBase<StakeholderDialogData, Stakeholder, StakeholderRevision>
	{
		/// <summary>
		/// With a source entity this queries everything from it; with none (a new dialog) it only
		/// sets the owner id and initializes Element and history from the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, StakeholderDialogData resultViewData, object parentEntity, Stakeholder sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// One level less than the requested depth, floored at zero: depth 3 gives 2, depth 0
			// or 1 gives 0; only the settings query at the end receives it.
			int num = Math.Max(0, depth - 1);
			object insertedPackageForSettings = null;

			// A diagram is swapped for its package, so for a new stakeholder the owner id and the
			// initialized element data refer to the package instead of the diagram.
			if (parentEntity is GoalDiagram)
			{
				parentEntity = ((GoalDiagram)parentEntity).Package;
			}

			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Settings are read per database user and keyed on the runtime view-data type, so a
			// derived dialog type gets its own settings.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				// Grandchild counts are loaded only for a depth-1 query; at any other depth the
				// collection queries below receive null.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.Reasons = sourceEntity.Reasons;
				resultViewData.FieldOfKnowledge = sourceEntity.FieldOfKnowledge;
				resultViewData.Involvement = sourceEntity.Involvement;
				// The name is stored on the Instance rather than on the stakeholder, so Instance
				// must be non-null here and in CopyToEntity.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Identifier = sourceEntity.Identifier;
				resultViewData.Department = sourceEntity.Department;
				resultViewData.Street = sourceEntity.Street;
				resultViewData.City = sourceEntity.City;
				resultViewData.AdditionalAddress = sourceEntity.AdditionalAddress;
				resultViewData.Phone = sourceEntity.Phone;
				resultViewData.Fax = sourceEntity.Fax;
				resultViewData.Mail = sourceEntity.Mail;
				resultViewData.Availability = sourceEntity.Availability;
				resultViewData.ZipCode = sourceEntity.ZipCode;
				resultViewData.Country = sourceEntity.Country;

				IEnumerable<StakeholderReqInterestRelationship> items;
				IEnumerable<OwnsRelationship> items2;
				IEnumerable<StakeholderCorrelationRship> items3;
				IEnumerable<StakeholderCorrelationRship> items4;

				{
					// Each relationship collection is narrowed by GetItems, given its property
					// name and the filters, before it is converted to view data.
					items = GetItems<StakeholderReqInterestRelationship>(session, sourceEntity.ChildStakeholderReqInterestRelationships, "ChildStakeholderReqInterestRelationships", filter);
					items2 = GetItems<OwnsRelationship>(session, sourceEntity.OwnsRelationships, "OwnsRelationships", filter);
					// items3 and items4 share an element type but hold opposite directions:
					// correlations pointing to other stakeholders and correlations coming from
					// them.
					items3 = GetItems<StakeholderCorrelationRship>(session, sourceEntity.ChildCorrelationToStakeholderRships, "ChildCorrelationToStakeholderRships", filter);
					items4 = GetItems<StakeholderCorrelationRship>(session, sourceEntity.CorrelationFromStakeholderRships, "CorrelationFromStakeholderRships", filter);

					// All four collections get the same depth and the same grandChildCounts, which
					// is null unless depth is 1.
					resultViewData.ChildStakeholderReqInterestRelationships = ViewDataServiceFactory.QueryViewDataCollection<InterestingRequirementViewData>(session, items, depth, filter, grandChildCounts);
					resultViewData.OwnsRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwnedGoalViewData>(session, items2, depth, filter, grandChildCounts);
					// Element state and history are built from the Instance with entityType, not
					// from any relationship collection.
					resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
					resultViewData.ChildCorrelationToStakeholderRships = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationToRshipViewData>(session, items3, depth, filter, grandChildCounts);
					resultViewData.CorrelationFromStakeholderRships = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationFromRshipViewData>(session, items4, depth, filter, grandChildCounts);
					resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				}

				// The owner id prefers the package and falls back to the pattern; a stakeholder
				// attached only through Instance.Parent leaves OwnerEntityId unset.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else
			{
				// A null parent leaves OwnerEntityId untouched, and InitViewData below still
				// receives the null parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
			}

			if (insertedPackageForSettings != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, insertedPackageForSettings, num, filter);
			}
		}

		/// <summary>
		/// sourceViewData.Element must be set, because GenerateIdentifier reads the stereotype id
		/// from it.
		/// </summary>
		protected override Stakeholder CreateEntity(RiaSession session, object parentEntity, StakeholderDialogData sourceViewData)
		{
			Stakeholder stakeholder = CreateEntity(session, parentEntity);
			stakeholder.Identifier = GenerateIdentifier(session, stakeholder, sourceViewData);
			return stakeholder;
		}

		/// <summary>
		/// Identifier is not copied back, so it is assigned only once, when CreateEntity generates
		/// it.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Stakeholder targetEntity, StakeholderDialogData sourceViewData)
		{
			// Dialog settings are stored first, before any entity field, and only the settings
			// from the view data are passed on.
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			targetEntity.Content = sourceViewData.Content;
			targetEntity.Reasons = sourceViewData.Reasons;
			targetEntity.FieldOfKnowledge = sourceViewData.FieldOfKnowledge;
			targetEntity.Involvement = sourceViewData.Involvement;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Department = sourceViewData.Department;
			targetEntity.Street = sourceViewData.Street;
			targetEntity.City = sourceViewData.City;
			targetEntity.AdditionalAddress = sourceViewData.AdditionalAddress;
			targetEntity.Phone = sourceViewData.Phone;
			targetEntity.Fax = sourceViewData.Fax;
			targetEntity.Mail = sourceViewData.Mail;
			targetEntity.Availability = sourceViewData.Availability;
			targetEntity.ZipCode = sourceViewData.ZipCode;
			targetEntity.Country = sourceViewData.Country;

			// With no Element in the view data, the instance's element state is left as it is.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			// The stakeholder is saved before the four owned lists below, which are all saved with
			// it as their owner.
			session.SaveOrUpdate(targetEntity);

			// Each call pairs the entity's current collection with the edited view-data collection
			// for the same relationship.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildStakeholderReqInterestRelationships, sourceViewData.ChildStakeholderReqInterestRelationships);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.OwnsRelationships, sourceViewData.OwnsRelationships);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildCorrelationToStakeholderRships, sourceViewData.ChildCorrelationToStakeholderRships);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.CorrelationFromStakeholderRships, sourceViewData.CorrelationFromStakeholderRships);
		}

		/// <summary>
		/// The parent is matched in order: IPackage, then Pattern, then IElement, then a wrapper
		/// that is unwrapped and matched again; any other parent type returns null.
		/// </summary>
		protected override Stakeholder CreateEntity(RiaSession session, object parentEntity)
		{
			Stakeholder stakeholder = null;

			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				stakeholder = new Stakeholder(session);
				stakeholder.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parentAsPattern = (Pattern)parentEntity;
				stakeholder = new Stakeholder(session);
				stakeholder.ParentAsPattern = parentAsPattern;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				stakeholder = new Stakeholder(session);
				// For an element parent the link sits on Instance.Parent, leaving Package and
				// ParentAsPattern empty.
				stakeholder.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The recursive call runs the checks above on the wrapped instance, so a wrapped
				// package still ends up in Package.
				stakeholder = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return stakeholder;
		}

		/// <summary>
		/// Mirrors CopyFromEntity for a stored revision, but reads no dialog settings, sets no
		/// owner id and passes no entity type; a null revision leaves the view data unfilled.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderDialogData resultViewData, object parentEntity, StakeholderRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int num = Math.Max(0, depth - 1);
			object insertedPackageForSettings = null;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				if (depth == 1)
				{
					// Grandchild counts are keyed on the revision's own entity id, not the live
					// stakeholder's.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.Reasons = sourceEntity.Reasons;
				resultViewData.FieldOfKnowledge = sourceEntity.FieldOfKnowledge;
				resultViewData.Involvement = sourceEntity.Involvement;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Identifier = sourceEntity.Identifier;
				resultViewData.Department = sourceEntity.Department;
				resultViewData.Street = sourceEntity.Street;
				resultViewData.City = sourceEntity.City;
				resultViewData.AdditionalAddress = sourceEntity.AdditionalAddress;
				resultViewData.Phone = sourceEntity.Phone;
				resultViewData.Fax = sourceEntity.Fax;
				resultViewData.Mail = sourceEntity.Mail;
				resultViewData.Availability = sourceEntity.Availability;
				resultViewData.ZipCode = sourceEntity.ZipCode;
				resultViewData.Country = sourceEntity.Country;

				IEnumerable<StakeholderReqInterestRelationshipRevision> items;
				IEnumerable<OwnsRelationshipRevision> items2;
				IEnumerable<StakeholderCorrelationRshipRevision> items3;
				IEnumerable<StakeholderCorrelationRshipRevision> items4;

				{
					items = GetItems<StakeholderReqInterestRelationshipRevision>(session, sourceEntity.ChildStakeholderReqInterestRelationships, "ChildStakeholderReqInterestRelationships", filter);
					items2 = GetItems<OwnsRelationshipRevision>(session, sourceEntity.OwnsRelationships, "OwnsRelationships", filter);
					items3 = GetItems<StakeholderCorrelationRshipRevision>(session, sourceEntity.ChildCorrelationToStakeholderRships, "ChildCorrelationToStakeholderRships", filter);
					items4 = GetItems<StakeholderCorrelationRshipRevision>(session, sourceEntity.CorrelationFromStakeholderRships, "CorrelationFromStakeholderRships", filter);

					resultViewData.ChildStakeholderReqInterestRelationships = ViewDataServiceFactory.QueryViewDataCollection<InterestingRequirementViewData>(session, items, depth, filter, grandChildCounts);
					resultViewData.OwnsRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwnedGoalViewData>(session, items2, depth, filter, grandChildCounts);
					// The revision's Instance feeds Element and history here, just as the live
					// Instance does in CopyFromEntity.
					resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
					resultViewData.ChildCorrelationToStakeholderRships = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationToRshipViewData>(session, items3, depth, filter, grandChildCounts);
					resultViewData.CorrelationFromStakeholderRships = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationFromRshipViewData>(session, items4, depth, filter, grandChildCounts);
					resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
				}
			}

			if (insertedPackageForSettings != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, insertedPackageForSettings, num, filter);
			}
		}

		/// <summary>
		/// Looks up the stereotype by the dialog's StereoTypeId and passes it, with the new
		/// stakeholder's Instance, to the shared identifier generator.
		/// </summary>
		private string GenerateIdentifier(RiaSession session, Stakeholder stakeholder, StakeholderDialogData sourceViewData)
		{
			IStereoType stereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
			return IdentifierGeneration.GenerateIdentifier(session, stereotype, stakeholder.Instance, true);
		}
	}
}
