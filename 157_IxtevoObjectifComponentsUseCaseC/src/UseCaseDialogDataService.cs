/*
 * Converts use case entities and their revisions into the UseCaseDialogData dialog model, and
 * writes that model back into entities. On the read side, CopyFromEntity and
 * CopyFromEntityRevision copy scalar fields and the architecture component, then pass each child
 * collection through GetItems and ViewDataServiceFactory, which builds nested view data at the
 * given depth. With no source entity, CopyFromEntity instead prepares a blank dialog owned by the
 * parent. On the write side, CreateEntity builds, identifies and saves a new use case under a
 * package, pattern, element or wrapped parent, and CopyToEntity writes the edited fields,
 * architecture component, basic flow and owned child lists back. Every call threads the same
 * RiaSession, which supplies the user, stereotypes, persistence and entity ids.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Dialog data service for a use case; the base class is parameterised with the view data type,
    /// the entity type and its revision type, and this class supplies the field mapping in both
    /// directions.
    /// </summary>
    public class UseCaseDialogDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseDialogData, IUseCase, IUseCaseRevision>
    {
        /// <summary>
        /// Fills resultViewData from a live use case, or, when sourceEntity is null, initialises it
        /// for a new use case created under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseDialogData resultViewData,
            object parentEntity, IUseCase sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The basic flow is loaded one level shallower than the other children, clamped at
            // zero: depth 2 gives 1, and depth 1 or 0 gives 0.
            var flowDepth = Math.Max(0, depth - 1);
            // Child collections default to empty lists and are only read from the entity when one
            // exists.
            IEnumerable<UseCaseExtensionPoint> extensionPoints = new List<UseCaseExtensionPoint>();
            if (sourceEntity != null)
            {
                extensionPoints =
                    GetItems(session, sourceEntity.GetExtensionPoints(session), nameof(resultViewData.ExtensionPoints), filter);
            }
            IEnumerable<GoalDerivedUseCaseRshp> childGoalDerivedUseCaseRshps = new List<GoalDerivedUseCaseRshp>();
            if (sourceEntity != null)
            {
                childGoalDerivedUseCaseRshps = GetItems(session, sourceEntity.GetChildGoalDerivedUseCaseRshps(session), nameof(resultViewData.ChildGoalDerivedUseCaseRshps), filter);
            }

            var parent = parentEntity;

            // Extra children are gathered by the factory under the "AdditionalChildren" key, for
            // the UseCaseDialogData type and this entity.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalChildren =
                    ViewDataServiceFactory.LoadExtendingEntities<UseCaseDialogData>(session, "AdditionalChildren",
                        sourceEntity, filter);
            }

            // A diagram parent is replaced by its package, so the owner id and the initial element
            // state of a new use case refer to the package rather than the diagram.
            if (parentEntity is UseCaseDiagram)
            {
                parentEntity = ((UseCaseDiagram)parentEntity).Package;
            }

            // From here parent holds sourceEntity; the only later reader is the BasicFlow
            // initialisation in the branch for a new use case.
            parent = sourceEntity;
            // A new use case starts out fixed, and its short description is prefilled from the
            // global use case stereotype's description template when that template exists. Both
            // values are overwritten below when a source entity is present.
            if (sourceEntity == null)
            {
                resultViewData.IsFixed = true;
                var globalUseCaseStereoType = session.GetGlobalStereoTypeByType(typeof(IUseCase));
                if (globalUseCaseStereoType != null && globalUseCaseStereoType.DescriptionTemplate != null)
                {
                    resultViewData.ShortDescription = globalUseCaseStereoType.DescriptionTemplate.TemplateContent;
                }
            }

            // Dialog settings are looked up for the current database user and the concrete view
            // data type, in both the existing and the new case.
            var user = session.GetDatabaseUser();
            resultViewData.DialogSettings =
                SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are computed only for a top-level load (depth 1); at any other
                // depth null is passed to the collection queries.
                if (depth == 1)
                {
                    var sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Abstract = sourceEntity.Abstract;
                resultViewData.ShortDescription = sourceEntity.ShortDescription;
                resultViewData.PreCondition = sourceEntity.PreCondition;
                resultViewData.SuccessGuarantee = sourceEntity.SuccessGuarantee;
                resultViewData.MinimalGuarantee = sourceEntity.MinimalGuarantee;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;

                // The architecture component id and name stay unset when no component is assigned;
                // CopyToEntity reads a null id as a request to clear the component.
                if (sourceEntity.ArchitectureComponent != null)
                {
                    resultViewData.ArchitectureComponentId =
                        EntityService.GetEntityId(session, sourceEntity.ArchitectureComponent);
                    resultViewData.ArchitectureComponentName = sourceEntity.ArchitectureComponent.Name;
                }

                // Each child list is first passed through GetItems with its property name and the
                // filter, and the result is what gets turned into view data below.
                var childRelationships = GetItems(session,
                    sourceEntity.CommunicatesRelationships,
                    nameof(sourceEntity.CommunicatesRelationships), filter);

                var useCaseStories = GetItems(session,
                    sourceEntity.UseCaseStories,
                    nameof(sourceEntity.UseCaseStories), filter);

                var childUseCaseAttachRships = GetItems(session,
                    sourceEntity.ChildUseCaseAttachRships,
                    nameof(sourceEntity.ChildUseCaseAttachRships), filter);

                resultViewData.ExtensionPoints =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtensionPointViewData>(session,
                        extensionPoints, depth, filter, grandChildCounts);

                resultViewData.ChildGoalDerivedUseCaseRshps =
                    ViewDataServiceFactory.QueryViewDataCollection<DerivingGoalViewData>(session,
                        childGoalDerivedUseCaseRshps, depth, filter, grandChildCounts);

                resultViewData.CommunicatingActors =
                    ViewDataServiceFactory.QueryViewDataCollection<CommunicatingActorViewData>(session, childRelationships,
                        depth, filter, grandChildCounts);
                // Element state and the history view are built from the use case itself, with the
                // entity type and without grandchild counts, unlike the child collections.
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity,
                        entityType, depth, filter);

                resultViewData.UseCaseStories =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseStoryViewData>(session,
                        useCaseStories, depth, filter, grandChildCounts);

                // BasicFlow is left unset when the use case has no basic flow; CopyToEntity treats
                // a null BasicFlow as removing the flow.
                if (sourceEntity.BasicUseCaseFlow != null)
                {
                    resultViewData.BasicFlow =
                        ViewDataServiceFactory.QueryViewData<UseCaseFlowViewData>(session,
                            sourceEntity.BasicUseCaseFlow, flowDepth, filter, grandChildCounts);
                }

                resultViewData.ChildUseCaseAttachRships =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseAttachRshipViewData>(session,
                        childUseCaseAttachRships, depth, filter, grandChildCounts);

                resultViewData.ElementDialogHistoryView =
                    ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType,
                        depth, filter);

                resultViewData.AdditionalChildren =
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session,
                        additionalChildren, depth, filter, grandChildCounts);

                // The owner id is only set when the entity has an owner.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // New use case: the owner id comes from the (possibly diagram-resolved) parent,
                // and is left unset when there is no parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity,
                    entityType, depth, filter);

                // This initialisation receives parent, which holds sourceEntity, while the element
                // state and history view receive parentEntity.
                resultViewData.BasicFlow = ViewDataServiceFactory.InitViewData<UseCaseFlowViewData>(session, parent,
                    flowDepth, filter);

                resultViewData.ElementDialogHistoryView =
                    ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType,
                        depth, filter);
            }
        }

        /// <summary>
        /// Creates the use case under parentEntity, starting with an empty name and the global use
        /// case stereotype. It generates its identifier and saves it. The overload below must
        /// recognise the parent type; otherwise it returns null and there is no entity to
        /// configure.
        /// </summary>
        protected override IUseCase CreateEntity(RiaSession session, object parentEntity, UseCaseDialogData sourceViewData)
        {
            var resultEntity = CreateEntity(session, parentEntity);

            resultEntity.Name = string.Empty;
            resultEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(IUseCase));

            // The identifier is generated from the stereotype chosen in the dialog's Element data,
            // not from the global stereotype assigned above, so sourceViewData.Element must be
            // set.
            resultEntity.Identifier = GenerateIdentifier(session, resultEntity, sourceViewData);

            session.SaveOrUpdate(resultEntity);

            return resultEntity;
        }

        /// <summary>
        /// Writes the edited dialog back into targetEntity. Dialog settings are stored first, then
        /// scalar fields, the architecture component, element state and the basic flow. The entity
        /// is saved before its owned child lists are synchronised.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IUseCase targetEntity, UseCaseDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Abstract = sourceViewData.Abstract;
            targetEntity.ShortDescription = sourceViewData.ShortDescription;
            targetEntity.PreCondition = sourceViewData.PreCondition;
            targetEntity.SuccessGuarantee = sourceViewData.SuccessGuarantee;
            targetEntity.MinimalGuarantee = sourceViewData.MinimalGuarantee;
            targetEntity.PlannedWorkload = sourceViewData.PlannedWorkload;
            targetEntity.IsFixed = sourceViewData.IsFixed;

            // The current component id is null when none is assigned, and is compared with the id
            // sent by the dialog below.
            var archComponentId = targetEntity.ArchitectureComponent == null
                ? null
                : EntityService.GetEntityId(session, targetEntity.ArchitectureComponent);

            // Four cases: no id in the dialog clears the component; a different entity (ignoring
            // version) is loaded by id and assigned; the same entity at the same version is
            // renamed from the dialog and saved; the same entity at another version raises a
            // version conflict for concurrent editing.
            if (sourceViewData.ArchitectureComponentId == null)
            {
                targetEntity.ArchitectureComponent = null;
            }
            else if (!sourceViewData.ArchitectureComponentId.EqualsIgnoreVersion(archComponentId))
            {
                targetEntity.ArchitectureComponent = EntityService.QueryEntity<IPackage>(session, sourceViewData.ArchitectureComponentId);
            }
            else if (archComponentId == sourceViewData.ArchitectureComponentId)
            {
                targetEntity.ArchitectureComponent.Name = sourceViewData.ArchitectureComponentName;
                session.SaveOrUpdate(targetEntity.ArchitectureComponent);
            }
            else
            {
                throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }

            // Element state is applied only when the dialog carries it; a null Element leaves that
            // state unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // A null BasicFlow unlinks the flow from the use case.
            if (sourceViewData.BasicFlow == null)
            {
                targetEntity.BasicUseCaseFlow = null;
            }
            else if (sourceViewData.BasicFlow.IsTransient)
            {
                if (sourceViewData.BasicFlow.OwnerEntityId == null)
                {
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }
                    sourceViewData.BasicFlow.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }

                // The insert returns the new flow's id, which is used to load the persisted flow
                // entity and link it.
                var basicFlowId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.BasicFlow);
                targetEntity.BasicUseCaseFlow = EntityService.QueryEntity<UseCaseFlow>(session, basicFlowId);
            }
            else
            {
                // An existing flow is relinked only when the use case has no flow or points to a
                // different flow id. The flow's own fields are then updated either way.
                if (targetEntity.BasicUseCaseFlow == null ||
                    sourceViewData.BasicFlow.EntityId != EntityService.GetEntityId(session, targetEntity.BasicUseCaseFlow))
                {
                    targetEntity.BasicUseCaseFlow = EntityService.QueryEntity<UseCaseFlow>(session, sourceViewData.BasicFlow.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.BasicFlow);
            }

            // Saving here ensures the target is persisted before the owned lists below are saved
            // against it.
            session.SaveOrUpdate(targetEntity);

            // Each owned list is reconciled against its dialog collection: extension points,
            // goal-derived relationships, communicating actors, stories and attach relationships.
            ViewDataServiceFactory.SaveOwnedEntityList<UseCaseEntityWrappers.UseCaseExtensionPoint, UseCaseExtensionPointViewData>(session,
                targetEntity, targetEntity.GetExtensionPoints(session), sourceViewData.ExtensionPoints);
            ViewDataServiceFactory.SaveOwnedEntityList<UseCaseEntityWrappers.GoalDerivedUseCaseRshp, DerivingGoalViewData>(session, targetEntity, targetEntity.GetChildGoalDerivedUseCaseRshps(session), sourceViewData.ChildGoalDerivedUseCaseRshps);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.CommunicatesRelationships, sourceViewData.CommunicatingActors);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UseCaseStories,
                sourceViewData.UseCaseStories);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildUseCaseAttachRships, sourceViewData.ChildUseCaseAttachRships);
        }

        /// <summary>
        /// Creates an unsaved use case attached according to the parent's type, checked in order:
        /// package as Parent, pattern as ParentAsPattern, element via its owned elements, and a
        /// domain wrapper unwrapped recursively with GetInstance. Any other parent yields null.
        /// </summary>
        protected override IUseCase CreateEntity(RiaSession session, object parentEntity)
        {
            IUseCase newUseCase = null;

            if (parentEntity is IPackage)
            {
                var packageOwner = (IPackage)parentEntity;
                newUseCase = new IUseCase {
                    Parent = packageOwner
                };
            }
            else if (parentEntity is Pattern)
            {
                var patternOwner = (Pattern)parentEntity;
                newUseCase = new IUseCase {
                    ParentAsPattern = patternOwner
                };
            }
            else if (parentEntity is IElement)
            {
                var elementOwner = (IElement)parentEntity;
                newUseCase = new IUseCase();

                elementOwner.AddItemToOwnedElements(newUseCase);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same dispatch, so a wrapper around a
                // package behaves like the package itself.
                newUseCase = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newUseCase;
        }

        /// <summary>
        /// Read-only counterpart of CopyFromEntity for a stored revision. It copies the same fields
        /// and collections, but sets no dialog settings or owner id, and has no branch for a new
        /// use case. A null revision leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseDialogData resultViewData, object parentEntity,
            IUseCaseRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Same depth rule as for live entities: the basic flow is queried at depth minus one,
            // never below zero.
            var flowDepth = Math.Max(0, depth - 1);
            IEnumerable<UseCaseExtensionPointRevision> extensionPoints = new List<UseCaseExtensionPointRevision>();
            if (sourceEntity != null)
            {
                extensionPoints =
                    GetItems(session, sourceEntity.GetExtensionPoints(session), nameof(resultViewData.ExtensionPoints), filter);
            }
            IEnumerable<GoalDerivedUseCaseRshpRevision> childGoalDerivedUseCaseRshps = new List<GoalDerivedUseCaseRshpRevision>();
            if (sourceEntity != null)
            {
                childGoalDerivedUseCaseRshps = GetItems(session, sourceEntity.GetChildGoalDerivedUseCaseRshps(session), nameof(resultViewData.ChildGoalDerivedUseCaseRshps), filter);
            }

            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalChildren =
                    ViewDataServiceFactory.LoadExtendingEntities<UseCaseDialogData>(session, "AdditionalChildren",
                        sourceEntity, filter);
            }

            // As with live entities, grandchild counts are only computed when depth is 1.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                    var sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Abstract = sourceEntity.Abstract;
                resultViewData.ShortDescription = sourceEntity.ShortDescription;
                resultViewData.PreCondition = sourceEntity.PreCondition;
                resultViewData.SuccessGuarantee = sourceEntity.SuccessGuarantee;
                resultViewData.MinimalGuarantee = sourceEntity.MinimalGuarantee;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;

                if (sourceEntity.ArchitectureComponent != null)
                {
                    resultViewData.ArchitectureComponentId =
                        EntityService.GetEntityId(session, sourceEntity.ArchitectureComponent);
                    resultViewData.ArchitectureComponentName = sourceEntity.ArchitectureComponent.Name;
                }

                var childRelationships = GetItems(session,
                    sourceEntity.CommunicatesRelationships,
                    nameof(sourceEntity.CommunicatesRelationships), filter);

                var useCaseStories = GetItems(session,
                    sourceEntity.UseCaseStories,
                    nameof(sourceEntity.UseCaseStories), filter);

                var childUseCaseAttachRships = GetItems(session,
                    sourceEntity.ChildUseCaseAttachRships,
                    nameof(sourceEntity.ChildUseCaseAttachRships), filter);

                resultViewData.ExtensionPoints =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtensionPointViewData>(session,
                        extensionPoints, depth, filter, grandChildCounts);

                resultViewData.ChildGoalDerivedUseCaseRshps =
                    ViewDataServiceFactory.QueryViewDataCollection<DerivingGoalViewData>(session,
                        childGoalDerivedUseCaseRshps, depth, filter, grandChildCounts);

                resultViewData.CommunicatingActors =
                    ViewDataServiceFactory.QueryViewDataCollection<CommunicatingActorViewData>(session, childRelationships,
                        depth, filter, grandChildCounts);

                // Unlike the live-entity path, element state and the history view are queried from
                // the revision without an entity type argument.
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity,
                        depth, filter);

                resultViewData.UseCaseStories =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseStoryViewData>(session,
                        useCaseStories, depth, filter, grandChildCounts);

                // BasicFlow stays unset when the revision has no basic flow.
                if (sourceEntity.BasicUseCaseFlow != null)
                {
                    resultViewData.BasicFlow =
                        ViewDataServiceFactory.QueryViewData<UseCaseFlowViewData>(session,
                            sourceEntity.BasicUseCaseFlow, flowDepth, filter, grandChildCounts);
                }

                resultViewData.ChildUseCaseAttachRships =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseAttachRshipViewData>(session,
                        childUseCaseAttachRships, depth, filter, grandChildCounts);

                resultViewData.ElementDialogHistoryView =
                    ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity,
                        depth, filter);

                resultViewData.AdditionalChildren =
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session,
                        additionalChildren, depth, filter, grandChildCounts);
            }
        }

        /// <summary>
        /// Loads the stereotype selected in the dialog's element data and asks IdentifierGeneration
        /// for an identifier for this use case, passing true as the final argument.
        /// </summary>
        private string GenerateIdentifier(RiaSession session, IUseCase useCase, UseCaseDialogData sourceViewData)
        {
            var stereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            return IdentifierGeneration.GenerateIdentifier(session, stereoType, useCase, true);
        }
    }
}
