/*
 * Handles drag-and-drop commands that link, move, copy or derive requirements. ExecuteCommand maps
 * an operation id string to one public method, and each method gets the session, the drop target
 * as contextEntity and the dropped items as view data. Most methods follow the same path: fetch
 * the global stereotype of the relationship, assert access on the target and on each dropped
 * entity, skip pairs that are already linked, then build the relationship wrapper, save it and
 * request an automatic revision on commit. Context create rights are checked once when the fixed
 * target owns the new links. Otherwise they are re-checked only when a dropped element leaves the
 * cached context. Nearly every method returns null.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// RequirementDragDropService
    /// </summary>
    public class RequirementDragDropService : IModelService
    {
        /// <summary>
        /// Drop file products on requirement
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>returns null</returns>
        public ViewData DropFileProductsOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            //// Get Stereotype of concrete type RequirementAttachRship.
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));

            // Get context requirement
            var targetRequirement = (Requirement)contextEntity;

            // Write access is needed on the requirement because it becomes the owner of each new
            // attachment relationship. Every relationship created by this drop is owned by the
            // same requirement.
            targetRequirement.Instance.AssertWriteAccessKind(session);
            // The create right for the attachment stereotype is asserted once against the
            // requirement's element context, before the loop, so it is not repeated for every
            // dropped file.
            targetRequirement.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, createStereoType);

            // Go over every dropped file
            foreach (var inputViewData in inputViewDatas)
            {
                // Check whether the requirement already refers to the dropped file (only create a new relationship if needed)
                var attachRship = targetRequirement.RequirementAttachRships.FirstOrDefault(rship => rship.FileProduct.Id.ToString() == inputViewData.Id);
                // The duplicate test compares each existing attachment's file product id,
                // converted to a string, with the view data's Id. A file that is already attached
                // therefore creates nothing, and the file entity is never loaded.
                if (null == attachRship)
                {
                    // Get file product wrapper
                    var fileProductToDrop = session.QueryEntity<FileProduct>(inputViewData.EntityId);
                    // Only read access is demanded on the file product. It is referenced by the
                    // new relationship and is not changed.
                    fileProductToDrop.AssertReadAccessKind(session);

                    // Create new relationship
                    var requirementAttachRship = new RequirementAttachRship(session);
                    // The owner is the target requirement, which matches the write check made on
                    // it before the loop.
                    requirementAttachRship.SetOwnerWrapper(targetRequirement);
                    requirementAttachRship.Requirement = targetRequirement;
                    requirementAttachRship.FileProduct = fileProductToDrop;
                    // Relationships are created with an empty name. The stereotype fetched at the
                    // top is what marks the link as a requirement attachment.
                    requirementAttachRship.Name = string.Empty;
                    requirementAttachRship.StereoType = createStereoType;

                    // The relationship is saved before the revision request. The request is made
                    // once per created relationship and takes effect when the transaction commits.
                    session.SaveOrUpdate(requirementAttachRship);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetRequirement); 
                }
            }

            // This command never produces view data for the caller.
            return null;
        }

        /// <summary>
        /// The execute command method which calls the service method that is specified by the operation identifier.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="session">The Session</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The view data, maybe empty but not null</param>
        /// <param name="filter">The filter maybe empty but not null</param>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Starts as null so that each branch only has to assign it. Every branch forwards the
            // session, context, view data and filter unchanged.
            ViewData _result = null;
            // Operation ids are matched by exact, case-sensitive string comparison. Any string not
            // listed here ends in the final else and throws.
            if (operationId == "DropFileProductsOnRequirement")
            {
                _result = DropFileProductsOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnRequirementForDeriveRelationship")
            {
                _result = DropRequirementsOnRequirementForDeriveRelationship(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnRequirementForContainRelationship")
            {
                _result = DropRequirementsOnRequirementForContainRelationship(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropGoalsOnRequirement")
            {
                _result = DropGoalsOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnGoal")
            {
                _result = DropRequirementsOnGoal(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnUseCase")
            {
                _result = DropRequirementsOnUseCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropUseCasesOnRequirement")
            {
                _result = DropUseCasesOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnRequirementForDependsRelationship")
            {
                _result = DropRequirementsOnRequirementForDependsRelationship(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnPackageCreateReference")
            {
                _result = DropRequirementsOnPackageCreateReference(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MoveRequirementReferences")
            {
                _result = MoveRequirementReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyRequirementReferences")
            {
                _result = CopyRequirementReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnPackageCreateVariant")
            {
                _result = DropRequirementsOnPackageCreateVariant(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MoveRequirements")
            {
                _result = MoveRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyRequirements")
            {
                _result = CopyRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetRequirementOfReference")
            {
                // This is one of the few branches whose result is not null: it yields the view
                // data of the requirement behind a reference.
                _result = GetRequirementOfReference(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropProjectUsersOnRequirement")
            {
                _result = DropProjectUsersOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnProjectUser")
            {
                _result = DropRequirementsOnProjectUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateMultipleDerivedRequirements")
            {
                // This branch can return an OutputMessageViewData when several requirements were
                // dropped. See CreateMultipleDerivedRequirements.
                _result = CreateMultipleDerivedRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // An unknown id throws a plain System.Exception that names the id, so an unmatched
                // command is not silently treated as a null result.
                throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // The result holds whatever the chosen method returned, which is null for most
            // operations.
            return _result;
        }

        /// <summary>
        /// Drops the requirements on requirement for derive relationship.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        public ViewData DropRequirementsOnRequirementForDeriveRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get Stereotype of concrete type DerivedReqRship.
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(DerivedReqRship));

            // Get context requirement
            var targetRequirement = (Requirement)contextEntity;
            // Only read access is needed on the drop target. Each new derive relationship is owned
            // by the dropped source requirement, and write access on that source is checked inside
            // the loop.
            targetRequirement.Instance.AssertReadAccessKind(session);

            // Cache required stereotype of target, so we don't get a stale exception
            IElement currentContext = null;

            // Go over every dropped requirement
            foreach (var inputViewData in inputViewDatas)
            {
                // Either there is already a derive relation or no relation at all 
                var alreadyDerived = targetRequirement.IncomingDerivedReqRships.Any(derivedReqRship => derivedReqRship.SourceRequirement.Id.ToString() == inputViewData.Id);

                //// If there is no relation yet, create a new one
                if (!alreadyDerived)
                {
                    // Get wrapper for the source requirement
                    var requirementSource = session.QueryEntity<Requirement>(inputViewData.EntityId);
                    // Write access is checked on every source because each source becomes the
                    // owner of its own relationship.
                    requirementSource.Instance.AssertWriteAccessKind(session);

                    // Minor speed incrase instead of getting element context every time
                    if (currentContext == null || !requirementSource.Instance.HierarchicalOwnerId.StartsWith(currentContext.HierarchicalOwnerId))
                    {
                        // Check context for created relation
                        currentContext = requirementSource.Instance.GetElementContext(session);
                        // The cached context is replaced, and the create right checked again, only
                        // when the source's HierarchicalOwnerId does not start with the cached
                        // context's id. For example, with a cached id of "12/40", a source owned
                        // under "12/40/7" reuses the cache, while one under "12/55" loads and
                        // checks its own context.
                        currentContext.AssertStereoTypeHasCreateAccessKind(session, createStereoType);
                    }

                    // Create new relation
                    var derivedReqRship = new DerivedReqRship(session);
                    // The relationship is stored under the source requirement and points from the
                    // dropped source to the drop target. This matches the IncomingDerivedReqRships
                    // check above.
                    derivedReqRship.SetOwnerWrapper(requirementSource);
                    derivedReqRship.TargetRequirement = targetRequirement;
                    derivedReqRship.SourceRequirement = requirementSource;
                    derivedReqRship.Name = string.Empty;
                    derivedReqRship.StereoType = createStereoType;
                    session.SaveOrUpdate(derivedReqRship);
                    // The revision is requested for the source, which is the side that owns the
                    // new relationship, not for the drop target.
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirementSource);
                }
            }

            // No view data is returned, whether or not any relationship was created.
            return null;
        }

        /// <summary>
        /// Drop Rquirements On Requirement For Contain Relationship
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>returns null</returns>
        public ViewData DropRequirementsOnRequirementForContainRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ////Get Stereotype of concrete type ContainsReqRship.
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(ContainsReqRship));

            //// Get context requirement
            var targetRequirement = (Requirement)contextEntity;
            // Here the drop target owns every new relationship. Its write access and the create
            // right in its context are therefore asserted once, before the loop.
            targetRequirement.Instance.AssertWriteAccessKind(session);
            targetRequirement.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, createStereoType);

            // For each dropped requirement, an outgoing contains relationship from the target is
            // created, unless one to that requirement already exists. Ids are compared as strings.
            foreach (var inputViewData in inputViewDatas)
            {
                //// Either there is already a contain relation or no relation at all 
                var alreadyContain = targetRequirement.OutgoingContainsReqRship.Any(containsReqRship => containsReqRship.TargetRequirement.Id.ToString() == inputViewData.Id);

                //// If there is no relation yet, create a new one
                if (!alreadyContain)
                {
                    //// Get wrapper for the target requirement
                    var requirement = session.QueryEntity<Requirement>(inputViewData.EntityId);
                    // The contained requirement needs only read access, because it is referenced
                    // and not changed.
                    requirement.Instance.AssertReadAccessKind(session);

                    //// Create new relation
                    var containsReqRship = new ContainsReqRship(session);
                    // Source is the drop target and target is the dropped requirement, the reverse
                    // of the derive drop. This matches the OutgoingContainsReqRship duplicate
                    // check.
                    containsReqRship.SetOwnerWrapper(targetRequirement);
                    containsReqRship.TargetRequirement = requirement;
                    containsReqRship.SourceRequirement = targetRequirement;
                    containsReqRship.Name = string.Empty;
                    containsReqRship.StereoType = createStereoType;
                    session.SaveOrUpdate(containsReqRship);
                    // The revision is requested for the drop target, which owns every relationship
                    // made in this loop.
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetRequirement);
                }
            }

            // Always returns null, even when every dropped requirement was already contained.
            return null;
        }

        /// <summary>
        /// Dropping Requirements On Requirement For DependsRelationship
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        public ViewData DropRequirementsOnRequirementForDependsRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get Stereotype of concrete type dependsReqRship.
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(DependsReqRship));

            // Read-Check automatically on insert
            var serverRequirement = (Requirement)contextEntity;
            // Read access on the server requirement is enough. The client requirements receive and
            // own the new relationships, and their write access is checked one by one.
            serverRequirement.Instance.AssertReadAccessKind(session);

            // Holds the last context whose create right was asserted. It starts as null so that
            // the first client always triggers a check.
            IElement currentContext = null;

            // Go through all viewData
            foreach (var inputViewData in inputViewDatas)
            {
                // A client that already depends on this server is found among the server's
                // incoming relationships by comparing the client's id, as a string, with the view
                // data's Id.
                var alreadyDepends = serverRequirement.IncomingDependsReqRships
                    .Any(dependsReqRship => dependsReqRship
                        .ClientRequirement.Id.ToString() == inputViewData.Id);

                // Existing dependencies are skipped before the client is loaded, so duplicates
                // cost no query and need no write right.
                if (alreadyDepends)
                {
                    continue;
                }

                // The client is loaded by EntityId. The duplicate test above used the view data's
                // Id instead.
                var clientRequirement = session.QueryEntity<Requirement>(inputViewData.EntityId);

                // Write access is checked on the client because it becomes the owner of the
                // relationship.
                clientRequirement.Instance.AssertWriteAccessKind(session);

                // The same prefix test on HierarchicalOwnerId as in the derive drop. Clients under
                // the cached context skip the lookup and the create check.
                if (currentContext == null || !clientRequirement.Instance.HierarchicalOwnerId.StartsWith(currentContext.HierarchicalOwnerId))
                {
                    currentContext = clientRequirement.Instance.GetElementContext(session);
                    // The create right for the depends stereotype is checked in each newly loaded
                    // context.
                    currentContext.AssertStereoTypeHasCreateAccessKind(session, createStereoType);
                }

                var dependsReqRship = new DependsReqRship(session);

                // The client owns the relationship, which runs from the client to the server given
                // as the drop target.
                dependsReqRship.SetOwnerWrapper(clientRequirement);

                dependsReqRship.ClientRequirement = clientRequirement;
                dependsReqRship.ServerRequirement = serverRequirement;
                dependsReqRship.Name = string.Empty;
                dependsReqRship.StereoType = createStereoType;

                session.SaveOrUpdate(dependsReqRship);
                // The revision is requested for the client, the side that received the new
                // relationship.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, clientRequirement);
            }

            // This command never returns view data.
            return null;
        }

        /// <summary>
        /// Drop Goals On Requirement.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>returns null.</returns>
        public ViewData DropGoalsOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the Stereotype of concrete type GoalDerivedReqRshp.
            var createStereotype = session.GetGlobalStereoTypeByType(typeof(GoalDerivedReqRshp));

            // Get context and check rights for creating the stereotype newly
            var targetOperand = (Requirement)contextEntity;
            // The requirement owns every new goal relationship, so its write access is asserted
            // here once.
            targetOperand.Instance.AssertWriteAccessKind(session);
            // The create right for the goal-derived stereotype is checked once in the
            // requirement's context, before any goal is processed.
            targetOperand.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, createStereotype);

            // The duplicate test runs on the requirement's existing goal relationships before the
            // goal is loaded. A goal that is already linked is never queried. Ids are compared as
            // strings.
            foreach (var inputViewData in inputViewDatas)
            {
                // Check only for relation to the same goal, because there can be more than one relation between requirement and a requirementtype
                var alreadyDerived = targetOperand.GoalDeriveReqRshps.Any(goalDerivedReqRshp => goalDerivedReqRshp.Goal.CastToIElement().Id.ToString() == inputViewData.Id);

                // Only goals without a relationship to this requirement go on to be loaded and
                // linked.
                if (!alreadyDerived)
                {
                    // Load the dropped goal element
                    var referenceTarget = session.QueryEntity<IDomainElement>(inputViewData.EntityId);

                    // Check access for the rship
                    referenceTarget.AssertReadAccessKind(session);

                    // Create goal derived relationship
                    var realizeClassReqRship = new GoalDerivedReqRshp(session);
                    // The owner and the Requirement side are both the drop target.
                    realizeClassReqRship.SetOwnerWrapper(targetOperand);
                    realizeClassReqRship.Requirement = targetOperand;
                    // A wrapper instance for the goal's subtype is fetched by SubtypeName. The
                    // next line then sets ServerElement on the relationship's Instance to the
                    // loaded goal element.
                    realizeClassReqRship.Goal = session.GetWrapperInstance(referenceTarget.SubtypeName);
                    realizeClassReqRship.Instance.ServerElement = referenceTarget;
                    realizeClassReqRship.Name = string.Empty;
                    // The relationship is tagged with the goal-derived stereotype that was checked
                    // before the loop.
                    realizeClassReqRship.StereoType = createStereotype;
                    session.SaveOrUpdate(realizeClassReqRship);
                    // One revision request is made for the requirement per created relationship.
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetOperand); 
                }
            }

            // Always null. The caller gets no message about goals that were skipped.
            return null;
        }

        /// <summary>
        /// Drop Requirements On Goal.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>returns null.</returns>
        public ViewData DropRequirementsOnGoal(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the Stereotype of concrete type GoalDerivedReqRshp.
            var createStereotype = session.GetGlobalStereoTypeByType(typeof(GoalDerivedReqRshp));

            // Get context and check rights for creating the stereotype newly
            var contextGoalEntityWrapper = (IDomainEntityWrapper)contextEntity;
            // The context arrives as a general entity wrapper. Casting it to an element gives the
            // id used in the duplicate test and the object for the read check.
            var targetGoalElement = contextGoalEntityWrapper.CastToIElement();
            // Read access on the goal is enough because each dropped requirement owns its
            // relationship.
            targetGoalElement.AssertReadAccessKind(session);

            // Caches the context whose create right was last asserted. It starts as null so that
            // the first requirement is always checked.
            IElement lastContext = null;

            // Unlike the goal-to-requirement drop, each requirement is loaded before the duplicate
            // test, because existing links are read from the requirement's side. Ids are compared
            // as numbers here, not as strings.
            foreach (var inputViewData in inputViewDatas)
            {
                // Load referenceTarget Requirement from view data
                var referenceTarget = session.QueryEntity<Requirement>(inputViewData.EntityId);

                // Check only for relation to the same goal, because there can be more than one relation between requirement and a requirementtype
                var alreadyDerived = referenceTarget.GoalDeriveReqRshps.Any(goalDerivedReqRshp => goalDerivedReqRshp.Goal.CastToIElement().Id == targetGoalElement.Id);

                // A requirement that already derives from this goal is skipped without any write
                // check.
                if (alreadyDerived)
                {
                    continue;
                }

                // Write access is checked on the requirement because it becomes the owner.
                referenceTarget.Instance.AssertWriteAccessKind(session);
                // The create right is re-checked only when the requirement's HierarchicalOwnerId
                // is not under the cached context's id.
                if (lastContext == null || !referenceTarget.Instance.HierarchicalOwnerId.StartsWith(lastContext.HierarchicalOwnerId))
                {
                    lastContext = referenceTarget.Instance.GetElementContext(session);
                    lastContext.AssertStereoTypeHasCreateAccessKind(session, createStereotype);
                }

                // Create goal derived relationship
                var goalDerivedReqRshp = new GoalDerivedReqRshp(session);
                // Both ends are set before the owner. The owner is the dropped requirement, whose
                // write access was asserted above.
                goalDerivedReqRshp.Requirement = referenceTarget;
                goalDerivedReqRshp.Goal = contextGoalEntityWrapper;
                goalDerivedReqRshp.SetOwnerWrapper(referenceTarget);
                goalDerivedReqRshp.Name = string.Empty;
                goalDerivedReqRshp.StereoType = createStereotype;
                session.SaveOrUpdate(goalDerivedReqRshp);
                // The revision is requested for the requirement that received the link.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, referenceTarget);
            }

            // Returns null in every case.
            return null;
        }

        /// <summary>
        /// Drop use cases on requirements.
        /// </summary>
        /// <param name="session">The riaSession object.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">Dragged list views.</param>
        /// <param name="filter">The filter</param>
        /// <returns>null</returns>
        public ViewData DropUseCasesOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the Stereotype of concrete type UseCaseDerivedReqRshp.
            var createStereotype = session.GetGlobalStereoTypeByType(typeof(UseCaseDerivedReqRshp));

            // Get context requirement
            var targetRequirement = (Requirement)contextEntity;
            // The target requirement owns every new use-case relationship, so its write access and
            // the create right in its context are checked once.
            targetRequirement.Instance.AssertWriteAccessKind(session);
            targetRequirement.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, createStereotype);

            // A use case already linked to this requirement is skipped, based on a string
            // comparison of the use case id with the view data's Id.
            foreach (var inputViewData in inputViewDatas)
            {
                // Check whether the use case is already refered by the target requirement
                var alreadyDerived = targetRequirement.UseCaseDerivedReqRshp.Any(useCaseDerivedReqRshp => useCaseDerivedReqRshp.UseCase.Id.ToString() == inputViewData.Id);

                // If no relation exists, create a new one
                if (!alreadyDerived)
                {
                    // Get use case wrapper
                    var useCase = session.QueryEntity<IUseCase>(inputViewData.EntityId);
                    // Only read access is needed on the use case, even though its planned workload
                    // may be recalculated after the link is saved.
                    useCase.AssertReadAccessKind(session);

                    // Create new relationship
                    var useCaseDerivedReqRship = new UseCaseDerivedReqRshp(session);
                    // The requirement is both the Requirement end and the owner of the
                    // relationship.
                    useCaseDerivedReqRship.Requirement = targetRequirement;
                    useCaseDerivedReqRship.UseCase = useCase;
                    useCaseDerivedReqRship.SetOwnerWrapper(targetRequirement);
                    useCaseDerivedReqRship.Name = string.Empty;
                    useCaseDerivedReqRship.StereoType = createStereotype;
                    // The relationship is saved before the use case's workload is recomputed from
                    // its derived relationships.
                    session.SaveOrUpdate(useCaseDerivedReqRship);

                    // Update the use case's planned workload, if necessary
                    this.UpdateUseCasePlannedWorkload(session, useCaseDerivedReqRship.UseCase);
                    // The revision request follows the workload update, once per created
                    // relationship.
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetRequirement);
                }
            }

            // Always returns null.
            return null;
        }

        /// <summary>
        /// Drop requirements on use case.
        /// </summary>
        /// <param name="session">The riaSession object.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">Dragged list views.</param>
        /// <param name="filter">The filter</param>
        /// <returns>null</returns>
        public ViewData DropRequirementsOnUseCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the Stereotype of concrete type UseCaseDerivedReqRshp.
            var createStereotype = session.GetGlobalStereoTypeByType(typeof(UseCaseDerivedReqRshp));

            // Get context use case
            var targetUseCase = (IUseCase)contextEntity;
            // Read access on the use case is enough here, because each dropped requirement owns
            // its relationship.
            targetUseCase.AssertReadAccessKind(session);

            // Caches the last asserted context. It starts as null so that the first requirement is
            // always checked.
            IElement currentContext = null;
            // Each requirement is loaded first, because existing links are read from the
            // requirement's side. Use case ids are compared as values, not as strings.
            foreach (var inputViewData in inputViewDatas)
            {
                // Load requirement wrapper
                var requirement = session.QueryEntity<Requirement>(inputViewData.EntityId);

                // Check whether the target requirement is already refered by the use case
                var alreadyDerived = requirement.UseCaseDerivedReqRshp.Any(useCaseDerivedReqRshp => useCaseDerivedReqRshp.UseCase.Id == targetUseCase.Id);

                // If no relation exists, create a new one
                if (!alreadyDerived)
                {
                    // Minor speed incrase instead of getting element context every time
                    requirement.Instance.AssertWriteAccessKind(session);
                    // The create right is re-checked only when the requirement's
                    // HierarchicalOwnerId leaves the cached context.
                    if (currentContext == null || !requirement.Instance.HierarchicalOwnerId.StartsWith(currentContext.HierarchicalOwnerId))
                    {
                        currentContext = requirement.Instance.GetElementContext(session);
                        currentContext.AssertStereoTypeHasCreateAccessKind(session, createStereotype);
                    }

                    // Create new relationship
                    var useCaseDerivedReqRship = new UseCaseDerivedReqRshp(session);
                    // The requirement owns the new relationship, and the drop-target use case is
                    // the other end.
                    useCaseDerivedReqRship.Requirement = requirement;
                    useCaseDerivedReqRship.UseCase = targetUseCase;
                    useCaseDerivedReqRship.SetOwnerWrapper(requirement);
                    useCaseDerivedReqRship.Name = string.Empty;
                    useCaseDerivedReqRship.StereoType = createStereotype;
                    session.SaveOrUpdate(useCaseDerivedReqRship);
                    // The revision is requested for the requirement that received the link.
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement); 
                }
            }

            // Update the use case's planned workload, if necessary
            this.UpdateUseCasePlannedWorkload(session, targetUseCase);
            // The workload update above runs once for the target use case, after the whole loop
            // and even when every requirement was skipped.
            return null;
        }

        #region private
        /// <summary>
        /// Updates the planned workload of a use case, if it is not fixed.
        /// </summary>
        /// <param name="session">The riaSession object.</param>
        /// <param name="useCase">The use case.</param>
        private void UpdateUseCasePlannedWorkload(RiaSession session, IUseCase useCase)
        {
            // A fixed use case keeps its value only while that value is positive. A fixed use case
            // with zero or less planned workload is still recalculated.
            if (useCase.IsFixed && useCase.PlannedWorkload > 0)
            {
                return;
            }

            // Fetches all relationships that link requirements to this use case, including any
            // saved just before this call.
            var useCaseDerivedReqRshps = useCase.GetUseCaseDerivedReqRshp(session);

            // With no linked requirements, the stored workload is left as it is rather than set to
            // zero.
            if (!useCaseDerivedReqRshps.Any())
            {
                return;
            }

            // Adds up the accumulated planned workload of each linked requirement, each computed
            // with a new empty list of longs. For example, two linked requirements accumulating 3
            // and 5 give 8.
            var workload = useCaseDerivedReqRshps.Sum(derivedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(derivedRshp.Requirement, new List<long>()));

            // The use case is written only when the sum differs from the stored value, so an
            // unchanged total causes no update.
            if (useCase.PlannedWorkload != workload)
            {
                // This branch is reached only for a fixed use case whose workload was zero or
                // less. The flag is cleared before the new value is stored.
                if (useCase.IsFixed)
                {
                    useCase.IsFixed = false;
                }

                // The stored planned workload is replaced by the computed sum.
                useCase.PlannedWorkload = workload;
            }
        }
        #endregion

        #region CreateRequirementReference
        /// <summary>
        /// Drops the requirements on package to create a requirement reference.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        public ViewData DropRequirementsOnPackageCreateReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context is cast directly to a package, so any other context type throws an
            // InvalidCastException here.
            var target = (IPackage)contextEntity;
            // The package's element context is where the reference stereotype's create right is
            // checked.
            var context = target.GetElementContext();
            // The global stereotype for requirement references is used for the access check.
            var refType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));

            // Create access on the package and the create right for references in its context are
            // both asserted before any reference is written.
            target.AssertCreateAccessKind(session);
            context.AssertStereoTypeHasCreateAccessKind(session, refType);

            // Create the reference for every inputViewData which is not already in the target package
            foreach (var viewData in inputViewDatas)
            {
                // The dropped requirement is loaded before the duplicate test, because that test
                // compares requirement ids.
                var requirement = session.QueryEntity<Requirement>(viewData.EntityId);
                // The package's references are fetched again for every dropped requirement. A
                // requirement that is already referenced in the target is skipped, so each package
                // holds at most one reference per requirement from this drop.
                if (target.GetRequirementReferences(session).Any(rref => rref.Requirement.Id == requirement.Id))
                {
                    // reference to this requirement already exists in this package => do nothing
                    continue;
                }

                // Client package and parent package are both set to the drop target.
                var requirementReference = new RequirementReference(session);
                requirementReference.ClientPackage = target;
                requirementReference.ParentPackage = target;
                requirementReference.Requirement = requirement;
                requirementReference.Name = string.Empty;
                // The stereotype is fetched again for each reference. It is the same type that
                // refType holds.
                requirementReference.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
                // Each new reference is saved on its own. No revision is requested for references.
                session.SaveOrUpdate(requirementReference);
            }

            // Returns null regardless of how many references were created.
            return null;
        }

        /// <summary>
        /// Moves the RequirementReference connected to the dragged ViewData-entities into the targetpackage
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="contextEntity">the target to the drag and drop</param>
        /// <param name="inputViewDatas">the ViewDatas dragged and dropped</param>
        /// <param name="filter">filter</param>
        /// <returns>always null.</returns>
        public ViewData MoveRequirementReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null target throws straight away, before any access check.
            if (contextEntity == null)
            {
                throw new System.ArgumentNullException("contextEntity");
            }

            if (inputViewDatas == null)
            {
                // A null sequence throws. An empty one passes and moves nothing.
                throw new System.ArgumentException("movedViewData");
            }

            var targetPackage = contextEntity as IPackage;
            // Create access is demanded on the target package, because the moved references become
            // its children.
            targetPackage.AssertCreateAccessKind(session);

            // All references are loaded into a list first, so the loop works on a fixed set while
            // deletions and re-parenting change package contents.
            var movedElements = inputViewDatas.Select(vd => session.QueryEntity<RequirementReference>(vd.EntityId)).ToList();
            foreach (var movedElement in movedElements)
            {
                // Write access is needed on each reference, since it is either deleted or
                // re-parented.
                movedElement.Instance.AssertWriteAccessKind(session);

                // If the target already holds another reference to the same requirement, the moved
                // one is deleted instead of re-parented. The id inequality keeps a reference that
                // is already in the target from matching itself.
                if (targetPackage.GetRequirementReferences(session).Any(rref => rref.Requirement.Id == movedElement.Requirement.Id && rref.Id != movedElement.Id))
                {
                    // Deletion keeps the target at one reference per requirement. The reference's
                    // old package loses it either way.
                    session.Delete(movedElement);
                    continue;
                }

                // Re-parenting is left to DragDropService.SetParent with the target package as the
                // new parent.
                DragDropService.SetParent(session, targetPackage, movedElement.Instance);
            }

            // Returns null after every reference is either moved or deleted.
            return null;
        }

        /// <summary>
        /// Copies the RequirementReferences passed with the inputViewDatas-parameter to the package in contextEntity
        /// New RequirementReference-instances are created in this process
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="contextEntity">the target to the drag and drop</param>
        /// <param name="inputViewDatas">the ViewDatas dragged and dropped</param>
        /// <param name="filter">filter</param>
        /// <returns>always null.</returns>
        public ViewData CopyRequirementReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both arguments are checked for null before any access check or query.
            if (contextEntity == null)
            {
                throw new System.ArgumentNullException("contextEntity", "Parameter cannot be null.");
            }

            if (inputViewDatas == null)
            {
                // An empty sequence passes and copies nothing.
                throw new System.ArgumentNullException("entitiesToCopy", "Parameter cannot be null.");
            }

            var targetPackage = contextEntity as IPackage;
            // Create access on the target package is asserted once, before the loop.
            targetPackage.AssertCreateAccessKind(session);

            var requirementReferenceStereotype = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
            // The create right for the reference stereotype is checked in the package's context,
            // and the same stereotype is then used for every copy.
            targetPackage.GetElementContext().AssertStereoTypeHasCreateAccessKind(session, requirementReferenceStereotype);

            foreach (var viewData in inputViewDatas)
            {
                // Each dropped item must be an existing requirement reference.
                var sourceRequirementReference = session.QueryEntity<RequirementReference>(viewData.EntityId);

                if (sourceRequirementReference == null)
                {
                    // A missing reference throws, which stops the loop.
                    throw new System.ArgumentException("RequirementReference not found.");
                }

                // only if package does not already have a reference to this requirement
                if (targetPackage == null || !targetPackage.GetRequirementReferences(session).Any(rref => rref.Requirement.Id == sourceRequirementReference.Requirement.Id))
                {
                    // A new reference is created for the same requirement. The source reference
                    // stays in its own package.
                    var copy = new RequirementReference(session);
                    copy.ClientPackage = targetPackage;
                    copy.ParentPackage = targetPackage;
                    copy.Requirement = sourceRequirementReference.Requirement;
                    copy.Name = string.Empty;
                    copy.StereoType = requirementReferenceStereotype;
                    // Each copy is saved without a revision request.
                    session.SaveOrUpdate(copy);
                }
            }

            // Returns null in every case.
            return null;
        }
        #endregion

        #region CreateRequirementVariant
        /// <summary>
        /// Creates a new requirement variant for the dragged requirement.
        /// </summary>
        /// <param name="session">The session object.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>always null.</returns>
        public ViewData DropRequirementsOnPackageCreateVariant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Any element is accepted as the target, not only a package. A null context, or one
            // that is not an element, throws ArgumentNullException.
            var targetPackage = contextEntity as IElement;
            if (targetPackage == null)
            {
                throw new System.ArgumentNullException("contextEntity", "Parameter cannot be null.");
            }

            // Only EntityContextViewData items are used, and any other view data in the drop is
            // ignored.
            var contextViewDatas = inputViewDatas.OfType<EntityContextViewData>();

            var replicationService = new ReplicationService();
            // The target's entity id is computed once and reused as the selected owner for every
            // variant.
            var selectedElementId = session.GetEntityId(targetPackage);
            foreach (var contextViewData in contextViewDatas)
            {
                // Each dropped requirement is loaded by its EntityId.
                var requirement = session.QueryEntity<Requirement>(contextViewData.EntityId);

                if (requirement == null)
                {
                    // A requirement that can no longer be loaded throws an entity version
                    // conflict.
                    throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
                }

                // The replication service supplies its own owner dialog data, requested with empty
                // view data and filters. It is then filled in below and passed back to
                // CreateVariant.
                var selectVariantOwnerDialog = replicationService.GetSelectVariantOwnerDialog(session, requirement, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as SelectVariantOwnerDialogData;
                if (selectVariantOwnerDialog == null)
                {
                    // If the service returns something other than SelectVariantOwnerDialogData,
                    // this throws.
                    throw new System.NullReferenceException("SelectVariantOwnerDialog cannot be null.");
                }

                // Both owner flags are cleared and the drop target's id is supplied as
                // SelectedElementId.
                selectVariantOwnerDialog.SameOwner = false;
                selectVariantOwnerDialog.ProjectAsOwner = false;
                selectVariantOwnerDialog.SelectedElementId = selectedElementId;

                // The caller's filter is passed through to variant creation, together with the
                // filled dialog as the only view data.
                replicationService.CreateVariant(session, requirement, new List<ViewData>() { selectVariantOwnerDialog }, filter);
            }

            // Flushing first lets GetModifiedEntityIds report the entities that CreateVariant
            // inserted.
            session.Flush();

            IList<EntityId> insertedEntityIds = new List<EntityId>();
            IList<EntityId> updatedEntityIds = new List<EntityId>();
            IList<EntityId> deletedEntityIds = new List<EntityId>();
            // The session fills all three lists, and only the inserted list is used afterwards.
            session.GetModifiedEntityIds(insertedEntityIds, updatedEntityIds, deletedEntityIds);

            // New requirements are picked out by comparing EntityTypeId with Requirement's full
            // type name. Every requirement the session reports as inserted is included.
            var newRequirementEntityIds = insertedEntityIds.Where(id => id.EntityTypeId == typeof(Requirement).FullName).ToList();
            if (newRequirementEntityIds.Any())
            {
                // The global VariationAsset stereotype is fetched only when at least one new
                // requirement was found.
                var variationAsset = session.GetGlobalStereoTypeByType(typeof(VariationAsset));

                foreach (var id in newRequirementEntityIds)
                {
                    var newRequirement = session.QueryEntity<Requirement>(id);
                    // Entries that cannot be loaded, or whose wrapper has no Instance, are skipped
                    // rather than failing.
                    if (newRequirement == null || newRequirement.Instance == null)
                    {
                        continue;
                    }

                    // The new requirement's own variation assets are deleted, then one asset is
                    // added for each variation asset of the target. For example, a target with two
                    // variation assets gives the new requirement exactly two assets.
                    newRequirement.Instance.VariationAssets.ForEach(session.Delete);
                    foreach (var variationAssetOfAsset in targetPackage.VariationAssets)
                    {
                        // Parent and Asset are both the new requirement, and the Variation is
                        // taken from the target's asset.
                        var asset = new VariationAsset();
                        asset.Parent = newRequirement.Instance;
                        asset.Asset = newRequirement.Instance;
                        asset.Variation = variationAssetOfAsset.Variation;
                        asset.Name = string.Empty;
                        asset.StereoType = variationAsset;
                        session.SaveOrUpdate(asset);
                    }
                }
            }

            // Returns null after all variants are created and their assets rebuilt.
            return null;
        }
        #endregion
        #region CreateRequirements

        /// <summary>
        /// Moves the requirements passed with the inputViewDatas-parameter to the package in contextEntity
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="contextEntity">the target to the drag and drop</param>
        /// <param name="inputViewDatas">the ViewDatas dragged and dropped</param>
        /// <param name="filter">filter</param>
        /// <returns>always null.</returns>
        public ViewData MoveRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null target or a null sequence throws before anything is changed.
            if (contextEntity == null)
            {
                throw new System.ArgumentNullException("contextEntity");
            }

            if (inputViewDatas == null)
            {
                throw new System.ArgumentException("movedViewData");
            }

            var targetElement = contextEntity as IElement;
            var targetPackage = contextEntity as IPackage;
            // The target may be a package, which needs create access, or any other element, which
            // needs write access.
            if (targetPackage != null)
            {
                targetPackage.AssertCreateAccessKind(session);
            }
            else
            {
                targetElement.AssertWriteAccessKind(session);
            }

            // Fetched once and used for every variation asset copied into a target package.
            var variationAssetStereotype = session.GetGlobalStereoTypeByType(typeof(VariationAsset));

            // The 'as' cast and the null filter drop entities that are not requirements. The list
            // is built before any move takes place.
            var movedRequirements =
                 inputViewDatas.Select(vd => session.QueryEntity(vd.EntityId) as Requirement).Where(r => r != null).ToList();
            // A set, so each source owner is re-sorted once however many requirements came from
            // it.
            var sourcePackages = new HashSet<IElement>();

            foreach (var movedRequirement in movedRequirements)
            {
                // Write access is required on each requirement because its parent changes.
                movedRequirement.Instance.AssertWriteAccessKind(session);

                var variationPoints = new List<VariationPoint>();
                // Variation points are read from the requirement's current package before the
                // move. Distinct keeps one entry per point.
                if (movedRequirement.Package != null)
                {
                    variationPoints = movedRequirement.Package.VariationAssets.Select(variationAsset => variationAsset.Variation.VariationPoint).Distinct().ToList();
                }

                // The old owner is recorded before SetParent replaces it.
                sourcePackages.Add(movedRequirement.Instance.Owner);
                // The parent is set to the target element whether or not that target is a package.
                DragDropService.SetParent(session, targetElement, movedRequirement.Instance);

                if (targetPackage != null)
                {
                    // Only assets whose variation point belonged to the old package are deleted.
                    // Others remain, and the target package's assets are then copied in.
                    movedRequirement.Instance.VariationAssets.Where(asset => variationPoints.Contains(asset.Variation.VariationPoint)).ForEach(session.Delete);

                    // Copy VariationAssets connected with the new target element.
                    foreach (var varAss in targetPackage.VariationAssets)
                    {
                        // The copied asset has the moved requirement as both Parent and Asset, and
                        // takes the Variation from the target package's asset.
                        var asset = new VariationAsset();
                        asset.Parent = movedRequirement.Instance;
                        asset.Asset = movedRequirement.Instance;
                        asset.Variation = varAss.Variation;
                        asset.Name = string.Empty;
                        asset.StereoType = variationAssetStereotype;
                        session.SaveOrUpdate(asset);
                    }
                }

                // Requirements without an ElementPosition are left as they are.
                if (movedRequirement.Instance.ElementPosition != null)
                {
                    // The position is set to -1 before the sorting below renumbers the children.
                    movedRequirement.Instance.ElementPosition.Position = -1;
                }
            }
            // The moved requirements are cast to elements and held in movedRisks for the diagram
            // cleanup.
            var movedRisks = movedRequirements.Select(req => req.Instance.CastToIElement()).ToList();
            // Diagram nodes of the moved requirements that end up in lanes no longer valid are
            // removed.
            RequirementsDiagramService.RemoveRequirementDiagramNodesInsideInvalidLanes(session, movedRisks);

            // The target is sorted whenever it is not a package, and a package target only when
            // its sort kind is Position.
            if (!(targetElement is IPackage)
                || ((IPackage)targetElement).PackageSortKind == PackageSortKind.Position)
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, targetElement);
            }

            // Each old owner is sorted under the same rule as the target, so the gaps left by
            // moved requirements are closed.
            foreach (var p in sourcePackages)
            {
                if (!(p is IPackage)
                    || ((IPackage)p).PackageSortKind == PackageSortKind.Position)
                {
                    SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, p);
                }
            }

            // Returns null after moving, cleanup and sorting.
            return null;
        }

        /// <summary>
        /// Copies the dropped Requirements to the context Package
        /// </summary>
        /// <param name="session">the RiaSession</param>
        /// <param name="contextEntity">the ContextEntity</param>
        /// <param name="inputViewDatas">the inputViewDatas</param>
        /// <param name="filter">the filter</param>
        /// <returns>always null.</returns>
        public ViewData CopyRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Copying is passed to the CopyEntity command of the service named by this full
            // type-name string, with the same arguments. Its result is discarded.
            ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService", "CopyEntity", contextEntity, inputViewDatas, filter);
            return null;
        }
        #endregion

        #region RequirementReferenceExt
        /// <summary>
        /// Takes a requirement reference as the context and returns the view data of the
        /// requirement it points to. The dropped view data and the filter are not used.
        /// </summary>
        public ViewData GetRequirementOfReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var reference = contextEntity as RequirementReference;
            if (reference == null)
            {
                // Any other context type throws an ArgumentException that names the expected type.
                throw new System.ArgumentException(string.Format("contextEntity must be of type '{0}'", typeof(RequirementReference).Name));
            }

            // Returns view data for the referenced requirement, so the caller can open it.
            return session.QueryViewData<EntityContextViewData>(reference.Requirement);
        }
        #endregion

        #region DerivedReqRship
        /// <summary>
        /// create a Requirement for every Dropped Requirement to another package wit a derive Relationship to the source Requirement
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="contextEntity">context entity where viewdatas are dropped on</param>
        /// <param name="inputViewDatas">the View Datas given to this method</param>
        /// <param name="filter">filter passed from client</param>
        /// <returns>output viewdata</returns>
        public ViewData CreateMultipleDerivedRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The first view data is the dialog and the rest are dropped items, so at least two
            // are required. Count() enumerates the sequence.
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Expected at least 2 input view datas", "inputViewDatas");
            }

            // The dialog must come first and must name a target. Otherwise the call throws.
            var selectTargetDialog = inputViewDatas.First() as SelectTargetAndStereoTypeDialogData;
            if (selectTargetDialog == null || selectTargetDialog.SelectedTargetId == null)
            {
                throw new System.ArgumentException("Expected SelectTarget as first item");
            }

            // The drop target must be a package, which is where the new requirements are created.
            var targetPackage = contextEntity as IPackage;
            if (targetPackage == null)
            {
                throw new System.ArgumentException("targetPackage is null", "contextEntity");
            }

            var targetContext = targetPackage.GetElementContext();
            // Stays null unless the dialog asks for references to be created as well.
            IPackage referenceTargetPackage = null;
            var createDerivedType = session.GetGlobalStereoTypeByType(typeof(DerivedReqRship));

            IStereoType selectedTargetStereotype = null;
            // The dialog's stereotype is optional. Without one, each new requirement's stereotype
            // is derived from its source.
            if (selectTargetDialog.SelectedStereoTypeId != null)
            {
                selectedTargetStereotype = session.QueryEntity<IStereoType>(selectTargetDialog.SelectedStereoTypeId);
            }

            var createdElements = new List<IElement>();

            // Only items whose EntityId type id equals Requirement's full name are processed.
            // Other items still count toward numberOfDroppedElements.
            var inputRequirements = inputViewDatas.Skip(1).Where(
                rd =>
                    rd.EntityId != null
                    && rd.EntityId.EntityTypeId == typeof(Requirement).FullName);

            // Counts every item after the dialog, including those filtered out of
            // inputRequirements. For example, three dropped items, one of which is not a
            // requirement, still give 3.
            var numberOfDroppedElements = inputViewDatas.Count() - 1;
            var doNotCreateDoubleRequirements = true;

            // The duplicate check is off when the dialog asks to ignore doubles or when exactly
            // one item was dropped.
            if (selectTargetDialog.IsIgnoreRequirementDoubles || numberOfDroppedElements == 1)
            {
                doNotCreateDoubleRequirements = false;
            }

            // When the check is on, the ids of requirements already in the target package are
            // collected once. Otherwise the list stays empty.
            var existingRequirementIds = doNotCreateDoubleRequirements
                ? targetPackage.GetRequirements(session).Select(r => r.Id).ToList()
                : new List<long>();

            // Create access on the package is asserted before any requirement is created.
            targetPackage.AssertCreateAccessKind(session);
            if (selectedTargetStereotype != null)
            {
                // A stereotype chosen in the dialog is checked once here. Stereotypes derived from
                // the sources are checked per requirement in the loop.
                targetContext.AssertStereoTypeHasCreateAccessKind(session, selectedTargetStereotype);
            }

            // The derive relationship stereotype must be creatable in the target context.
            targetContext.AssertStereoTypeHasCreateAccessKind(session, createDerivedType);

            // References (only if selected in the dialog)
            IStereoType referenceStereoType = null;
            // References are created only if the dialog both selects this option and names a
            // reference package.
            if (selectTargetDialog.IsSelectReferenceTarget
                && selectTargetDialog.SelectedReferenceTargetId != null)
            {
                referenceTargetPackage = session.QueryEntity<IPackage>(selectTargetDialog.SelectedReferenceTargetId);
                referenceTargetPackage.AssertCreateAccessKind(session);

                referenceStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
                // The create right for the reference stereotype is checked in the reference
                // package's context before the loop.
                referenceTargetPackage.GetElementContext().AssertStereoTypeHasCreateAccessKind(session, referenceStereoType);
            }

            foreach (var inputViewData in inputRequirements)
            {
                // Each dropped requirement is loaded by its EntityId.
                var sourceReq = session.QueryEntity<Requirement>(inputViewData.EntityId);

                //// If no relation is found, create a new one
                if (doNotCreateDoubleRequirements)
                {
                    // A source is skipped if one of its incoming derived relationships comes from
                    // a requirement already in the target package. For example, with package ids
                    // [10, 11] and the source derived by 11, nothing is created for it.
                    if (sourceReq.IncomingDerivedReqRships.FirstOrDefault(
                            drr =>
                            existingRequirementIds.Contains(drr.SourceRequirement.Id)) != null)
                    {
                        continue;
                    }
                }

                var sourceElement = sourceReq.CastToIElement();

                // The dialog's stereotype takes priority. Without one, the source's own stereotype
                // is the starting point.
                var newStereotype = selectedTargetStereotype ?? sourceReq.StereoType;

                // A source whose instance is already in createdElements gets no second derived
                // requirement.
                if (!createdElements.Contains(sourceReq.Instance))
                {
                    // Save time, if new stereotype == null, search once only, not for every requirement
                    // If new Stereotype was set (inclusive global stereotype), it is assumed okay, because the dialog filters those
                    if (selectedTargetStereotype == null)
                    {
                        // Without a dialog stereotype, a stereotype with the source's stereotype
                        // name is looked up for the target context, and the result's create right
                        // is checked. This is done per requirement because the result can differ
                        // for each source.
                        newStereotype = GetMatchingStereoType(session, targetContext, newStereotype, typeof(Requirement));
                        targetContext.AssertStereoTypeHasCreateAccessKind(session, newStereotype);
                    }

                    // Content, ApproachAndReason and PlannedWorkload are copied. The name is made
                    // unique among the requirements in the target package.
                    var targetReq = new Requirement(session)
                    {
                        Package = targetPackage,
                        StereoType = newStereotype,
                        Name = GetNewRequirementName(session, sourceReq, targetPackage),
                        Content = sourceReq.Content,
                        ApproachAndReason = sourceReq.ApproachAndReason,
                        PlannedWorkload = sourceReq.PlannedWorkload
                    };

                    // The identifier is generated after the stereotype is assigned, because
                    // generation takes that stereotype and the new instance.
                    targetReq.Identifier = Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration.IdentifierGeneration.GenerateIdentifier(session, targetReq.StereoType, targetReq.Instance, true);

                    // The requirement is saved before state actions are registered. Those actions
                    // run only when the operation completes.
                    session.SaveOrUpdate(targetReq);
                    InitActionsForInitialState(session, targetReq.Instance);

                    // The new requirement is parent and source, and the dropped requirement is the
                    // target, so the new one derives from the original.
                    var derRship = new DerivedReqRship(session)
                    {
                        Name = string.Empty,
                        StereoType = createDerivedType,
                        Parent = targetReq,
                        SourceRequirement = targetReq,
                        TargetRequirement = sourceReq
                    };

                    // The relationship is added to the new requirement's outgoing list, and
                    // PlannedWorkload is marked as updated before the relationship is saved.
                    targetReq.OutgoingDerivedReqRships.Add(derRship);
                    targetReq.EntityUpdated("PlannedWorkload");
                    session.SaveOrUpdate(derRship);

                    // Records the new instance for the counts in the result message and for the
                    // per-source check above.
                    createdElements.Add(targetReq.Instance);

                    // Also create a reference in the reference target package, if it is set
                    if (referenceTargetPackage != null && referenceStereoType != null)
                    {
                        // Create access on the reference package is checked again for every
                        // reference created.
                        referenceTargetPackage.AssertCreateAccessKind(session);

                        var newReference = new RequirementReference(session);
                        newReference.Name = string.Empty;
                        newReference.StereoType = referenceStereoType;
                        newReference.Requirement = targetReq;
                        newReference.ParentPackage = referenceTargetPackage;
                        // The reference points to the new requirement and uses the reference
                        // package as both parent and client.
                        newReference.ClientPackage = referenceTargetPackage;

                        session.SaveOrUpdate(newReference);
                    }
                }
            }

            // A drop of exactly one item returns no message, whatever was created.
            if (numberOfDroppedElements == 1)
            {
                //// Output dialog getting removed, because it should only be shown after multiple drops
                return null;
            }

            if (createdElements.Any())
            {
                // When every dropped item gave a requirement, the message carries the key and the
                // count. For example, 4 dropped and 4 created gives the all-created key with 4.
                if (createdElements.Count() == numberOfDroppedElements)
                {
                    return new OutputMessageViewData
                    {
                        MessageType = OutputMessageType.Info,
                        Message = string.Format("_MESSAGE_|{0}|{1}", "Requirement_To_Requirement_Added_For_DeriveRship_With_MultiDrop_All_Created", numberOfDroppedElements)
                    };
                }

                // else, not all derived reqs were created
                if ((numberOfDroppedElements - createdElements.Count()) == 1)
                {
                    // Exactly one missing: for example, 5 dropped and 4 created puts 5, 4 and 1
                    // after the key, separated by pipes.
                    return new OutputMessageViewData
                    {
                        MessageType = OutputMessageType.Info,
                        Message = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}", "Requirement_To_Requirement_Added_For_DeriveRship_With_MultiDrop_All_But_One_Created", numberOfDroppedElements, createdElements.Count(), numberOfDroppedElements - createdElements.Count())
                    };
                }

                // Several missing: for example, 5 dropped and 2 created gives 5, 2 and 3 after
                // this key.
                return new OutputMessageViewData
                {
                    MessageType = OutputMessageType.Info,
                    Message = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}", "Requirement_To_Requirement_Added_For_DeriveRship_With_MultiDrop_X_Created", numberOfDroppedElements, createdElements.Count(), numberOfDroppedElements - createdElements.Count())
                };
            }

            if (createdElements.Count == 0)
            {
                // Nothing was created, for example because every source was already derived into
                // the package. Only the dropped count follows the key.
                return new OutputMessageViewData
                {
                    MessageType = OutputMessageType.Info,
                    Message = string.Format("_MESSAGE_|{0}|{1}", "Requirement_To_Requirement_Added_For_DeriveRship_With_MultiDrop_None_Created", numberOfDroppedElements)
                };
            }

            session.SaveOrUpdate(targetPackage);

            //// Output dialog getting removed, because it should only be shown after multiple drops
            return null;
        }

        /// <summary>
        /// Gets the matching stereo type for which the new context can be used.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="context">The context the new stereo type should be in.</param>
        /// <param name="stereoType">The stereo type.</param>
        /// <param name="elementType">Type of the test element.</param>
        /// <returns>Sets a new global stereotype if the new context cannot be used.</returns>
        private static IStereoType GetMatchingStereoType(RiaSession session, IElement context, IStereoType stereoType, System.Type elementType)
        {
            // The global stereotype for the element type serves as the fallback and as the
            // required ancestor.
            var globalStereoType = session.GetGlobalStereoTypeByType(elementType);

            // The name is looked up in the context or globally. The result is used only if its
            // parent stereotypes include the global one for the element type; otherwise the global
            // stereotype is returned.
            if (session.TryGetContextOrGlobalStereoType(stereoType.Name, context, out var newStereoType)
                && newStereoType.GetParentStereoTypes(session).Contains(globalStereoType))
            {
                return newStereoType;
            }

            return globalStereoType;
        }

        /// <summary>
        /// Passes the source requirement's name to the name-based overload.
        /// </summary>
        private static string GetNewRequirementName(RiaSession session, Requirement sourceRequirement, IPackage targetPackage)
        {
            return GetNewRequirementName(session, sourceRequirement.Name, targetPackage);
        }

        /// <summary>
        /// Gets a name which which is unique among all requirements in targetPackage.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="sourceName">The source name.</param>
        /// <param name="targetPackage">The target package.</param>
        /// <returns><c>newNameCandidate</c> or a new name which is unique.</returns>
        /// <remarks>Tests should also be able to use this method.</remarks>
        private static string GetNewRequirementName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            // Collects the names of all requirements currently in the target package.
            var existingName = targetPackage.GetRequirements(session).Select(req => req.Name).ToList();

            return GetUniqueName(existingName, sourceName);
        }

        /// <summary>
        /// Gets an unique name (compared to other ones in the list)
        /// </summary>
        /// <param name="existingNames">The existing names.</param>
        /// <param name="newNameCandidate">The new name candidate.</param>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            // A candidate not yet in the list is returned unchanged.
            var newName = newNameCandidate;
            if (!existingNames.Contains(newName))
            {
                return newName;
            }

            // Otherwise a counter starting at 1 is appended in parentheses. With "Req" and "Req
            // (1)" taken, the candidate "Req" becomes "Req (2)". Matching is exact string
            // equality.
            long i = 1;
            newName = string.Format("{0} ({1})", newNameCandidate, i);
            while (existingNames.Contains(newName))
            {
                i++;
                newName = string.Format("{0} ({1})", newNameCandidate, i);
            }

            return newName;
        }

        #endregion

        #region AssociatedProjectUser
        /// <summary>
        /// Drop ProjectUsers on a requirement.
        /// </summary>
        /// <param name="session">The riaSession object.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">Dragged list views.</param>
        /// <param name="filter">The filter</param>
        public ViewData DropProjectUsersOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // GetRequirement also accepts an activity-realize relationship and uses its
            // requirement.
            var targetRequirement = GetRequirement(contextEntity);

            if (targetRequirement == null)
            {
                // A context that yields no requirement throws ArgumentException.
                throw new System.ArgumentException("contextEntity");
            }

            // Get the stereotype of the relation
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(AssociatedProjectUser));

            // The requirement owns every new association, so write access is asserted on it once.
            targetRequirement.Instance.AssertWriteAccessKind(session);

            IElement currentContext = null;
            // Asserts the create right in the requirement's context before the loop. The call in
            // the loop passes the same requirement and the same cached context.
            AssertCreateRightsForStereoType(session, createStereoType, targetRequirement, ref currentContext);

            foreach (var inputViewData in inputViewDatas)
            {
                var projectUser = session.QueryEntity<ProjectUser>(inputViewData.EntityId);
                // Each project user needs read access, and it is checked even for users who are
                // already associated.
                projectUser.AssertReadAccessKind(session);

                // A user already associated with the requirement is skipped.
                if (HasAssociatedProjectUser(targetRequirement, projectUser))
                {
                    continue;
                }

                AssertCreateRightsForStereoType(session, createStereoType, targetRequirement, ref currentContext);

                // Creates, saves and requests a revision for one association.
                CreateRelationship(session, targetRequirement, projectUser, createStereoType);
            }

            return null;
        }

        /// <summary>
        /// DropRequirementsOnProjectUser
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="contextEntity">context entity</param>
        /// <param name="inputViewDatas">input view data</param>
        /// <param name="filter">filter</param>
        /// <returns>null viewdata</returns>
        public ViewData DropRequirementsOnProjectUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the stereotype of the relation
            var createStereoType = session.GetGlobalStereoTypeByType(typeof(AssociatedProjectUser));

            // The context is cast directly, so a context that is not a ProjectUser throws here.
            var targetProjectUser = (ProjectUser)contextEntity;

            // Read access on the project user is enough, because each requirement owns its
            // association.
            targetProjectUser.AssertReadAccessKind(session);
            
            // Caches the last asserted context across the dropped requirements.
            IElement currentContext = null;

            foreach (var inputViewData in inputViewDatas)
            {
                // Dropped items may be requirements or activity-realize relationships. Any other
                // item gives null and is skipped.
                var targetRequirement = GetRequirement(session.QueryEntity(inputViewData.EntityId));

                // Check whether relation has already been build
                if (targetRequirement == null || HasAssociatedProjectUser(targetRequirement, targetProjectUser))
                {
                    continue;
                }

                // Write access is checked on each requirement because it becomes the owner.
                targetRequirement.Instance.AssertWriteAccessKind(session);
                // The create right is re-checked only when the requirement leaves the cached
                // context.
                AssertCreateRightsForStereoType(session, createStereoType, targetRequirement, ref currentContext);

                // The association is created with the requirement as owner and the drop target as
                // the user.
                CreateRelationship(session, targetRequirement, targetProjectUser, createStereoType);
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified requirement has an associated project user.
        /// </summary>
        /// <param name="requirement">The requirement.</param>
        /// <param name="projectUser">The project user.</param>
        /// <returns>whether the specified requirement has an associated project user.</returns>
        private bool HasAssociatedProjectUser(Requirement requirement, ProjectUser projectUser)
        {
            // Looks through the requirement's existing associations for this project user.
            return requirement.AssociatedProjectUsers.Any(i => i.ProjectUser == projectUser);
        }

        /// <summary>
        /// Asserts the create rights for stereo type.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="stereoType">Type of the stereo.</param>
        /// <param name="requirement">The requirement.</param>
        /// <param name="currentContext">The current context.</param>
        private void AssertCreateRightsForStereoType(RiaSession session, IStereoType stereoType, Requirement requirement, ref IElement currentContext)
        {
            // Minor speed incrase instead of getting element context every time
            if (currentContext == null || !requirement.Instance.HierarchicalOwnerId.StartsWith(currentContext.HierarchicalOwnerId))
            {
                // Loads the requirement's context and stores it through the ref parameter, so the
                // caller's cache is updated.
                currentContext = requirement.Instance.GetElementContext(session);
                // The create right is checked only when the context is reloaded.
                currentContext.AssertStereoTypeHasCreateAccessKind(session, stereoType);
            }
        }

        /// <summary>
        /// Creates a relationship between the requirement and the ProjectUser
        /// </summary>
        private void CreateRelationship(RiaSession session, Requirement sourceRequirement, ProjectUser targetProjectUser, IStereoType relationshipStereoType)
        {
            // Create new relation
            var associatedProjectUser = new AssociatedProjectUser(session);
            // The requirement owns the association and is also its Requirement end.
            associatedProjectUser.SetOwnerWrapper(sourceRequirement);
            associatedProjectUser.Requirement = sourceRequirement;
            associatedProjectUser.ProjectUser = targetProjectUser;
            associatedProjectUser.Name = string.Empty;
            associatedProjectUser.StereoType = relationshipStereoType;
            session.SaveOrUpdate(associatedProjectUser);
            // The revision is requested for the requirement once per created association.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, sourceRequirement); 
        }

        /// <summary>
        /// Gets the requirement from different objects.
        /// </summary>
        /// <param name="contextEntity">The context entity.</param>
        private Requirement GetRequirement(object contextEntity)
        {
            // An activity-realize relationship is mapped to its requirement.
            if (contextEntity is ActivityRealizeReqRship activityRealizeReqRship)
            {
                return activityRealizeReqRship.Requirement;
            }

            // Returns the context as a requirement, or null for any other type.
            return contextEntity as Requirement;
        }
        #endregion

        #region private
        /// <summary>
        /// Inits the actions for initial state.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextElement">The context element.</param>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            // The actions are not run now. A handler added to BeforeOperationCompletedEvent runs
            // them later, and each call adds another handler that captures this session and
            // element.
            session.BeforeOperationCompletedEvent += (a, d) =>
            {
                // Entry-state actions run before state actions for the element.
                Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.EntryStateAction);
                Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.StateAction);
            };
        }
        #endregion
    }
}
