/*
 * Maps requirements between their stored entity form and the dialog view data used to show and
 * edit them. Reading goes through CopyFromEntity for a live requirement or CopyFromEntityRevision
 * for a stored revision; both fill the scalar fields, thirteen relationship collections and the
 * element, variation, descriptive-link and history sub-views. A null source means a new
 * requirement, for which CopyFromEntity sets only defaults and parent-based sub-views, and
 * AfterCopyFromEntity adds the parent package's variations. Writing goes through CopyToEntity,
 * which copies the same fields back, saves the requirement and then saves each relationship list;
 * AfterCopyToEntity then adds a package reference for a new requirement. CreateEntity builds the
 * new requirement and hangs it under a package, pattern or element parent.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Binds the dialog view data to both the Requirement entity and its RequirementRevision, so
    /// the same dialog can show either a live requirement or one of its revisions.
    /// </summary>
    public class RequirementDialogDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogData, Requirement, RequirementRevision>
    {
        /// <summary>
        /// Fills the dialog from a live requirement, or prepares an empty dialog when sourceEntity
        /// is null, in which case parentEntity is the intended parent of the new requirement.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementDialogData resultViewData, Object parentEntity, Requirement sourceEntity, Type entityType, int depth
            , IEnumerable<RiaFilter.Filter> filter)
        {
            // Starts empty and is filled only when an existing requirement is loaded; only that
            // branch uses it, to build AdditionalChildren.
            var extendingEntities = new List<KeyValuePair<Object, Type>>();

            if (null != sourceEntity)
            {
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<RequirementDialogData>(session, "AdditionalChildren", sourceEntity, filter).ToList();
            }

            // Element context
            IElement elementContext = null;
            // The element context decides the working-day length below, so it is looked up from
            // the requirement itself or, for a new one, from its parent; a parent that is not an
            // IElement leaves it null.
            if (null != sourceEntity)
            {
                // In case of an existing element, we can retrieve its context
                elementContext = sourceEntity.Instance.GetElementContext(session);
            }
            else
            {
                // In case of a new element, we have to check whether the desired parent is part of a project
                if (parentEntity is IElement element)
                {
                    elementContext = element.GetElementContext(session);
                }
            }

            // Only a Project context supplies its own working time per day; any other context,
            // including null, falls through to the fixed default.
            if (elementContext is Project project)
            {
                resultViewData.TicksPerDay = project.DefaultWorkingTimePerDay;
            }
            else
            {
                // Default of eight hours in .NET ticks of 100 ns: 8 × 3600 s × 10,000,000 ticks/s
                // = 288,000,000,000 ticks.
                resultViewData.TicksPerDay = 8L * 3600 * 10000000;
            }

            var dbUser = session.GetDatabaseUser();
            // Settings are read per database user and keyed by the runtime type of the view data,
            // the same key CopyToEntity uses when writing them back.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());

            if (null != sourceEntity)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only for the top-level load at depth 1; at any
                // other depth null is handed to every collection query below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Name is read from the underlying Instance, while the other scalar fields come
                // straight from the requirement; CopyToEntity writes them back the same way.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.SourceOther = sourceEntity.SourceOther;
                resultViewData.ApproachAndReason = sourceEntity.ApproachAndReason;
                resultViewData.RiskDescription = sourceEntity.RiskDescription;
                resultViewData.RiskEstimation = sourceEntity.RiskEstimation;
                resultViewData.Procedures = sourceEntity.Procedures;
                resultViewData.OtherAcceptanceCriteria = sourceEntity.OtherAcceptanceCriteria;
                resultViewData.RemarksToAcceptance = sourceEntity.RemarksToAcceptance;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;

                // Each relationship collection goes through GetItems with its property name and
                // the filter before being turned into view data; the property name strings must
                // match the collection being passed.
                var satisfiesReqRships = GetItems(session, sourceEntity.SatisfiesReqRship, "SatisfiesReqRship", filter);
                var derivedFromReqRships = GetItems(session, sourceEntity.OutgoingDerivedReqRships, "OutgoingDerivedReqRships", filter);
                var derivingReqRships = GetItems(session, sourceEntity.IncomingDerivedReqRships, "IncomingDerivedReqRships", filter);
                var derivedUseCaseDerivedReqRshps = GetItems(session, sourceEntity.ChildUseCaseDerivedReqRshps, "ChildUseCaseDerivedReqRshps", filter);
                var derivedGoalDerivedReqRshps = GetItems(session, sourceEntity.ChildGoalDeriveReqRshps, "ChildGoalDeriveReqRshps", filter);
                var activityRealizeReqRships = GetItems(session, sourceEntity.ActivityRealizeReqRships, "ActivityRealizeReqRships", filter);
                var containedReqRships = GetItems(session, sourceEntity.OutgoingContainsReqRship, "OutgoingContainsReqRship", filter);
                var containedInReqRships = GetItems(session, sourceEntity.IncomingContainsReqRship, "IncomingContainsReqRship", filter);
                var attachedReqRships = GetItems(session, sourceEntity.ChildRequirementAttachRships, "ChildRequirementAttachRships", filter);
                var dependsOnReqRships = GetItems(session, sourceEntity.OutgoingDependsReqRships, "OutgoingDependsReqRships", filter);
                var dependingReqRships = GetItems(session, sourceEntity.IncomingDependsReqRships, "IncomingDependsReqRships", filter);
                var associatedProjectUsers = GetItems(session, sourceEntity.ChildAssociatedProjectUsers, "ChildAssociatedProjectUsers", filter);
                var derivedMailReqRships = GetItems(session, sourceEntity.ChildMailDerivedReqRshps, "ChildMailDerivedReqRshps", filter);

                // Each view data type pairs with one collection read above; CopyToEntity saves
                // each one back into the same collection, so a new relationship list needs an
                // entry in both places.
                resultViewData.SatisfiedBy = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogSatisfiedByViewData>(session, satisfiesReqRships, depth, filter, grandChildCounts);
                resultViewData.DerivedFrom = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDerivedFromViewData>(session, derivedFromReqRships, depth, filter, grandChildCounts);
                resultViewData.Deriving = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDerivingViewData>(session, derivingReqRships, depth, filter, grandChildCounts);
                resultViewData.ChildUseCaseDerivedReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivedByUseCaseViewData>(session, derivedUseCaseDerivedReqRshps, depth, filter, grandChildCounts);
                resultViewData.ChildGoalDeriveReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivingGoalViewData>(session, derivedGoalDerivedReqRshps, depth, filter, grandChildCounts);
                // Element state, variation and history views are built from the wrapped Instance,
                // while the descriptive-links view is built from the requirement itself.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ActivityRealizeReqRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogRealizedByActivityViewData>(session, activityRealizeReqRships, depth, filter, grandChildCounts);
                resultViewData.Contained = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogContainedViewData>(session, containedReqRships, depth, filter, grandChildCounts);
                resultViewData.ContainedIn = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogContainedInViewData>(session, containedInReqRships, depth, filter, grandChildCounts);
                resultViewData.ChildRequirementAttachRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementAttachRshipViewData>(session, attachedReqRships, depth, filter, grandChildCounts);
                resultViewData.DependsOn = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDependsOnViewData>(session, dependsOnReqRships, depth, filter, grandChildCounts);
                resultViewData.Depending = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDependingViewData>(session, dependingReqRships, depth, filter, grandChildCounts);
                resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<AssociatedProjectUserViewData>(session, associatedProjectUsers, depth, filter, grandChildCounts);
                resultViewData.ChildMailDerivedReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivedByMailViewData>(session, derivedMailReqRships, depth, filter, grandChildCounts);

                resultViewData.RequirementDialogReqDescriptiveLinksView = ViewDataServiceFactory.QueryViewData<RequirementDialogReqDescriptiveLinksViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // Extension entities found above are exposed as generic ViewData children.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);

                // Package takes precedence over ParentAsPattern as the owner; with neither set,
                // OwnerEntityId is left untouched.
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
                // For a new requirement the owner is the intended parent, if one was given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // The sub-views are initialised from the parent rather than queried, so the dialog
                // has them ready to fill; the relationship collections stay unset in this branch.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.RequirementDialogReqDescriptiveLinksView = ViewDataServiceFactory.InitViewData<RequirementDialogReqDescriptiveLinksViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Runs only for a new requirement whose parent is a package, copying each of the package's
        /// variation assets into the dialog so the new requirement starts with the package's
        /// assigned variations; it relies on ElementVariation already being set, as the new-element
        /// branch of CopyFromEntity does.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, RequirementDialogData resultViewData, Object parentEntity, Requirement sourceEntity, Type entityType,
            int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            var context = parentEntity as IPackage;

            if (sourceEntity == null && context != null)
            {
                var variationAssets = new List<VariationAssetViewData>();
                // One view data entry per variation asset; a package with no variation assets
                // yields an empty collection.
                foreach (var va in context.VariationAssets)
                {
                    // Created with no parent and depth 0, then filled by hand with the variation's
                    // id, its name and its variation point's name.
                    var variationAsset = ViewDataServiceFactory.InitViewData<VariationAssetViewData>(session, null, typeof(VariationAsset), 0, filter);
                    variationAsset.VariationId = EntityService.GetEntityId(session, va.Variation);
                    variationAsset.VariationName = va.Variation.Name;
                    variationAsset.VariationPointName = va.Variation.VariationPoint.Name;
                    variationAssets.Add(variationAsset);
                }
                // Replaces any AssignedVariations already on the view data rather than appending
                // to it.
                resultViewData.ElementVariation.AssignedVariations = new ViewDataCollection<VariationAssetViewData>(variationAssets);
            }
        }

        /// <summary>
        /// Writes the dialog into the requirement in a fixed order: identifier generation, dialog
        /// settings, the optional bug-test relationship, scalar fields, sub-views, a save of the
        /// requirement, then the thirteen relationship lists.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, RequirementDialogData sourceViewData)
        {
            // Only a requirement that is not yet persistent gets a generated identifier; it is
            // stored in the view data first so the Identifier copy below writes it into the
            // entity, replacing whatever the dialog sent.
            if (!targetEntity.IsEntityPersistent)
            {
                sourceViewData.Identifier = GenerateIdentifier(session, targetEntity, sourceViewData);
            }

            // Stored under the runtime type of the view data, matching the key used by
            // GetDialogSettings when reading.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            // A relationship to the test is added only when the dialog names one through
            // DerivedFromTestId.
            if (sourceViewData.DerivedFromTestId != null)
            {
                CreateBugTestRship(session, targetEntity, sourceViewData);
            }

            // Mirrors the reads in CopyFromEntity: Name goes to the Instance, the rest to the
            // requirement.
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.SourceOther = sourceViewData.SourceOther;
            targetEntity.ApproachAndReason = sourceViewData.ApproachAndReason;
            targetEntity.RiskDescription = sourceViewData.RiskDescription;
            targetEntity.RiskEstimation = sourceViewData.RiskEstimation;
            targetEntity.Procedures = sourceViewData.Procedures;
            targetEntity.OtherAcceptanceCriteria = sourceViewData.OtherAcceptanceCriteria;
            targetEntity.RemarksToAcceptance = sourceViewData.RemarksToAcceptance;
            targetEntity.Content = sourceViewData.Content;
            targetEntity.PlannedWorkload = sourceViewData.PlannedWorkload;
            targetEntity.IsFixed = sourceViewData.IsFixed;

            // Each sub-view is applied only if the dialog sent it; a null sub-view leaves the
            // matching entity data unchanged. Element and ElementVariation target the Instance,
            // descriptive links the requirement.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.ElementVariation);
            }

            if (sourceViewData.RequirementDialogReqDescriptiveLinksView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.RequirementDialogReqDescriptiveLinksView);
            }

            // The requirement is passed to SaveOrUpdate before any of its owned relationship lists
            // are saved below.
            session.SaveOrUpdate(targetEntity);

            // Each call writes a dialog collection back into the entity collection it was read
            // from; both directions of derived, contains and depends relationships share one
            // entity type but use separate incoming and outgoing collections.
            ViewDataServiceFactory.SaveOwnedEntityList<SatisfiesReqRship, RequirementDialogSatisfiedByViewData>(session, targetEntity, targetEntity.SatisfiesReqRship, sourceViewData.SatisfiedBy);
            ViewDataServiceFactory.SaveOwnedEntityList<DerivedReqRship, RequirementDialogDerivedFromViewData>(session, targetEntity, targetEntity.OutgoingDerivedReqRships, sourceViewData.DerivedFrom);
            ViewDataServiceFactory.SaveOwnedEntityList<DerivedReqRship, RequirementDialogDerivingViewData>(session, targetEntity, targetEntity.IncomingDerivedReqRships, sourceViewData.Deriving);
            ViewDataServiceFactory.SaveOwnedEntityList<UseCaseDerivedReqRshp, DerivedByUseCaseViewData>(session, targetEntity, targetEntity.ChildUseCaseDerivedReqRshps, sourceViewData.ChildUseCaseDerivedReqRshps);
            ViewDataServiceFactory.SaveOwnedEntityList<GoalDerivedReqRshp, DerivingGoalViewData>(session, targetEntity, targetEntity.ChildGoalDeriveReqRshps, sourceViewData.ChildGoalDeriveReqRshps);
            ViewDataServiceFactory.SaveOwnedEntityList<ActivityRealizeReqRship, RequirementDialogRealizedByActivityViewData>(session, targetEntity, targetEntity.ActivityRealizeReqRships, sourceViewData.ActivityRealizeReqRships);
            ViewDataServiceFactory.SaveOwnedEntityList<ContainsReqRship, RequirementDialogContainedViewData>(session, targetEntity, targetEntity.OutgoingContainsReqRship, sourceViewData.Contained);
            ViewDataServiceFactory.SaveOwnedEntityList<ContainsReqRship, RequirementDialogContainedInViewData>(session, targetEntity, targetEntity.IncomingContainsReqRship, sourceViewData.ContainedIn);
            ViewDataServiceFactory.SaveOwnedEntityList<RequirementAttachRship, RequirementAttachRshipViewData>(session, targetEntity, targetEntity.ChildRequirementAttachRships, sourceViewData.ChildRequirementAttachRships);
            ViewDataServiceFactory.SaveOwnedEntityList<DependsReqRship, RequirementDialogDependsOnViewData>(session, targetEntity, targetEntity.OutgoingDependsReqRships, sourceViewData.DependsOn);
            ViewDataServiceFactory.SaveOwnedEntityList<DependsReqRship, RequirementDialogDependingViewData>(session, targetEntity, targetEntity.IncomingDependsReqRships, sourceViewData.Depending);
            ViewDataServiceFactory.SaveOwnedEntityList<AssociatedProjectUser, AssociatedProjectUserViewData>(session, targetEntity, targetEntity.ChildAssociatedProjectUsers, sourceViewData.AssociatedProjectUsers);
            ViewDataServiceFactory.SaveOwnedEntityList<MailDerivedReqRshp, DerivedByMailViewData>(session, targetEntity, targetEntity.ChildMailDerivedReqRshps, sourceViewData.ChildMailDerivedReqRshps);
        }

        /// <summary>
        /// Runs on every write, marking PlannedWorkload as updated whether or not its value
        /// changed, and adds a package reference for a requirement created from the dialog.
        /// </summary>
        protected override void AfterCopyToEntity(RiaSession session, Requirement targetEntity, RequirementDialogData sourceViewData)
        {
            targetEntity.EntityUpdated(nameof(Requirement.PlannedWorkload));

            // create reference that points to this requirement for its parent package when persisting
            if (sourceViewData.EntityId == null && sourceViewData.ParentIdForCreateReference != null)
            {
                // Only when the view data has no EntityId yet and names a parent package is that
                // package loaded by the given id, and its create access is asserted before
                // anything is built.
                var parentPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ParentIdForCreateReference);
                parentPackage.AssertCreateAccessKind(session);

                if (parentPackage != null)
                {
                    // The reference gets an empty name and the global stereotype registered for
                    // RequirementReference, and points at the requirement being saved.
                    var requirementReference = new RequirementReference(session);
                    requirementReference.Name = String.Empty;
                    requirementReference.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
                    requirementReference.Requirement = targetEntity;
                    requirementReference.ParentPackage = parentPackage;
                    // The same package serves as both parent and client of the reference.
                    requirementReference.ClientPackage = parentPackage;

                    session.SaveOrUpdate(requirementReference);
                }
            }
        }

        /// <summary>
        /// Creates the requirement under the given parent; the kind of parent decides which link is
        /// set, and IPackage is tested before Pattern and the general IElement, so the more
        /// specific links win.
        /// </summary>
        protected override Requirement CreateEntity(RiaSession session, Object parentEntity)
        {
            Requirement requirement = null;

            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                requirement = new Requirement(session);
                requirement.Package = package;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                requirement = new Requirement(session);
                requirement.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                // Any other element parent becomes the parent of the requirement's underlying
                // Instance.
                var element = (IElement)parentEntity;
                requirement = new Requirement(session);
                requirement.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper parent is unwrapped and the call repeats on its instance, so a wrapped
                // package, pattern or element is handled like the bare one.
                requirement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Returns null when the parent matches none of the cases above.
            return requirement;
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity: it fills the same scalar fields, relationship
        /// collections and sub-views, but sets no TicksPerDay, dialog settings or owner id, and
        /// does nothing when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogData resultViewData, Object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            var extendingEntities = new List<KeyValuePair<Object, Type>>();

            if (null != sourceEntity)
            {
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<RequirementDialogData>(session, "AdditionalChildren", sourceEntity, filter).ToList();
            }

            // Grand-child counts are keyed by the revision's own entity id and fetched only at
            // depth 1.
            if (null != sourceEntity)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.SourceOther = sourceEntity.SourceOther;
                resultViewData.ApproachAndReason = sourceEntity.ApproachAndReason;
                resultViewData.RiskDescription = sourceEntity.RiskDescription;
                resultViewData.RiskEstimation = sourceEntity.RiskEstimation;
                resultViewData.Procedures = sourceEntity.Procedures;
                resultViewData.OtherAcceptanceCriteria = sourceEntity.OtherAcceptanceCriteria;
                resultViewData.RemarksToAcceptance = sourceEntity.RemarksToAcceptance;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;

                var satisfiesReqRships = GetItems(session, sourceEntity.SatisfiesReqRship, "SatisfiesReqRship", filter);
                var derivedFromReqRships = GetItems(session, sourceEntity.OutgoingDerivedReqRships, "OutgoingDerivedReqRships", filter);
                var derivingReqRships = GetItems(session, sourceEntity.IncomingDerivedReqRships, "IncomingDerivedReqRships", filter);
                var derivedUseCaseDerivedReqRshps = GetItems(session, sourceEntity.ChildUseCaseDerivedReqRshps, "ChildUseCaseDerivedReqRshps", filter);
                var derivedGoalDerivedReqRshps = GetItems(session, sourceEntity.ChildGoalDeriveReqRshps, "ChildGoalDeriveReqRshps", filter);
                var activityRealizeReqRships = GetItems(session, sourceEntity.ActivityRealizeReqRships, "ActivityRealizeReqRships", filter);
                var containedReqRships = GetItems(session, sourceEntity.OutgoingContainsReqRship, "OutgoingContainsReqRship", filter);
                var containedInReqRships = GetItems(session, sourceEntity.IncomingContainsReqRship, "IncomingContainsReqRship", filter);
                var attachedReqRships = GetItems(session, sourceEntity.ChildRequirementAttachRships, "ChildRequirementAttachRships", filter);
                var dependsOnReqRships = GetItems(session, sourceEntity.OutgoingDependsReqRships, "OutgoingDependsReqRships", filter);
                var dependingReqRships = GetItems(session, sourceEntity.IncomingDependsReqRships, "IncomingDependsReqRships", filter);
                var associatedProjectUsers = GetItems(session, sourceEntity.ChildAssociatedProjectUsers, "ChildAssociatedProjectUsers", filter);
                var derivedMailReqRships = GetItems(session, sourceEntity.ChildMailDerivedReqRshps, "ChildMailDerivedReqRshps", filter);

                resultViewData.SatisfiedBy = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogSatisfiedByViewData>(session, satisfiesReqRships, depth, filter, grandChildCounts);
                resultViewData.DerivedFrom = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDerivedFromViewData>(session, derivedFromReqRships, depth, filter, grandChildCounts);
                resultViewData.Deriving = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDerivingViewData>(session, derivingReqRships, depth, filter, grandChildCounts);
                resultViewData.ChildUseCaseDerivedReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivedByUseCaseViewData>(session, derivedUseCaseDerivedReqRshps, depth, filter, grandChildCounts);
                resultViewData.ChildGoalDeriveReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivingGoalViewData>(session, derivedGoalDerivedReqRshps, depth, filter, grandChildCounts);
                // Revision sub-views use the query overloads without an entity type argument.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ActivityRealizeReqRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogRealizedByActivityViewData>(session, activityRealizeReqRships, depth, filter, grandChildCounts);
                resultViewData.Contained = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogContainedViewData>(session, containedReqRships, depth, filter, grandChildCounts);
                resultViewData.ContainedIn = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogContainedInViewData>(session, containedInReqRships, depth, filter, grandChildCounts);
                resultViewData.ChildRequirementAttachRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementAttachRshipViewData>(session, attachedReqRships, depth, filter, grandChildCounts);
                resultViewData.DependsOn = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDependsOnViewData>(session, dependsOnReqRships, depth, filter, grandChildCounts);
                resultViewData.Depending = ViewDataServiceFactory.QueryViewDataCollection<RequirementDialogDependingViewData>(session, dependingReqRships, depth, filter, grandChildCounts);
                resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<AssociatedProjectUserViewData>(session, associatedProjectUsers, depth, filter, grandChildCounts);
                resultViewData.ChildMailDerivedReqRshps = ViewDataServiceFactory.QueryViewDataCollection<DerivedByMailViewData>(session, derivedMailReqRships, depth, filter, grandChildCounts);

                resultViewData.RequirementDialogReqDescriptiveLinksView =
                    ViewDataServiceFactory.QueryViewData<RequirementDialogReqDescriptiveLinksViewData>(session, sourceEntity, depth, filter);

                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);

                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
            }
        }

        /// <summary>
        /// Builds the identifier from the stereotype chosen in the dialog, so Element must already
        /// be set in the view data when a new requirement is saved.
        /// </summary>
        private string GenerateIdentifier(RiaSession session, Requirement requirement, RequirementDialogData sourceViewData)
        {
            var stereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            // The stereotype and the requirement's Instance drive the generated value.
            return IdentifierGeneration.GenerateIdentifier(session, stereotype, requirement.Instance, true);
        }

        /// <summary>
        /// Links the requirement's Instance to the entity named by DerivedFromTestId through a
        /// relationship with the global BugTestRship stereotype, creating it only once.
        /// </summary>
        private void CreateBugTestRship(
            RiaSession session, Requirement contextBug, RequirementDialogData requirementDialog)
        {
            if (requirementDialog.DerivedFromTestId == null)
            {
                throw new InvalidOperationException("DerivedFromTestId must not be null in order to create BugTestRship");
            }

            // The stereotype is looked up by name and used both for the duplicate check and for
            // the new relationship.
            var bugTestRshipStereoType = session.GetGlobalStereoTypeByName("BugTestRship");

            // A duplicate is any server relationship of the Instance with this stereotype whose
            // server id, as a string, equals DerivedFromTestId.Id; saving the dialog twice with
            // the same test therefore adds one relationship only.
            var relationshipToCreateAlreadyExists =
                contextBug.Instance.ServerArtifactRelationships.Any(
                    rship => rship.StereoType.Id == bugTestRshipStereoType.Id
                             && rship.ArtifactRshipServer.Id.ToString() == requirementDialog.DerivedFromTestId.Id);

            if (relationshipToCreateAlreadyExists)
            {
                // relationship already exists. nothing to do
                return;
            }

            // Loads the entity named by DerivedFromTestId, which becomes the server end of the new
            // relationship.
            var goal = EntityService.QueryEntity<ArtifactRelationship>(session, requirementDialog.DerivedFromTestId);

            // The Instance is both parent and client of the relationship, and its identifier is
            // generated from the BugTestRship stereotype for that Instance.
            var derivedFromRship = new ArtifactRelationship
            {
                Name = string.Empty,
                StereoType = bugTestRshipStereoType,
                ArtifactRshipParent = contextBug.Instance,
                ArtifactRshipClient = contextBug.Instance,
                ArtifactRshipServer = goal,
                Identifier = IdentifierGeneration.GenerateIdentifier(
                    session, bugTestRshipStereoType, contextBug.Instance, true)
            };

            // Added to the Instance's servers; CopyToEntity calls this before it saves the
            // requirement.
            contextBug.Instance.AddItemToServers(derivedFromRship);
        }
    }
}
