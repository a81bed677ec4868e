/*
 * Converts Review entities into MultiReviewReviewViewData, saves them, creates new reviews under a
 * parent, and supplies reviews as extra tree children for view data types of other components.
 * CopyFromEntity fills the view data from an existing review, or from the parent alone when no
 * review exists yet. CopyToEntity only persists the entity. CreateEntity attaches a new review to
 * an element or a multi review, unwrapping domain entity wrappers first. The static
 * LoadExtendingEntities is a lazy iterator: it matches the parent view data type name, the
 * extension point name and the parent entity type, then yields each review from that parent's
 * ElementReviews paired with typeof(MultiReviewReviewViewData).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Supplies the Review-specific copy and create hooks of EntityViewDataServiceBase;
	/// LoadExtendingEntities is static and uses no instance state.
	/// </summary>
	public class MultiReviewReviewViewDataService : EntityViewDataServiceBase<MultiReviewReviewViewData, Review>
	{
		/// <summary>
		/// A null sourceEntity means there is no review to read, so only the owner id and a freshly
		/// initialized element state view are set, both taken from parentEntity; depth and filter
		/// are passed through to the nested element state view.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, MultiReviewReviewViewData resultViewData,
			object parentEntity, Review sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The stereotype hierarchy and the reviewer flag are filled here; when the session has
			// no project, CurrentUserIsReviewer is not assigned and keeps its default value.
			if (sourceEntity != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				var project = session.GetProjectOrDefault();
				if (project != null)
				{
					var currentUser = session.GetDatabaseUser();
					// The project user can be null, for example when the database user has no
					// entry in the current project; the flag below then becomes false without
					// scanning the comments.
					var currentProjectUser = currentUser.GetProjectUser(project);
					// True when at least one child review comment names the current project user
					// as reviewer: with three comments and one of them by this user the result is
					// true, and with no comments it is false.
					resultViewData.CurrentUserIsReviewer = currentProjectUser != null && sourceEntity.ChildReviewComments
						                                       .Any(c => c.Reviewer == currentProjectUser);
				}
			}

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only for items at depth 1; deeper levels skip
				// this call.
				if (depth == 1)
				{
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, sourceEntityId);
				}

				resultViewData.Name = sourceEntity.Name;

				// Without a stereotype, StereoTypeId and StereoTypeName are not set and stay at
				// their defaults.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				// The element state view is built by the view data service registered for
				// CurrentElementStateViewData, with the same review, type, depth and filter.
				resultViewData.CurrentElementStateView =
					ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType,
						depth, filter);

				// A review without an owner leaves OwnerEntityId unset.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With neither a review nor a parent, OwnerEntityId stays unset and only the
				// element state view below is filled.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// InitViewData is used instead of QueryViewData because there is no review entity
				// to query; the parent entity is passed in its place.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(
					session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// No field of sourceViewData is copied onto the entity; the method only saves or updates
		/// targetEntity in the session.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Review targetEntity,
			MultiReviewReviewViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The checks run in order, so a parent that is both an IElement and a MultiReview is
		/// linked through ParentElementToReview. A null parent passes neither pattern match and
		/// then reaches parentEntity.GetType(), which throws NullReferenceException.
		/// </summary>
		protected override Review CreateEntity(RiaSession session, object parentEntity)
		{
			Review newEntity = null;
			if (parentEntity is IElement parentElementToReview)
			{
				newEntity = new Review();
				newEntity.ParentElementToReview = parentElementToReview;
			}
			else if (parentEntity is MultiReview parentMultiReview)
			{
				newEntity = new Review();
				newEntity.ParentMultiReview = parentMultiReview;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recursing on the wrapped instance unwraps nested wrappers one level per call
				// until a non-wrapper is reached; if that instance matches none of the branches,
				// the result is null.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Null is returned for any parent type not handled above, and the caller receives no
			// review.
			return newEntity;
		}

		/// <summary>
		/// As an iterator, none of the checks below run until enumeration starts. Every block tests
		/// a different parentViewDataType full name, so at most one block can yield; an unmatched
		/// combination gives an empty sequence. Each pair carries a review and the view data type
		/// the caller builds for it.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
			Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Plain domain entities such as Artifact are matched with a type test, which also
			// accepts subclasses, and then cast directly.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactTreeViewItemData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is Artifact))
			{
				var parentArtifact = (Artifact)parentEntity;
				// Reviews come through GetItems, which is given the collection, its property name
				// and the filter, rather than by enumerating ElementReviews directly.
				foreach (var multiReviewReview in GetItems(session,
					parentArtifact.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is IUseCase))
			{
				// Any type implementing IUseCase passes the test, because the check is against the
				// interface.
				var parentIUseCase = (IUseCase)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentIUseCase.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// Wrapped entities are matched by the exact runtime type name, so a subclass of that
			// wrapper does not match this block. The casts that follow assume the wrapper derives
			// from AbstractDomainEntityWrapper and holds an IDomainElement; if it does not, they
			// throw InvalidCastException.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.SystemRequirementViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				// The reviews belong to the wrapped domain instance, not to the wrapper, so the
				// instance is unwrapped before its ElementReviews are read.
				var parentInstance = (IDomainElement)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas.DocumentViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is Document))
			{
				var parentDocument = (Document)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentDocument.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// Same wrapper pattern as the requirement block: exact type name, then unwrap to
			// IDomainElement.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IDomainElement)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// Test case wrappers follow the same exact-name and unwrap steps as the goal block.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IDomainElement)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// Element groups, packages and products are matched by type test with no unwrapping.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is ElementGroup))
			{
				var parentElementGroup = (ElementGroup)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentElementGroup.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is IPackage))
			{
				var parentIPackage = (IPackage)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentIPackage.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is DirectoryProduct))
			{
				var parentDirectoryProduct = (DirectoryProduct)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentDirectoryProduct.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is FileProduct))
			{
				var parentFileProduct = (FileProduct)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentFileProduct.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// Diagram wrappers are unwrapped to IAbstractDiagram instead of IDomainElement; a
			// wrapped instance that does not implement that interface makes the cast throw
			// InvalidCastException.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// The remaining diagram blocks repeat this exact-name, unwrap and cast sequence, each
			// for its own wrapper type name.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// InternalBlockDiagram has a different full name from BlockDiagram, so each needs its
			// own block despite the shared component.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// The system context diagram is a second diagram type from the goal component, matched
			// separately from GoalDiagram.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName ==
			                                                     "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				var parentInstance = (IAbstractDiagram)parentWrapper.GetInstance();
				foreach (var multiReviewReview in GetItems(session, parentInstance.ElementReviews,
					"ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}

			// State machines are tested against IStateMachine directly, so both the parent entity
			// and the view data name must match before any review is yielded.
			if ((parentViewDataType.FullName ==
			     "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.SystemProcessStateMachineViewData") &&
			    (extensionPointName == "AdditionalChildren") && (parentEntity is IStateMachine))
			{
				var parentIStateMachine = (IStateMachine)parentEntity;
				foreach (var multiReviewReview in GetItems(session,
					parentIStateMachine.ElementReviews, "ElementReviews", filter))
				{
					yield return new KeyValuePair<object, Type>(multiReviewReview,
						typeof(MultiReviewReviewViewData));
				}
			}
		}
	}
}
