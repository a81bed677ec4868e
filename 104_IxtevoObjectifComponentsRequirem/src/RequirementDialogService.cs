/*
 * Builds the server-side data for dialogs that create a new requirement from an existing source: a
 * requirement it is contained in, derived from, depends on or is depended on by, or a goal, test
 * relationship, mail or use case. It also derives whole package trees of requirements and
 * remembers per-user activity targets for scheduling. ExecuteCommand maps an operation id to a
 * public handler. "Query…" handlers read the source and return a prefilled RequirementDialogData.
 * "Create…AndInit…" handlers insert the submitted dialog data, find the relationship the insert
 * produced, flush, and rebuild a fresh dialog for the same source. All reads and writes go through
 * the passed RiaSession, and the service keeps no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
	/// <summary>
	/// Every handler has the same signature (session, context entity, input view datas, filters)
	/// and returns a ViewData or null, so ExecuteCommand can dispatch to any of them.
	/// </summary>
	public class RequirementDialogService : IModelService
	{
		/// <summary>
		/// Creates the contained requirement dialog data
		/// </summary>
		public ViewData QueryCreateContainedRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Reading root requirement from the first input view data
			Requirement containedInRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);

			// no root requirement, so context entity should be a requirement
			if (containedInRequirement == null)
			{
				// An empty inputViewDatas already throws from First() above; this branch covers a
				// first view data whose entity id does not resolve to a Requirement.
				throw new ArgumentException(nameof(contextEntity));
			}
			// The filter argument is handed on, but the internal method only uses inputViewDatas,
			// to look for a selected package target.
			return QueryCreateContainedRequirementDialogDataInternal(session, containedInRequirement, inputViewDatas, filter);
		}

		/// <summary>
		/// Creates the contained requirement dialog data
		/// </summary>
		public ViewData QueryCreateContainedRequirementDialogDataInternal(RiaSession session, Requirement containedInRequirement, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			//Is a target element selected?
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());

			// The owner is null when no package target was chosen; this path has no fallback to
			// the container's own owner, unlike the dependent variants, so null is passed on as
			// is.
			return QueryCreateContainedRequirementDialogData(session, containedInRequirement, owner);
		}

		/// <summary>
		/// Second step of the contained dialog: the submitted data is inserted, which is expected
		/// to create the ContainsReqRship from its ContainedIn entry, and a new dialog is built for
		/// the same container and owner so another sibling can be entered.
		/// </summary>
		public ViewData CreateContainedRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			// The as cast gives null both for an empty list and for a first item of another type,
			// and both cases end in the ArgumentException.
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create contained requirement
			var containedRequirementEntityId = session.InsertViewData(inputViewData);
			// The new requirement is reloaded by the id InsertViewData returned, so its
			// relationship collections can be navigated.
			Requirement containedRequirement = session.QueryEntity<Requirement>(containedRequirementEntityId);

			Requirement containerRequirement = null;
			// The container is found through the new requirement: the first incoming contains
			// relationship is the one created from ContainedIn, and its SourceRequirement is the
			// container.
			ContainsReqRship containedRelationship = containedRequirement.IncomingContainsReqRship.FirstOrDefault();

			if (containedRelationship == null)
			{
				// Without the relationship there is no container to prefill the next dialog from,
				// so the handler stops before building anything.
				throw new Exception("contained relationship was not created");
			}
			containerRequirement = containedRelationship.SourceRequirement;
			// Pending changes are flushed before the rebuild, so that the queries made while
			// building the next dialog, such as the lookup of existing names in the package, run
			// after the insert has been written.
			session.Flush();

			// The next dialog targets the same package the user just used, taken from the
			// submitted OwnerEntityId.
			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);

			//Query new dialog data
			var viewData = QueryCreateContainedRequirementDialogData(session, containerRequirement, owner);
			// Replaces the stereotype that the rebuild matched from the container with the one the
			// user picked for the requirement just created, so consecutive creations keep the
			// user's choice.
			viewData.Element.StereoTypeId = session.GetEntityId(containedRequirement.StereoType);

			return viewData;
		}

		/// <summary>
		/// Order matters: the owner's context is loaded, the dialog data is initialised from the
		/// owner, and then access is checked. The owner needs write access and the container needs
		/// read access, and both must share a context before anything is copied from the container.
		/// </summary>
		private RequirementDialogData QueryCreateContainedRequirementDialogData(RiaSession session, Requirement containedInRequirement, IElement owner)
		{
			if (owner != null)
			{
				session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);
			}
			// result.OwnerEntityId, read below for the name lookup, is taken from this initialised
			// result.
			RequirementDialogData result = session.InitViewData<RequirementDialogData>(owner);
			owner.AssertWriteAccessKind(session);
			containedInRequirement.Instance.AssertReadAccessKind(session);
			// Containment across projects is refused: when both entities have ids and their
			// ContextId values differ, an exception with a message key is thrown.
			AssertSameContext(session, owner, containedInRequirement.Instance);
			RequirementDialogContainedInViewData sourceSelectionData = new RequirementDialogContainedInViewData();
			// The container is put into ContainedIn as the only entry; the create step relies on
			// inserting this data to produce the incoming contains relationship it later looks up.
			sourceSelectionData.SourceRequirement = session.QueryViewData<ReqDialogRequirementViewData>(containedInRequirement);
			result.ContainedIn = new ViewDataCollection<RequirementDialogContainedInViewData>(
				new List<RequirementDialogContainedInViewData> { sourceSelectionData });
			// The container's name becomes the suggestion, made unique within the target package.
			// For example, with "Login" and "Login (1)" already there, the suggestion is "Login
			// (2)".
			result.Name = GetNewRequirementName(session, containedInRequirement, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Content = containedInRequirement.Content;
			result.ApproachAndReason = containedInRequirement.ApproachAndReason;
			result.PlannedWorkload = containedInRequirement.PlannedWorkload;
			// The stereotype is matched from the container's stereotype within the owner's
			// context; if the dialog does not offer it, a parent stereotype it does offer is
			// chosen instead.
			TrySetMatchingStereoTypeByIdOrName(session,
				owner.GetElementContext(session), result.Element, containedInRequirement.StereoType, typeof(Requirement));

			return result;
		}

		#region  PackageServices

		/// <summary>
		/// Overload that takes the requirement and uses its Name as the candidate.
		/// </summary>
		public static string GetNewRequirementName(RiaSession session, Requirement sourceRequirement, IPackage targetPackage)
		{
			return GetNewRequirementName(session, sourceRequirement.Name, targetPackage);
		}

		/// <summary>
		/// Only the names returned by GetRequirements for the target package count as taken; the
		/// comparison itself is done by GetUniqueName.
		/// </summary>
		public static string GetNewRequirementName(RiaSession session, string sourceName, IPackage targetPackage)
		{
			var existingNames = targetPackage.GetRequirements(session).Select(item => item.Name).ToList();
			var newName = GetUniqueName(existingNames, sourceName);
			return newName;
		}

		/// <summary>
		/// Returns the candidate unchanged when it is free; otherwise it appends " (n)" with the
		/// smallest n from 1 upward that is not taken. The check uses List.Contains on strings, so
		/// it is exact and case-sensitive ("login" does not block "Login").
		/// </summary>
		private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
		{
			string newName = newNameCandidate;
			// if the name does not exist yet, it can be used as it is
			if (!existingNames.Contains(newName))
			{
				return newName;
			}

			// Trace with taken names {"A", "A (1)", "A (3)"} and candidate "A": "A" is taken, "A
			// (1)" is taken, "A (2)" is free and is returned, so gaps are filled before higher
			// numbers are used.
			long counter = 1;
			// otherwise search for the first free name of the pattern: name (n)
			newName = string.Format("{0} ({1})", newNameCandidate, counter);

			// The loop always ends, because the list is finite and each pass tries a new number.
			while (existingNames.Contains(newName))
			{
				counter += 1;
				newName = string.Format("{0} ({1})", newNameCandidate, counter);
			}
			return newName;
		}

		#endregion

		#region CommandOperations
		
		/// <summary>
		/// Operation ids are compared exactly and case-sensitively, and the first match wins. The
		/// last three branches compare against nameof, so renaming those methods changes the ids
		/// clients must send. The string literals above must be kept in step with their method
		/// names by hand.
		/// </summary>
		public // UserCommand
		ViewData ExecuteCommand(
			string operationId
			, RiaSession session
			, object contextEntity
			, IEnumerable<ViewData> inputViewDatas
			, IEnumerable<Filter> filter
		)
		{

			// Stays null for handlers that return null, such as the settings update and package
			// derivation; the caller receives that null unchanged.
			ViewData result = null;
			if (operationId == "QueryCreateContainedRequirementDialogData")
			{
				result = QueryCreateContainedRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "CreateContainedRequirementAndInitDialogData")
			{
				result = CreateContainedRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateDerivedRequirementDialogData")
			{
				result = QueryCreateDerivedRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "CreateDerivedRequirementAndInitDialogData")
			{
				result = CreateDerivedRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateDependentRequirementDialogData")
			{
				result = QueryCreateDependentRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "CreateDependentRequirementAndInitDialogData")
			{
				result = CreateDependentRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryRequirementSchedulingDialogWithSettings")
			{
				// The scheduling pair: the query reads the user's remembered activity list, and
				// the update stores the activity chosen in the dialog.
				result = QueryRequirementSchedulingDialogWithSettings(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "UpdateRequirementSchedulingDialogSettings")
			{
				result = UpdateRequirementSchedulingDialogSettings(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateFromGoalDerivedRequirementDialogData")
			{
				result = QueryCreateFromGoalDerivedRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CreateFromGoalDerivedRequirementAndInitDialogData")
			{
				result = CreateFromGoalDerivedRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateDeriveRequirementFromMailDialogData")
			{
				// The mail flow has three steps: choosing a mail, building the derived requirement
				// dialog from it, and inserting it.
				result = QueryCreateDeriveRequirementFromMailDialogData(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QuerySelectMailDialog")
			{
				result = QuerySelectMailDialog(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CreateDeriveRequirementFromMailAndInitDialogData")
			{
				result = CreateDeriveRequirementFromMailAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateFromTestDerivedRequirementDialogData")
			{
				result = QueryCreateFromTestDerivedRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateFromUseCaseDerivedRequirementDialogData")
			{
				result = QueryCreateFromUseCaseDerivedRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CreateFromUseCaseDerivedRequirementAndInitDialogData")
			{
				result = CreateFromUseCaseDerivedRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateContainedRequirementDialogDataForRequirementReference")
			{
				result = QueryCreateContainedRequirementDialogDataForRequirementReference(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateDerivedRequirementDialogDataForRequirementReference")
			{
				result = QueryCreateDerivedRequirementDialogDataForRequirementReference(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "QueryCreateDependentRequirementDialogDataForRequirementReference")
			{
				result = QueryCreateDependentRequirementDialogDataForRequirementReference(session, contextEntity, inputViewDatas, filter);
			}

			else if (operationId == "DeriveRequriementsFromPackage")
			{
				// The id string matches the method name exactly as it is spelled.
				result = DeriveRequriementsFromPackage(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == nameof(QueryCreateDependOnRequirementDialogData))
			{
				result = QueryCreateDependOnRequirementDialogData(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == nameof(CreateDependOnRequirementAndInitDialogData))
			{
				result = CreateDependOnRequirementAndInitDialogData(session, contextEntity, inputViewDatas, filter);
			} 
			else if (operationId == nameof(QueryCreateDependOnRequirementDialogDataForRequirementReference))
			{
				result = QueryCreateDependOnRequirementDialogDataForRequirementReference(session, contextEntity, inputViewDatas, filter);
			} 
			
			
			else
			{
				// Unknown ids fail loudly instead of returning null, so a null result always comes
				// from a handler.
				throw new Exception($"Unknown operation id: {operationId}");
			}

			return result;
		}

		#endregion

		#region DerivedRequirement

		/// <summary>
		/// Creates the derived requirement dialog data
		/// </summary>
		public ViewData QueryCreateDerivedRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Reading derived from requirement from the first input view data
			Requirement derivedFromRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);

			// no derived from requirement, so context entity should be a requirement
			if (derivedFromRequirement == null)
			{
				// Same preconditions as the contained variant: the first input view data must
				// resolve to a Requirement, and an empty list throws from First().
				throw new ArgumentException(nameof(contextEntity));
			}
			// The requirement read here becomes the target of the derived relationship the dialog
			// will create.
			return QueryCreateDerivedRequirementDialogDataInternal(session, derivedFromRequirement, inputViewDatas, filter);
		}

		/// <summary>
		/// Creates the derived requirement dialog data
		/// </summary>
		public ViewData QueryCreateDerivedRequirementDialogDataInternal(RiaSession session, Requirement derivedFromRequirement, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			//Is a target element selected?
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());
			// The owner may be null here as well; the derived path has no fallback to the source
			// requirement's owner.
			if (owner != null)
			{
				session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);
			}
			return QueryCreateDerivedRequirementDialogData(session, derivedFromRequirement, owner);
		}

		/// <summary>
		/// Unlike the contained variant, the owner is resolved and its context loaded before the
		/// insert, not after it.
		/// </summary>
		public ViewData CreateDerivedRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);
			session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);

			// Create derived requirement
			var derivedRequirementEntityId = session.InsertViewData(inputViewData);
			Requirement derivedRequirement = session.QueryEntity<Requirement>(derivedRequirementEntityId);

			Requirement targetRequirement = null;
			// The new requirement is the source of an outgoing derived relationship; that
			// relationship's TargetRequirement is the requirement it was derived from, which seeds
			// the next dialog.
			DerivedReqRship derivedRelationship = derivedRequirement.OutgoingDerivedReqRships.FirstOrDefault();

			if (derivedRelationship == null)
			{
				throw new Exception("derived relationship was not created");
			}
			targetRequirement = derivedRelationship.TargetRequirement;
			// Flushed for the same reason as in the contained flow, before the rebuild queries
			// run.
			session.Flush();

			//Query new dialog data
			var viewData = QueryCreateDerivedRequirementDialogData(session, targetRequirement, owner);
			// Keeps the stereotype the user chose for the requirement just created, instead of the
			// one matched from the source.
			viewData.Element.StereoTypeId = session.GetEntityId(derivedRequirement.StereoType);

			return viewData;
		}

		/// <summary>
		/// Needs create access on the owner and read access on the source. Unlike the contained
		/// builder, it has no same-context check, so derivation across projects is not refused
		/// here.
		/// </summary>
		private RequirementDialogData QueryCreateDerivedRequirementDialogData(RiaSession session, Requirement derivedFromRequirement, IElement owner)
		{
			AssertCreateRelationshipRights(session, owner, derivedFromRequirement.Instance);

			//query InputViewDatas
			RequirementDialogData result = session.InitViewData<RequirementDialogData>(owner);

			RequirementDialogDerivedFromViewData sourceSelectionData = new RequirementDialogDerivedFromViewData();
			// The source goes into TargetRequirement because a DerivedReqRship points from the
			// derived requirement to its origin, as in the package derivation below.
			sourceSelectionData.TargetRequirement = session.QueryViewData<ReqDialogRequirementViewData>(derivedFromRequirement);
			result.DerivedFrom = new ViewDataCollection<RequirementDialogDerivedFromViewData>(
				new List<RequirementDialogDerivedFromViewData> { sourceSelectionData });
			// The suggested name repeats the source's name, made unique within the target package
			// as in GetUniqueName.
			result.Name = GetNewRequirementName(session, derivedFromRequirement, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Content = derivedFromRequirement.Content;
			result.ApproachAndReason = derivedFromRequirement.ApproachAndReason;
			result.PlannedWorkload = derivedFromRequirement.PlannedWorkload;
			TrySetMatchingStereoTypeByIdOrName(session,
				owner.GetElementContext(session), result.Element, derivedFromRequirement.StereoType, typeof(Requirement));

			return result;
		}

		/// <summary>
		/// The global stereotype for elementType is both the requirement and the fallback. A
		/// stereotype with the source stereotype's name, found in the context or globally, is used
		/// only when its parents include that global stereotype. For example, a "Feature"
		/// stereotype under Requirement is kept, while a same-named stereotype from another
		/// hierarchy yields the global Requirement stereotype.
		/// </summary>
		private static IStereoType GetMatchingStereoType(RiaSession session, IElement context, IStereoType stereoType, Type elementType)
		{
			var globalStereoType = session.GetGlobalStereoTypeByType(elementType);
			IStereoType matchingStereoType;
			// If a stereotype with the same name exists in the current context and matches the provided stereotypename, select it.
			if (IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoType.Name, context, out matchingStereoType))
			{
				if (matchingStereoType.GetParentStereoTypes(session).Contains(globalStereoType))
				{
					return matchingStereoType;
				}
			}
			return globalStereoType;
		}

		#endregion

		#region DependentRequirement

		/// <summary>
		/// Creates the dependent requirement dialog data
		/// </summary>
		public ViewData QueryCreateDependentRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Reading root requirement from the first input view data
			Requirement dependentOnRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);

			// no root requirement, so context entity should be a requirement
			if (dependentOnRequirement == null)
			{
				// Same preconditions as the other requirement-based queries: the first input view
				// data must resolve to a Requirement.
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateDependentRequirementDialogDataInternal(session, dependentOnRequirement, inputViewDatas, filter);
		}

		/// <summary>
		/// Creates the dependent requirement dialog data
		/// </summary>
		public ViewData QueryCreateDependentRequirementDialogDataInternal(RiaSession session, Requirement dependentOnRequirement, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			//Is a target element selected? (source requirement might have no owner)
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>())
							 ?? dependentOnRequirement.Instance.Owner;

			// When no package target is selected, the owner falls back to the depended-on
			// requirement's own owner; it can still be null if that requirement has no owner.
			return QueryCreateDependentRequirementDialogData(session, dependentOnRequirement, owner);
		}

		/// <summary>
		/// The inserted data is expected to create an outgoing DependsReqRship from the new
		/// requirement, and the requirement it points to seeds the next dialog.
		/// </summary>
		public ViewData CreateDependentRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create dependent requirement
			var dependentRequirementEntityId = session.InsertViewData(inputViewData);
			Requirement dependentRequirement = session.QueryEntity<Requirement>(dependentRequirementEntityId);

			Requirement dependOnRequirement = null;
			// In a depends relationship the new requirement is the client; ServerRequirement is
			// the requirement it depends on.
			DependsReqRship dependRelationship = dependentRequirement.OutgoingDependsReqRships.FirstOrDefault();

			if (dependRelationship == null)
			{
				throw new Exception("depend relationship was not created");
			}
			// Read before the flush, while the relationship object from the insert is at hand.
			dependOnRequirement = dependRelationship.ServerRequirement;
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);

			//Query new dialog data
			var viewData = QueryCreateDependentRequirementDialogData(session, dependOnRequirement, owner);
			// Carries over the user's stereotype choice, as in the other create handlers.
			viewData.Element.StereoTypeId = session.GetEntityId(dependentRequirement.StereoType);

			return viewData;
		}

		/// <summary>
		/// Loads the owner's context when there is an owner and checks create rights, then
		/// initialises from the owner or, failing that, from the depended-on requirement's owner.
		/// </summary>
		private RequirementDialogData QueryCreateDependentRequirementDialogData(RiaSession session, Requirement dependsOnRequirement, IElement owner)
		{
			if (owner != null)
			{
				session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);
			}
			AssertCreateRelationshipRights(session, owner, dependsOnRequirement.Instance);

			//query InputViewDatas
			RequirementDialogData result = session.InitViewData<RequirementDialogData>(owner ?? dependsOnRequirement.Instance.Owner);
			// The depended-on requirement goes into DependsOn as the single entry; the create step
			// expects the insert to turn it into the outgoing relationship.
			RequirementDialogDependsOnViewData sourceSelectionData = new RequirementDialogDependsOnViewData();
			sourceSelectionData.TargetRequirement = session.QueryViewData<ReqDialogRequirementViewData>(dependsOnRequirement);
			result.DependsOn = new ViewDataCollection<RequirementDialogDependsOnViewData>(
				new List<RequirementDialogDependsOnViewData> { sourceSelectionData });
			result.Name = GetNewRequirementName(session, dependsOnRequirement, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Content = dependsOnRequirement.Content;
			result.ApproachAndReason = dependsOnRequirement.ApproachAndReason;
			result.PlannedWorkload = dependsOnRequirement.PlannedWorkload;
			// Stereotype matching uses the owner passed in, not the fallback owner used for
			// initialisation above.
			TrySetMatchingStereoTypeByIdOrName(session,
				owner.GetElementContext(session), result.Element,
				dependsOnRequirement.StereoType, typeof(Requirement));

			return result;
		}

		#endregion

		#region DerivedRequirementFromGoal

		/// <summary>
		/// The context entity must be a domain entity wrapper. A wrapper that cannot be cast to an
		/// element gives a null result rather than an exception.
		/// </summary>
		public ViewData QueryCreateFromGoalDerivedRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (!(contextEntity is AbstractDomainEntityWrapper derivedFromGoal))
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());
			// When the goal is an element and no package target is selected, the goal's own owner
			// becomes the owner of the new requirement.
			if (derivedFromGoal.TryCastToIElement(out var derivedFromGoalIElement))
			{
				if (owner == null)
				{
					owner = derivedFromGoalIElement.Owner;
				}
				return QueryCreateFromGoalDerivedRequirementDialogData(session, derivedFromGoalIElement, owner);
			}
			return null;
		}

		/// <summary>
		/// Checks no access rights and copies only the goal's name. The stereotype is always the
		/// global Requirement stereotype, whatever the goal's stereotype is.
		/// </summary>
		private RequirementDialogData QueryCreateFromGoalDerivedRequirementDialogData(RiaSession session, IElement derivedFromGoal, IElement owner)
		{
			var result =
				session.InitViewData<RequirementDialogData>(owner);

			DerivingGoalViewData sourceSelectionData = new DerivingGoalViewData();
			// The goal's id, name, stereotype id, name and hierarchy are copied into the entry, so
			// the dialog can show the goal and its type without loading it again.
			sourceSelectionData.ServerElementId = session.GetEntityId(derivedFromGoal);
			sourceSelectionData.ServerElementName = derivedFromGoal.Name;
			sourceSelectionData.GoalStereoTypeName = derivedFromGoal.StereoType.Name;
			sourceSelectionData.GoalStereoTypeId = session.GetEntityId(derivedFromGoal.StereoType);
			sourceSelectionData.GoalStereoTypeHierarchy = derivedFromGoal.StereoType.GetStereoTypeHierarchy(session);
			result.ChildGoalDeriveReqRshps = new ViewDataCollection<DerivingGoalViewData>(
				new List<DerivingGoalViewData> { sourceSelectionData });
			result.Name = GetNewRequirementName(session, derivedFromGoal.Name, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Element.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(Requirement)));
			return result;
		}

		/// <summary>
		/// After the insert, the goal is found through the new requirement's first goal-derived
		/// relationship. If the goal cannot be cast to an element, null is returned instead of a
		/// dialog.
		/// </summary>
		public ViewData CreateFromGoalDerivedRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create derived requirement
			var derivedRequirementEntityId = session.InsertViewData(inputViewData);
			GoalDerivedReqRshp derivedRelationship =
				session.QueryEntity<Requirement>(derivedRequirementEntityId).GoalDeriveReqRshps.FirstOrDefault();

			if (derivedRelationship == null)
			{
				throw new Exception("goal derived relationship was not created");
			}
			IDomainEntityWrapper goal = derivedRelationship.Goal;
			// Flushed before the rebuild, as in the other create handlers; the user's stereotype
			// choice is not copied into the new dialog here.
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);
			ViewData viewData = null;
			if (goal.TryCastToIElement(out var goalElement))
			{
				viewData = QueryCreateFromGoalDerivedRequirementDialogData(session, goalElement, owner);
			}

			return viewData;
		}
		#endregion

		#region DerivedRequirementFromTest

		/// <summary>
		/// The context must be an ArtifactRelationship, which is passed below where an IElement is
		/// expected.
		/// </summary>
		public ViewData QueryCreateFromTestDerivedRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ArtifactRelationship contextRelationship = contextEntity as ArtifactRelationship;
			if (contextRelationship == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			// The owner comes only from a selected package target; there is no fallback.
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());
			return QueryCreateFromTestDerivedRequirementDialogData(session, contextRelationship, owner);
		}

		/// <summary>
		/// Stores the test relationship's entity id in DerivedFromTestId and preselects the global
		/// stereotype named "Bug" when the initialised data has an Element.
		/// </summary>
		private RequirementDialogData QueryCreateFromTestDerivedRequirementDialogData(RiaSession session, IElement derivedFromTest, IElement owner)
		{
			var result =
				session.InitViewData<RequirementDialogData>(owner);

			if (result.Element != null)
			{
				result.Element.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("Bug"));
			}
			result.DerivedFromTestId = session.GetEntityId(derivedFromTest);
			return result;
		}

		/// <summary>
		/// Inserts the submitted data, then prepares an ArtifactRelationship with the
		/// "BugTestRship" stereotype whose server is the new requirement. The next dialog is
		/// rebuilt through the goal-derived relationship, as in the goal handler.
		/// </summary>
		public ViewData CreateFromTestDerivedRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create derived requirement
			var derivedRequirementEntityId = session.InsertViewData(inputViewData);

			var derivedReq = session.QueryEntity<Requirement>(derivedRequirementEntityId);
			ArtifactRelationship derivedFromTestElement = new ArtifactRelationship
			{
				StereoType = session.GetGlobalStereoTypeByName("BugTestRship"),
				ArtifactRshipServer = derivedReq.Instance
			};

			// The goal relationship is read from the requirement loaded after the insert; the
			// handler throws when there is none.
			GoalDerivedReqRshp derivedRelationship =
				derivedReq.GoalDeriveReqRshps.FirstOrDefault();

			if (derivedRelationship == null)
			{
				throw new Exception("goal derived relationship was not created");
			}
			IDomainEntityWrapper goal = derivedRelationship.Goal;
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);
			ViewData viewData = null;
			if (goal.TryCastToIElement(out var goalElement))
			{
				viewData = QueryCreateFromGoalDerivedRequirementDialogData(session, goalElement, owner);
			}

			return viewData;
		}

		#endregion

		/// <summary>
		/// Only the first setting item is examined, and only when its target's EntityTypeId equals
		/// the full type name of IPackage. An empty list, or a first target of another type such as
		/// a project, gives null, even if a later item is a package.
		/// </summary>
		public static IElement GetRequirementOwnerFromInputViewDatas(RiaSession session, IEnumerable<SelectTargetDialogSettingElementViewData> inputViewDatas)
		{
			IElement result = null;
			if (inputViewDatas.Any() &&
				inputViewDatas.First().TargetId.EntityTypeId == typeof(IPackage).FullName)
			{
				result = session.QueryEntity<IElement>(inputViewDatas.First().TargetId);
			}
			return result;
		}

		#region Scheduling

		/// <summary>
		/// The context may be a domain entity wrapper or an element; a wrapper is unwrapped first.
		/// The dialog lists the unfinished activities remembered under the chosen setting key and
		/// preselects the first one and its first backlog package.
		/// </summary>
		public ViewData QueryRequirementSchedulingDialogWithSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var contextElement = contextEntity is AbstractDomainEntityWrapper ? (((AbstractDomainEntityWrapper)contextEntity).GetInstance() as IElement) : contextEntity as IElement;
			if (contextElement == null)
			{
				throw new ArgumentException("Context entity is not element.", nameof(contextEntity));
			}
			// Settings are stored per project or organization, so this context decides which of
			// the user's settings apply.
			var contextProject = contextElement.GetElementContext(session);
			
			// The view data is queried for the original context entity, not for the unwrapped
			// element.
			RequirementSchedulingDialogData result = session.QueryViewData<RequirementSchedulingDialogData>(contextEntity);

			// Create activity view datas
			var targetActivitySettings = inputViewDatas.OfType<SelectTargetSettingViewData>();
			if (targetActivitySettings.Any())
			{
				// Only the first SelectTargetSettingViewData is used; its Name serves as the
				// setting key and is echoed back, so the update step can store the choice under
				// the same key.
				string settingKey = targetActivitySettings.First().Name;
				result.TargetActivitySettingName = settingKey;
					var elements = GetSettingElementsFromSettingKey(session, contextProject, settingKey);
					// Keeps the most-recently-used-first order of the stored list and drops
					// finished activities and non-activity elements.
					var sortedActivities = elements.OfType<Activity>().Where(a => !a.IsFinished);
					result.ActivityViews = session.QueryViewDataCollection<RequirementSchedulingDialogActivityViewData>(sortedActivities);
			}

			// The most recently used unfinished activity becomes the preselected one.
			if (result.ActivityViews.Items.Any())
			{
				var firstActivityView = result.ActivityViews.Items.First();
				result.SelectedTargetActivityId = firstActivityView.EntityId;

				// A backlog is preselected, and reference creation turned on, only when that
				// activity realizes at least one package; the first such package is used.
				if (firstActivityView.ActivityRealizePackageRships != null)
				{
					if (firstActivityView.ActivityRealizePackageRships.Items.Any())
					{
						result.SelectedTargetBacklogId = firstActivityView.ActivityRealizePackageRships.Items.First().PackageId;
						result.CreateRequirementReferenceInBacklog = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the current user's setting for the key within the given project or organization.
		/// The '|'-separated uuid string is split, and blanks and repeats are removed. The list is
		/// reversed so the newest entry comes first: "a|b|a|c" becomes a, b, c and then c, b, a. An
		/// absent setting or an empty string gives an empty sequence.
		/// </summary>
		private IEnumerable<IElement> GetSettingElementsFromSettingKey(RiaSession session, IElement currentContext, string settingKey)
		{
			SelectTargetSettings selectTargetSettings =
				session.GetDatabaseUser().GetSelectTargetSettings(session)
					.Where(s => s.Project == currentContext || s.Organization == currentContext)
					.FirstOrDefault(s => s.SettingKey == settingKey);

			if (selectTargetSettings != null && selectTargetSettings.SettingElementUuids.Length > 0)
			{

				var elements = new List<IElement>();
				// AddElementToSetting appends the newest uuid at the end, which is why the list is
				// reversed here.
				foreach (var uuidString in selectTargetSettings.SettingElementUuids.Split('|').Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().Reverse())
				{
					Guid uuid = Guid.Empty;
					// Strings that do not parse as a Guid are skipped without error.
					if (Guid.TryParse(uuidString, out uuid))
					{
						// Each uuid is looked up with its own NHibernate criteria query on the
						// Uuid property; uuids with no matching element are skipped.
						var element = session.GetNHibernateSession().CreateCriteria(typeof(IElement)).Add(
															Restrictions.Eq("Uuid", uuid)).List<IElement>().FirstOrDefault();
						if (element != null)
						{
							elements.Add(element);
						}
					}
				}
				return elements;
			}
			return Enumerable.Empty<IElement>();
		}

		/// <summary>
		/// Remembers the activity chosen in the scheduling dialog under the setting key, so the
		/// next query preselects it. The handler returns null in every case.
		/// </summary>
		public ViewData UpdateRequirementSchedulingDialogSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// With no input there is nothing to save.
			if(!inputViewDatas.Any())
			{
				return null;
			}

			RequirementSchedulingDialogData queryData = inputViewDatas.OfType<RequirementSchedulingDialogData>().FirstOrDefault();

			// Save first setting
			if (queryData != null && queryData.EntityId != null && !string.IsNullOrWhiteSpace(queryData.TargetActivitySettingName))
			{
				// Saving happens only when scheduling dialog data with an entity id and a
				// non-blank setting name is present. The context is taken from that data's
				// EntityId, not from the contextEntity argument.
				var entity = session.QueryEntity(queryData.EntityId);
				var contextElement = (entity is AbstractDomainEntityWrapper ? (((AbstractDomainEntityWrapper)entity).GetInstance() as IElement) : entity as IElement);
				if (contextElement == null)
				{
					throw new ArgumentException("Context entity is not element.", nameof(contextEntity));
				}
				var contextProject = contextElement.GetElementContext(session);

				// The setting is looked up or created, the chosen activity is moved to the newest
				// position, and SaveOrUpdate then stores it, whether it is new or existing.
				var setting = GetOrCreateSettingFromSettingKey(session, contextProject, queryData.TargetActivitySettingName);
				AddElementToSetting(session, setting, queryData.SelectedTargetActivityId);
				session.SaveOrUpdate(setting);
			}

			return null;
		}

		/// <summary>
		/// Uses the same lookup as GetSettingElementsFromSettingKey. A missing setting is created
		/// for the current user and attached to the context when that context is a Project or an
		/// Organization; for any other context, neither is set.
		/// </summary>
		private SelectTargetSettings GetOrCreateSettingFromSettingKey(RiaSession session, IElement currentContext, string settingkey)
		{
			DatabaseUser currentUser = session.GetDatabaseUser();

			SelectTargetSettings selectTargetSettings =
					currentUser.GetSelectTargetSettings(session).Where(s =>  s.Project == currentContext || s.Organization == currentContext)
					.FirstOrDefault(s => s.SettingKey == settingkey);

			if (selectTargetSettings == null)
			{
				selectTargetSettings = new SelectTargetSettings(session) { Name = string.Empty
							, StereoType = session.GetGlobalStereoTypeByType(typeof(SelectTargetSettings))
							, SettingKey = settingkey
							, DatabaseUser = currentUser};

				if (currentContext is Project)
				{
					selectTargetSettings.Project = (Project)currentContext;
				}

				if (currentContext is Organization)
				{
					selectTargetSettings.Organization = (Organization)currentContext;
				}
			}
			return selectTargetSettings;
		}

		/// <summary>
		/// Moves the element's uuid to the end of the list and keeps only the last five entries.
		/// Two examples: adding a to "a|b|c" gives "b|c|a", and adding f to "a|b|c|d|e" gives six
		/// entries, skips one, and leaves "b|c|d|e|f".
		/// </summary>
		private void AddElementToSetting(RiaSession session, SelectTargetSettings setting, EntityId elementId)
		{
			// A null setting or element id leaves the setting unchanged.
			if (setting == null || elementId == null)
			{
				return;
			}

			const int maxListSize = 5;
			var element = session.QueryEntity<IElement>(elementId);

			var newUuid = element.Uuid.ToString();

			// A blank stored string starts an empty list; otherwise the stored entries are split,
			// and blanks and repeats are dropped.
			IList<string> uuidStrings = string.IsNullOrWhiteSpace(setting.SettingElementUuids) ? new List<string>() : setting.SettingElementUuids.Split('|').Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();

			// Removing the existing entry first is what moves a re-selected element to the newest
			// position instead of listing it twice.
			if (uuidStrings.Contains(newUuid))
			{
				uuidStrings.Remove(newUuid);
			}

			uuidStrings.Add(newUuid);
			// Aggregate without a seed needs at least one item, which the Add above always
			// supplies.
			setting.SettingElementUuids = uuidStrings.Skip(uuidStrings.Count > maxListSize ? uuidStrings.Count - maxListSize : 0).Take(maxListSize).Aggregate((p, n) => p + "|" + n);
		}
		#endregion

		/// <summary>
		/// The context must be a Mail, and a package target must be selected; either failure throws
		/// an ArgumentException carrying a message key.
		/// </summary>
		public ViewData QueryCreateDeriveRequirementFromMailDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			Mail contextMail = contextEntity as Mail;
			if (contextMail == null)
			{
				throw new ArgumentException("_MESSAGE_|Mailbox_DeriveRequirement_Exception_NoMail");
			}

			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());
			if (owner == null)
			{
				throw new ArgumentException("_MESSAGE_|Mailbox_DeriveRequirement_Exception_NoPackage");
			}

			return QueryCreateDeriveRequirementFromMailDialogData(session, contextMail, owner);
		}

		/// <summary>
		/// Checks no access rights. The name comes from the mail, the body becomes the content, the
		/// stereotype is the global Requirement stereotype, and the mail's attachments and the mail
		/// itself are listed as relationships to create.
		/// </summary>
		private RequirementDialogData QueryCreateDeriveRequirementFromMailDialogData(RiaSession session, Mail contextMail, IElement owner)
		{
			var result = session.InitViewData<RequirementDialogData>(owner);

			// A null or empty ThreadTopic falls back to Subject. Unlike the other builders, the
			// name is not made unique within the package.
			result.Name = !string.IsNullOrEmpty(contextMail.ThreadTopic)
				? contextMail.ThreadTopic
				: contextMail.Subject;

			result.Content = contextMail.Body;

			result.Element.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(Requirement)));

			CreateRequirementAttachRshipsForMailAttachRships(session, result, contextMail);

			CreateMailDerivedReqRship(session, result, contextMail);

			return result;
		}

		/// <summary>
		/// Replaces the attachment collection with one entry per mail attachment, copying the file
		/// product's name, uuid, id and stereotype.
		/// </summary>
		private static void CreateRequirementAttachRshipsForMailAttachRships(RiaSession session, RequirementDialogData requirementDialogData, Mail mail)
		{
			requirementDialogData.ChildRequirementAttachRships = new ViewDataCollection<RequirementAttachRshipViewData>();

			foreach (MailAttachmentRship mailAttachmentRship in mail.MailAttachmentRships)
			{
				RequirementAttachRshipViewData requirementAttachRshipViewData = new RequirementAttachRshipViewData
				{
					FileProductName = mailAttachmentRship.FileProduct.Name,
					FileProductUuid = mailAttachmentRship.FileProduct.Uuid,
					ServerFileProductId = session.GetEntityId(mailAttachmentRship.FileProduct),
					FileProductStereoTypeId = session.GetEntityId(mailAttachmentRship.FileProduct.StereoType),
					FileProductStereoTypeName = mailAttachmentRship.FileProduct.StereoType.Name
				};

				// The checkout user fields are filled only when the file is checked out; otherwise
				// they stay at their defaults.
				if (mailAttachmentRship.FileProduct.CheckOutUser != null)
				{
					requirementAttachRshipViewData.FileProductCheckOutUserFullName = mailAttachmentRship.FileProduct.CheckOutUser.FullName;
					requirementAttachRshipViewData.FileProductCheckOutUserId = session.GetEntityId(mailAttachmentRship.FileProduct.CheckOutUser);
				}

				// The state fields (icon, id, name) are filled only when the file has a current
				// state.
				if (mailAttachmentRship.FileProduct.CurrentState != null)
				{
					requirementAttachRshipViewData.FileProductCurrentStateIcon = mailAttachmentRship.FileProduct.CurrentState.Icon;
					requirementAttachRshipViewData.FileProductCurrentStateId = session.GetEntityId(mailAttachmentRship.FileProduct.CurrentState);
					requirementAttachRshipViewData.FileProductCurrentStateName = mailAttachmentRship.FileProduct.CurrentState.Name;
				}

				requirementDialogData.ChildRequirementAttachRships.Add(requirementAttachRshipViewData);
			}
		}

		/// <summary>
		/// Replaces the mail-derived collection with a single entry holding the mail's subject,
		/// sender, receive time and id.
		/// </summary>
		private static void CreateMailDerivedReqRship(RiaSession session, RequirementDialogData requirementDialogData, Mail mail)
		{
			requirementDialogData.ChildMailDerivedReqRshps = new ViewDataCollection<DerivedByMailViewData>();

			var mailDerivedReqRshp = new DerivedByMailViewData
			{
				MailSubject = mail.Subject,
				MailFrom = mail.From,
				MailReceiveDateTime = mail.ReceiveDateTime,
				MailId = session.GetEntityId(mail)
			};

			requirementDialogData.ChildMailDerivedReqRshps.Add(mailDerivedReqRshp);
		}


		/// <summary>
		/// Lists mails for the context of the given element, which must be castable to an element.
		/// The filters are passed to the query and also stored on the result as XML strings.
		/// </summary>
		public ViewData QuerySelectMailDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            IElement contextElement = contextEntity.CastToIElement();
			if (contextElement == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			var result = session.QueryViewData<SelectMailDialogData>(contextElement.GetElementContext(), 1, filter);
			result.Filter = filter.Select(f => f.ToXml()).ToList();
			return result;
		}

		/// <summary>
		/// After the insert, the mail is found through the new requirement's first mail-derived
		/// relationship. The dialog is then rebuilt for the same mail and owner, so the user's
		/// stereotype choice is not carried over.
		/// </summary>
		public ViewData CreateDeriveRequirementFromMailAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}

			var derivedRequirementEntityId = session.InsertViewData(inputViewData);
			Requirement derivedRequirement = session.QueryEntity<Requirement>(derivedRequirementEntityId);

			Mail derivedMail = null;
			MailDerivedReqRshp derivedMailRelationship = derivedRequirement.MailDerivedReqRshps.FirstOrDefault();

			if (derivedMailRelationship == null)
			{
				throw new Exception("mail derived relationship was not created");
			}
			derivedMail = derivedMailRelationship.Mail;
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);
			return QueryCreateDeriveRequirementFromMailDialogData(session, derivedMail, owner);
		}

		/// <summary>
		/// The first input view data must resolve to a use case, and a
		/// SelectTargetAndStereoTypeDialogData whose selected target exists must be present. Each
		/// failure throws with its own message.
		/// </summary>
		public ViewData QueryCreateFromUseCaseDerivedRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var derivedFromUseCase = session.QueryEntity<IUseCase>(inputViewDatas.First().EntityId);
			if (derivedFromUseCase == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}

			var selectTargetDialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
			if (selectTargetDialogData == null)
			{
				throw new Exception("dialogData not set");
			}

			// The owner comes from the selection dialog's chosen target, not from the package-only
			// lookup used elsewhere.
			var owner = session.QueryEntity<IElement>(selectTargetDialogData.SelectedTargetId);
			if (owner == null)
			{
				throw new Exception("owner not found");
			}
			session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);

			var result = QueryCreateFromUseCaseDerivedRequirementDialogData(session, derivedFromUseCase, owner);

			if(selectTargetDialogData.SelectedStereoTypeId != null)
			{
				// Only the Id part of the EntityId is compared. A selected stereotype that the
				// dialog does not offer leaves the global Requirement stereotype set by the
				// builder.
				var stereoType = result.Element.AvailableStereoTypes.Items.FirstOrDefault(s => s.EntityId.Id == selectTargetDialogData.SelectedStereoTypeId.Id);

				if(stereoType != null)
				{
					result.Element.StereoTypeId = stereoType.EntityId;
				}
			}


			// The reference parent is set only when the user chose to create a reference;
			// otherwise it is null.
			result.ParentIdForCreateReference = selectTargetDialogData.IsSelectReferenceTarget
				? selectTargetDialogData.SelectedReferenceTargetId
				: null;

			// These flags mark the dialog as coming from a use case and set it writable for the
			// client.
			result.IsCreateFromUseCaseDerivedRequirementDialog = true;
			result.SetWritable = true;

			return result;
		}

		/// <summary>
		/// Needs create access on the owner and read access on the use case. Content comes from the
		/// use case's short description, and the planned workload depends on the derivations that
		/// already exist.
		/// </summary>
		private RequirementDialogData QueryCreateFromUseCaseDerivedRequirementDialogData(RiaSession session, IUseCase derivedFromUseCase, IElement owner)
		{
			AssertCreateRelationshipRights(session, owner, derivedFromUseCase);

			var result = session.InitViewData<RequirementDialogData>(owner);

			var sourceSelectionData = new DerivedByUseCaseViewData
			{
				UseCaseId = session.GetEntityId(derivedFromUseCase),
				UseCaseName = derivedFromUseCase.Name,
				UseCaseStereoTypeName = derivedFromUseCase.StereoType.Name,
				UseCaseStereoTypeId = session.GetEntityId(derivedFromUseCase.StereoType),
				UseCaseStereoTypeHierarchy = derivedFromUseCase.StereoType.GetStereoTypeHierarchy(session)
			};
			result.ChildUseCaseDerivedReqRshps = new ViewDataCollection<DerivedByUseCaseViewData>(
				new List<DerivedByUseCaseViewData> { sourceSelectionData });
			result.Name = GetNewRequirementName(session, derivedFromUseCase.Name, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Element.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(Requirement)));
			result.Content = derivedFromUseCase.ShortDescription;

			// The list of existing derived relationships decides which workload rule below
			// applies.
			var derivedByUseCaseRships = derivedFromUseCase.GetUseCaseDerivedReqRshp(session).ToList();

			// use whole use case workload when no derived relationship is created yet
			if (!derivedByUseCaseRships.Any())
			{
				// With no derivation yet, the whole use case workload is proposed; for example, a
				// use case of 10 proposes 10.
				result.PlannedWorkload = derivedFromUseCase.PlannedWorkload;
			}
			// use max(use case workload - sum(derived system workloads),0) when in fixed mode
			else if (derivedFromUseCase.IsFixed)
			{
				// In fixed mode the proposal is what remains: with a workload of 10 and derived
				// requirements of 4 and 3, it is 3; with 8 and 5 it is max(0, -3) = 0. When the
				// use case is not fixed and derivations exist, the value from InitViewData is
				// kept.
				var allDerivedRequirementWorkload = derivedByUseCaseRships.Sum(r => r.Requirement.PlannedWorkload);

				result.PlannedWorkload = Math.Max(0, derivedFromUseCase.PlannedWorkload - allDerivedRequirementWorkload);
			}

			return result;
		}

	

		/// <summary>
		/// Inserts the submitted data, then finds the use case through the new requirement's first
		/// use-case-derived relationship and rebuilds the dialog for it. If that relationship has
		/// no use case, the result is null.
		/// </summary>
		public ViewData CreateFromUseCaseDerivedRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create derived requirement
			var derivedRequirementEntityId = session.InsertViewData(inputViewData);
			UseCaseDerivedReqRshp derivedRelationship =
				session.QueryEntity<Requirement>(derivedRequirementEntityId).UseCaseDerivedReqRshp.FirstOrDefault();

			if (derivedRelationship == null)
			{
				throw new Exception("usecase derived relationship was not created");
			}
			IUseCase derivedFromUseCase = derivedRelationship.UseCase;
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);
			RequirementDialogData viewData = null;
			if (derivedFromUseCase != null)
			{
				viewData = QueryCreateFromUseCaseDerivedRequirementDialogData(session, derivedFromUseCase, owner);

				// The rebuilt dialog keeps the workload the user just entered, replacing the
				// remaining-workload figure the builder computed.
				viewData.PlannedWorkload = inputViewData.PlannedWorkload;
			}

			return viewData;
		}
		#region RequirementReference

		/// <summary>
		/// Each reference handler unwraps the referenced requirement and reuses the internal
		/// builder for it. The owner still comes from the selected package target or that builder's
		/// fallback, not from where the reference lives.
		/// </summary>
		public ViewData QueryCreateContainedRequirementDialogDataForRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementReference = contextEntity as RequirementReference;
			if (requirementReference == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateContainedRequirementDialogDataInternal(session, requirementReference.Requirement, inputViewDatas, filter);
		}

		public ViewData QueryCreateDerivedRequirementDialogDataForRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementReference = contextEntity as RequirementReference;
			if (requirementReference == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateDerivedRequirementDialogDataInternal(session, requirementReference.Requirement, inputViewDatas, filter);
		}

		public ViewData QueryCreateDependentRequirementDialogDataForRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementReference = contextEntity as RequirementReference;
			if (requirementReference == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateDependentRequirementDialogDataInternal(session, requirementReference.Requirement, inputViewDatas, filter);
		}

		#endregion

		#region Derive Requirements from package

		/// <summary>
		/// Validates the source package and the selected target. The target must appear among the
		/// setting element views, resolve to a package with create access, and lie inside a
		/// Project. Requirements are then derived recursively into a mirror of the source package
		/// tree, and null is returned.
		/// </summary>
		public ViewData DeriveRequriementsFromPackage(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var sourcePackage = session.QueryEntity<IPackage>(inputViewDatas.First().EntityId);

			if (sourcePackage == null)
			{
				throw new ArgumentException("Context entity is not Package.", nameof(contextEntity));
			}
			var selectDialog = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
			if (selectDialog == null || selectDialog.SelectedTargetId == null)
			{
				throw new ArgumentException($"Target element is not defined", nameof(inputViewDatas));
			}

			// The selected target must also appear among the dialog's setting element views; a
			// target not listed there is rejected like a missing one.
			SelectTargetDialogSettingElementViewData targetSettings = selectDialog.SettingElementViews.Items.FirstOrDefault(se => se.TargetId == selectDialog.SelectedTargetId);
			if (targetSettings == null || targetSettings.TargetId == null)
			{
				throw new ArgumentException($"Target element is not defined", nameof(inputViewDatas));
			}

			var targetPackage = session.QueryEntity<IPackage>(targetSettings.TargetId);
			if (targetPackage == null)
			{
				throw new ArgumentException("Target element is not Package", nameof(inputViewDatas));
			}

			EntityId targetPackageId = session.GetEntityId(targetPackage);
			// Create access on the target is checked once, before anything is created.
			if (!targetPackageId.HasCreateAccessKind())
			{
				throw
					new InsufficientAccessRightsException(
						AccessKind.Create,
						targetPackageId.ElementAccessKind,
						"_MESSAGE_|InsufficientAccessRightsException");
			}

			var rshipStereoType = session.GetGlobalStereoTypeByType(typeof(DerivedReqRship));
			var packageStereoType = session.GetGlobalStereoTypeByType(typeof(IPackage));

			// When no stereotype is selected, each derived requirement takes its own source
			// requirement's stereotype.
			IStereoType selectedStereoType = null;
			if (selectDialog.SelectedStereoTypeId != null)
			{
				selectedStereoType = session.QueryEntity<IStereoType>(selectDialog.SelectedStereoTypeId);
			}

			// The variation filter stays null, which turns it off, when the dialog lists no
			// variations.
			IList<EntityId> selectedVariationIds = null;
			if (selectDialog.Variations.Items.Any())
			{
				selectedVariationIds = selectDialog.Variations.Items.Select(v => v.VariationId).ToList();
			}

			var createdElements = new List<IElement>();

			// A target that sits in an organization rather than a project fails here.
			var contextProject = targetPackage.GetElementContext() as Project;
			if (contextProject == null)
			{
				throw new Exception("Context project for target package could not be found.");
			}

			var sourceTargetPackagePair = new DeriveRequirementSourceTargetPackagePair(sourcePackage, targetPackage);

			CreateDeriveRequirementsHierarchy(session, contextProject, sourceTargetPackagePair, rshipStereoType, packageStereoType, selectedStereoType, selectedVariationIds, createdElements);

			// At least one requirement must be derived. Target sub-packages are only created just
			// before a requirement is derived into them, so reaching this point with an empty list
			// also means no package was created.
			if (!createdElements.Any())
			{
				throw new ArgumentException("_MESSAGE_|DeriveRequirementsCommand_NoRequirementsFound");
			}

			// Saves the root target package after the hierarchy has been built.
			session.SaveOrUpdate(targetPackage);
			return null;
		}

		/// <summary>
		/// Pairs a source package with its counterpart in the target tree. The target may be null
		/// for a sub-package that does not exist there yet, and the parent pair lets it be created
		/// on demand.
		/// </summary>
		private class DeriveRequirementSourceTargetPackagePair
		{
			public DeriveRequirementSourceTargetPackagePair(
				IPackage sourcePackage
				, IPackage targetPackage = null
				, DeriveRequirementSourceTargetPackagePair sourceTargetParentPackagePair = null)
			{
				// A pair needs a source, and it needs either a target or a parent pair. So every
				// chain of parents ends at a pair that already has a target, which is what
				// GetOrCreateTargetPackage climbs towards.
				SourcePackage = sourcePackage ?? throw new ArgumentNullException(nameof(sourcePackage));
				if (targetPackage == null && sourceTargetParentPackagePair == null)
				{
					throw new ArgumentNullException(nameof(targetPackage), "Root target element cannot be null");
				}

				TargetPackage = targetPackage;
				SourceTargetParentPackagePair = sourceTargetParentPackagePair;
			}

			public IPackage SourcePackage { get; }

			/// <summary>
			/// Settable so that a package created on demand is stored and reused by later
			/// requirements and sub-packages.
			/// </summary>
			public IPackage TargetPackage { get; set; }

			private DeriveRequirementSourceTargetPackagePair SourceTargetParentPackagePair { get; }

			/// <summary>
			/// Returns the existing target, or first makes sure the parent's target exists and then
			/// creates a copy of the source package (name, technical name, note) under it. For
			/// example, with source A/B/C and target T that lacks B, deriving a requirement from C
			/// creates T/B and then T/B/C.
			/// </summary>
			public IPackage GetOrCreateTargetPackage(RiaSession session, Project contextTargetProject)
			{
				if (TargetPackage != null)
				{
					return TargetPackage;
				}

				var targetPackageParent = SourceTargetParentPackagePair?.GetOrCreateTargetPackage(session, contextTargetProject);
				if (targetPackageParent == null)
				{
					throw new Exception("Cannot create target package. Parent package is null");
				}

				// The package stereotype is matched in the project as in GetMatchingStereoType and
				// must be creatable there, otherwise InsufficientAccessRightsException is thrown.
				IStereoType matchingStereoType = GetMatchingStereoType(session, contextTargetProject, SourcePackage.StereoType, typeof(IPackage));
				AccessKind overallAccessKind = default;
				if (!contextTargetProject.HasStereoTypeCreateAccessKind(session, matchingStereoType, out overallAccessKind))
				{
					throw new InsufficientAccessRightsException(
						AccessKind.Create,
						overallAccessKind,
						"_MESSAGE_|InsufficientAccessRightsException_StereoTypeNotAvailableForCreatingElements");
				}
				TargetPackage = new IPackage
				{
					Owner = targetPackageParent,
					Name = SourcePackage.Name,
					TechnicalName = SourcePackage.TechnicalName,
					StereoType = matchingStereoType,
					Note = SourcePackage.Note
				};

				// Saved right away, so the derived requirements that follow can be placed in it.
				session.SaveOrUpdate(TargetPackage);
				return TargetPackage;
			}
		}

		/// <summary>
		/// Derives each requirement directly in the source package that passes the variation filter
		/// into the target package, creating that package on first use. Each derived requirement
		/// gets a generated identifier and is linked by a DerivedReqRship pointing from the new
		/// requirement to its origin. The method then recurses into every source sub-package, with
		/// all calls sharing createdElements.
		/// </summary>
		private static void CreateDeriveRequirementsHierarchy(RiaSession session, Project contextTargetProject, DeriveRequirementSourceTargetPackagePair sourceTargetPackagesPair, IStereoType rshipStereoType, IStereoType packageStereoType
			, IStereoType stereoTypeToDerive, IList<EntityId> selectedVariationIds, IList<IElement> createdElements)
		{
			IPackage sourcePackage = sourceTargetPackagesPair.SourcePackage;
			IPackage targetPackage = sourceTargetPackagesPair.TargetPackage;
			
			// The create check uses the context of the existing target package, or the project
			// when there is none yet; the value is fixed before any package is created below.
			IElement elementContext = targetPackage?.GetElementContext() ?? contextTargetProject;

			foreach (var sourceRequirement in sourcePackage.GetRequirements(session))
			{
				var elementWrapper = sourceRequirement.CastToIElement();
				if (selectedVariationIds != null)
				{
					// A requirement that fails the variation check is skipped, but its package's
					// sub-packages are still visited.
					if (!AreRequirementVariationAssetsValid(session, elementWrapper, selectedVariationIds))
					{
						continue;
					}
				}
				// A stereotype chosen in the dialog applies to every derived requirement; it is
				// still matched in the project like a source stereotype.
				IStereoType stereoType = stereoTypeToDerive ?? sourceRequirement.StereoType;

				// Skips requirements created earlier in this run. For example, when the target
				// lies inside the source tree, the recursion later meets the newly derived
				// requirements and does not derive them again.
				if (!createdElements.Contains(sourceRequirement.Instance))
				{
					if (targetPackage == null)
					{
						// The target package is created only when the first qualifying requirement
						// needs it, so source packages with no qualifying requirements leave no
						// empty copies.
						targetPackage = sourceTargetPackagesPair.GetOrCreateTargetPackage(session, contextTargetProject);
					}

					IStereoType matchingStereoType = GetMatchingStereoType(session, contextTargetProject, stereoType, typeof(Requirement));
					AccessKind overallAccessKind = default;
					if (!elementContext.HasStereoTypeCreateAccessKind(session, matchingStereoType, out overallAccessKind))
					{
						throw new InsufficientAccessRightsException(
							AccessKind.Create,
							overallAccessKind,
							"_MESSAGE_|InsufficientAccessRightsException_StereoTypeNotAvailableForCreatingElements");
					}

					var derivedRequirement = new Requirement(session)
					{
						Package = targetPackage,
						StereoType = matchingStereoType,
						Name = GetNewRequirementName(session, sourceRequirement, targetPackage),
						Content = sourceRequirement.Content,
						ApproachAndReason = sourceRequirement.ApproachAndReason,
						PlannedWorkload = sourceRequirement.PlannedWorkload
					};
					// The identifier is generated from the stereotype set above, so it must follow
					// the stereotype assignment.
					derivedRequirement.Identifier = IdentifierGeneration.GenerateIdentifier(session, derivedRequirement.StereoType, derivedRequirement.Instance);
					session.SaveOrUpdate(derivedRequirement);

					var derivedReqRship = new DerivedReqRship(session)
					{
						Name = string.Empty,
						StereoType = rshipStereoType,
						Parent = derivedRequirement,
						SourceRequirement = derivedRequirement,
						TargetRequirement = sourceRequirement
					};
					session.SaveOrUpdate(derivedReqRship);
					// Adding to the collection lets the in-memory requirement see its new
					// relationship without reloading.
					derivedRequirement.OutgoingDerivedReqRships.Add(derivedReqRship);

					createdElements.Add(derivedRequirement.Instance);
				}
			}

			foreach (var sourceSubPackage in sourcePackage.Packages)
			{
				// An existing target sub-package is reused only when its name is exactly equal to
				// the source sub-package's name. When the target package is still null, the
				// sub-target is null and will be created on demand.
				var targetSubPackage = targetPackage?.Packages.FirstOrDefault(pack => pack.Name == sourceSubPackage.Name);

				var subPackageSourceTargetPair = new DeriveRequirementSourceTargetPackagePair(sourceSubPackage, targetSubPackage, sourceTargetPackagesPair);
				CreateDeriveRequirementsHierarchy(session, contextTargetProject, subPackageSourceTargetPair, rshipStereoType, packageStereoType, stereoTypeToDerive, selectedVariationIds, createdElements);
			}
		}


		/// <summary>
		/// Groups the requirement's variations and the selected variations by variation point. For
		/// every selected variation point, the requirement must have at least one of the selected
		/// variations there. With selected {VP1: a, VP2: x}, a requirement with {VP1: a, b; VP2: y}
		/// fails at VP2, and one with only VP1 variations fails too. Variation points that were not
		/// selected do not restrict it.
		/// </summary>
		private static bool AreRequirementVariationAssetsValid(RiaSession session, IElement reqElement, IEnumerable<EntityId> selectedVariationIds)
		{
			var reqVariations = reqElement.VariationAssets.Select(va => va.Variation);
			var selectedVariations = selectedVariationIds.Select(id => session.QueryEntity<Variation>(id));

			var reqVariationsGroupedByVariationPoint = reqVariations.GroupBy(v => v.VariationPoint);
			var selectedVariationsGroupedByVariationPoint = selectedVariations.GroupBy(v => v.VariationPoint);

			// Check whether the source requirement uses the selected variation points
			foreach (var selectedVariationsInVariationPoint in selectedVariationsGroupedByVariationPoint)
			{
				// Variation points are matched by their Id; the variations themselves are matched
				// with Contains.
				var reqVariationsInVariationPoint = reqVariationsGroupedByVariationPoint.FirstOrDefault(vp => vp.Key.Id == selectedVariationsInVariationPoint.Key.Id);
				if (reqVariationsInVariationPoint == null)
				{
					return false;
				}

				if (!reqVariationsInVariationPoint.Any(v => selectedVariationsInVariationPoint.Contains(v)))
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		/// <summary>
		/// When either entity is null the check is skipped; otherwise both entity ids must carry
		/// the same ContextId.
		/// </summary>
		private void AssertSameContext(RiaSession session, IElement firstEntity, IElement secondEntity)
		{
			EntityId firstEntityId = firstEntity != null ? session.GetEntityId(firstEntity) : null;
			EntityId secondEntityId = secondEntity != null ? session.GetEntityId(secondEntity) : null;

			if (firstEntityId != null &&
				secondEntityId != null &&
				firstEntityId.ContextId != secondEntityId.ContextId)
			{
				throw new Exception("_MESSAGE_|ContainsReqRshpValidation_Exceptions_CrossProject");
			}
		}

		/// <summary>
		/// Used when the existing element is the relationship's server or target: the owner needs
		/// create access and the existing element only needs read access.
		/// </summary>
		private void AssertCreateRelationshipRights(RiaSession session, IElement owner, IElement server)
		{
			owner.AssertCreateAccessKind(session);
			server.AssertReadAccessKind(session);
		}

		/// <summary>
		/// Used when the existing requirement becomes the client of the new relationship, so it
		/// needs write access rather than read access.
		/// </summary>
		public static void AssertCreateClientRelationshipRights(RiaSession session, IElement owner, IElement client)
		{
			owner.AssertCreateAccessKind(session);
			client.AssertWriteAccessKind(session);
		}

		private static EntityId GetMatchingStereoTypeId(RiaSession session, IElement context, IStereoType stereoType, Type elementType)
		{
			return session.GetEntityId(GetMatchingStereoType(session, context, stereoType, elementType));
		}

		/// <summary>
		/// First looks for the matched stereotype's id among the stereotypes the dialog offers,
		/// ignoring the version. If it is absent, the parent stereotypes are matched by name; the
		/// loop does not stop at a match, so the last matching parent wins. When nothing matches,
		/// StereoTypeId is left unchanged.
		/// </summary>
		public static void TrySetMatchingStereoTypeByIdOrName(RiaSession session, IElement context, ElementStateViewData element, IStereoType stereoType, Type type)
		{
			EntityId matchingStereoTypeId = GetMatchingStereoTypeId(session, context, stereoType, type);
			ElementStateStereoTypeViewData selectedStereoType = matchingStereoTypeId != null
				? element.AvailableStereoTypes.Items.FirstOrDefault(st => st.EntityId.EqualsIgnoreVersion(matchingStereoTypeId))
				: null;
			if (selectedStereoType != null)
			{
				element.StereoTypeId = matchingStereoTypeId;
				return;
			}

			foreach (IStereoType parentStereoType in stereoType.GetParentStereoTypes(session))
			{
				ElementStateStereoTypeViewData parentStereoTypeViewData =
				element.AvailableStereoTypes.Items.FirstOrDefault(st => st.Name == parentStereoType.Name);
				if (parentStereoTypeViewData != null)
				{
					element.StereoTypeId = parentStereoTypeViewData.EntityId;
				}
			}
		}

		#region Depend requirement

		/// <summary>
		/// The reverse of the dependent dialog: the requirement read here will depend on the new
		/// requirement, which becomes the server.
		/// </summary>
		public ViewData QueryCreateDependOnRequirementDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Reading source requirement from the first input view data
			Requirement dependentOnRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);

			// no source requirement, so context entity should be a requirement
			if (dependentOnRequirement == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateDependOnRequirementDialogDataInternal(session, dependentOnRequirement, inputViewDatas, filter);
		}

		/// <summary>
		/// The inserted data is expected to create an incoming depends relationship on the new
		/// requirement. Its ClientRequirement is the existing requirement, which seeds the next
		/// dialog.
		/// </summary>
		public ViewData CreateDependOnRequirementAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// get input data
			var inputViewData = inputViewDatas.FirstOrDefault() as RequirementDialogData;
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}
			// Create requirement the other one depends on
			var dependentRequirementEntityId = session.InsertViewData(inputViewData);
			Requirement dependentRequirement = session.QueryEntity<Requirement>(dependentRequirementEntityId);

			Requirement dependOnRequirement = null;
			// Incoming rather than outgoing, because here the new requirement is the one being
			// depended on.
			DependsReqRship dependRelationship = dependentRequirement.IncomingDependsReqRships.FirstOrDefault();

			if (dependRelationship == null)
			{
				throw new Exception("depend relationship was not created");
			}
			dependOnRequirement = dependRelationship.ClientRequirement;
			session.Flush();

			var owner = session.QueryEntity<IElement>(inputViewData.OwnerEntityId);

			//Query new dialog data
			var viewData = QueryCreateDependOnRequirementDialogData(session, dependOnRequirement, owner);
			viewData.Element.StereoTypeId = session.GetEntityId(dependentRequirement.StereoType);

			return viewData;
		}

		public ViewData QueryCreateDependOnRequirementDialogDataForRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementReference = contextEntity as RequirementReference;
			if (requirementReference == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}
			return QueryCreateDependOnRequirementDialogDataInternal(session, requirementReference.Requirement, inputViewDatas, filter);
		}

		/// <summary>
		/// When no package target is selected, the owner falls back to the existing requirement's
		/// own owner, which can still be null.
		/// </summary>
		public ViewData QueryCreateDependOnRequirementDialogDataInternal(RiaSession session, Requirement dependentRequirement, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			//Is a target element selected? (source requirement might have no owner)
			IElement owner = GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>())
							 ?? dependentRequirement.Instance.Owner;

			return QueryCreateDependOnRequirementDialogData(session, dependentRequirement, owner);
		}

		/// <summary>
		/// The existing requirement is placed in Depending and must be writable, since it receives
		/// the client side of the new relationship. Name, content, approach, workload and
		/// stereotype are prefilled from it.
		/// </summary>
		private RequirementDialogData QueryCreateDependOnRequirementDialogData(RiaSession session, Requirement dependentRequirement, IElement owner)
		{
			if (owner != null)
			{
				session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.IncludeThis);
			}
			AssertCreateClientRelationshipRights(session, owner, dependentRequirement.Instance);

			//query InputViewDatas
			RequirementDialogData result = session.InitViewData<RequirementDialogData>(owner ?? dependentRequirement.Instance.Owner);

			RequirementDialogDependingViewData sourceSelectionData = new RequirementDialogDependingViewData();
			sourceSelectionData.SourceRequirement = session.QueryViewData<ReqDialogRequirementViewData>(dependentRequirement);
			result.Depending = new ViewDataCollection<RequirementDialogDependingViewData>(
				new List<RequirementDialogDependingViewData> { sourceSelectionData });
			result.Name = GetNewRequirementName(session, dependentRequirement, session.QueryEntity<IPackage>(result.OwnerEntityId));
			result.Content = dependentRequirement.Content;
			result.ApproachAndReason = dependentRequirement.ApproachAndReason;
			result.PlannedWorkload = dependentRequirement.PlannedWorkload;
			TrySetMatchingStereoTypeByIdOrName(session,
				owner.GetElementContext(session), result.Element, dependentRequirement.StereoType, typeof(Requirement));

			return result;
		}
		#endregion
	}
}
