/*
 * Turns drag, drop, move and copy gestures on model elements into persisted relationship and
 * reference entities. ExecuteCommand maps an operation id string to one handler. Each drop handler
 * casts the context entity to its target type, runs access assertions, loads each dropped item by
 * its EntityId, skips items that are already linked, and saves a new relationship with an empty
 * name and the global stereotype of its type. Where new relationships get different owners, the
 * handler caches the last owner's element context and checks create access again only when that
 * context no longer covers the next owner. Every handler returns null except
 * GetUseCaseOfReference.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using RiaFramework.RiaFilter;
    using RiaFramework.RiaServices;
    using RiaFramework.RiaViewData;
    using UseCaseEntityWrappers;

    /// <summary>
    /// Holds no fields, so all state passes through the session and the arguments of each call.
    /// </summary>
    public class UseCaseDragDropService : IModelService
    {
        /// <summary>
        /// Links each dropped file product to the use case through a UseCaseAttachRship that the
        /// use case owns; file products that are already attached are skipped.
        /// </summary>
        public ViewData DropFileProductsOnUseCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The cast throws InvalidCastException when the context entity is not an IUseCase.
            IUseCase contextUseCase = (IUseCase)contextEntity;
            // Write access is needed on the use case because it becomes the owner of every new
            // attachment.
            contextUseCase.AssertWriteAccessKind(session);

            // The stereotype is looked up once and shared by all relationships created in the
            // loop.
            IStereoType useCaseAttachRshipStereotype = session.GetGlobalStereoTypeByType(typeof(UseCaseAttachRship));

            // Caches the element context whose create access has already been checked; it stays
            // null until the first item needs a new link.
            IElement useCaseContext = null;
            foreach (ViewData inputViewData in inputViewDatas)
            {
                // The existing attachment's file product Id is turned into a string and compared
                // with the view data Id, so an item that is already attached is skipped without
                // being loaded or checked.
                if (!(contextUseCase.UseCaseAttachRships.Any(attachRship => attachRship.FileProduct.Id.ToString() == inputViewData.Id)))
                {
                    FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, inputViewData.EntityId);

                    // The context is resolved on the first new link and again only when the use
                    // case's hierarchical owner id does not start with the cached context's id.
                    // For example, a cached context of "A/B" still covers an owner id of "A/B/C".
                    if ((useCaseContext == null) || !(contextUseCase.HierarchicalOwnerId.StartsWith(useCaseContext.HierarchicalOwnerId)))
                    {
                        useCaseContext = contextUseCase.GetElementContext(session);

                        // Create access is checked for the attachment stereotype once for each
                        // resolved context, not once for each item.
                        useCaseContext.AssertStereoTypeHasCreateAccessKind(session, useCaseAttachRshipStereotype);
                    }

                    // Only read access is asserted on the file product, because the file product
                    // itself is not modified.
                    fileProduct.AssertReadAccessKind(session);

                    UseCaseAttachRship newAttachRship = new UseCaseAttachRship();
                    // Owner and UseCase both point to the context use case, which ties the new
                    // attachment to it.
                    newAttachRship.Owner = contextUseCase;
                    newAttachRship.UseCase = contextUseCase;
                    newAttachRship.FileProduct = fileProduct;
                    newAttachRship.Name = string.Empty;
                    newAttachRship.StereoType = useCaseAttachRshipStereotype;

                    // Each attachment is handed to the session on its own, so items processed
                    // before a failed assertion have already been passed to SaveOrUpdate.
                    session.SaveOrUpdate(newAttachRship);
                }
            }
            // Null is returned, so the client gets no view data back from this drop.
            return null;
        }

        /// <summary>
        /// Routes a client operation id to its handler with exact, case-sensitive string
        /// comparison. A new operation needs its own branch here, or it reaches the final throw.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Stays null for every handler except GetUseCaseOfReference, which is the only one
            // that returns view data.
            ViewData returnValue = null;
            if (operationId == "DropFileProductsOnUseCase")
            {
                returnValue = DropFileProductsOnUseCase(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropRequirementsOnPersona")
            {
                returnValue = DropRequirementsOnPersona(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropPersonasOnRequirement")
            {
                returnValue = DropPersonasOnRequirement(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropUseCasesOnActor")
            {
                returnValue = DropUseCasesOnActor(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropActorsOnUseCase")
            {
                returnValue = DropActorsOnUseCase(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropGoalsOnUseCase")
            {
                returnValue = DropGoalsOnUseCase(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropUseCasesOnGoal")
            {
                returnValue = DropUseCasesOnGoal(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "DropUseCasesOnPackageCreateReference")
            {
                returnValue = DropUseCasesOnPackageCreateReference(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "MoveUseCaseReferences")
            {
                returnValue = MoveUseCaseReferences(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "CopyUseCaseReferences")
            {
                returnValue = CopyUseCaseReferences(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "GetUseCaseOfReference")
            {
                returnValue = GetUseCaseOfReference(session, contextEntity, inputViewDatas, filter);
            }

            else
            {
                // An unrecognised or null operation id ends in a plain Exception that carries the
                // id in its message.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnValue;
        }

        /// <summary>
        /// Drop requirements on persona.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing persona viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropRequirementsOnPersona(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The NeedsRship stereotype is resolved before any access checks so that the
            // create-access assertion below can use it.
            IStereoType needsRshipStereotype = session.GetGlobalStereoTypeByType(typeof(NeedsRship));

            Persona contextPersona = (Persona)contextEntity;
            // The persona owns every new NeedsRship, so write access is asserted on its instance.
            contextPersona.Instance.AssertWriteAccessKind(session);
            // Every relationship has the same owner, so create access is checked once in the
            // persona's context before the loop.
            contextPersona.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, needsRshipStereotype);

            foreach (ViewData inputViewData in inputViewDatas)
            {
                // The requirement end is converted with CastToIElement so that its Id can be
                // compared, as a string, with the dropped view data Id.
                if (!(contextPersona.NeedsRships.Any(needsRship => needsRship.Requirement.CastToIElement().Id.ToString() == inputViewData.Id)))
                {
                    // The dropped item is loaded as a general IDomainElement, so any domain
                    // element subtype can become the requirement.
                    IDomainElement requirement = EntityService.QueryEntity<IDomainElement>(session, inputViewData.EntityId);
                    requirement.AssertReadAccessKind(session);

                    NeedsRship newNeedsRship = new NeedsRship(session);
                    newNeedsRship.SetOwnerWrapper(contextPersona);
                    newNeedsRship.Persona = contextPersona;
                    // The requirement end gets a wrapper instance that EntityService builds from
                    // the loaded element's SubtypeName.
                    newNeedsRship.Requirement = EntityService.GetWrapperInstance(session, requirement.SubtypeName);
                    newNeedsRship.Instance.ServerElement = requirement;
                    newNeedsRship.Name = string.Empty;
                    newNeedsRship.StereoType = needsRshipStereotype;

                    session.SaveOrUpdate(newNeedsRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drop personas on requirement.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing persona viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropPersonasOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Mirror of DropRequirementsOnPersona: the requirement is the drop target, and each
            // dropped persona becomes the owner of its own new NeedsRship.
            IStereoType needsRshipStereotype = session.GetGlobalStereoTypeByType(typeof(NeedsRship));
            IDomainEntityWrapper refRequirement = (IDomainEntityWrapper)contextEntity;
            IElement reqElement = refRequirement.CastToIElement();
            // Only read access is asserted on the requirement, because the new relationships
            // belong to the personas.
            reqElement.AssertReadAccessKind(session);

            // Caches the last persona context whose create access was checked; it is reused while
            // later personas' owner ids start with its id.
            IElement personaContext = null;
            foreach (ViewData inputViewData in inputViewDatas)
            {
                // Each persona is loaded before the duplicate check, because the check walks that
                // persona's own NeedsRships.
                Persona personalization = EntityService.QueryEntity<Persona>(session, inputViewData.EntityId);
                // Ids are compared directly here, not as strings, against the requirement's
                // element Id.
                if (!(personalization.NeedsRships.Any(needsRship =>
                        needsRship.Requirement.CastToIElement().Id == reqElement.Id)))
                {
                    // Write access is asserted only on personas that will actually get a new
                    // relationship.
                    personalization.Instance.AssertWriteAccessKind(session);
                    if ((personaContext == null) || !(personalization.Instance.HierarchicalOwnerId.StartsWith(personaContext.HierarchicalOwnerId)))
                    {
                        personaContext = personalization.Instance.GetElementContext(session);
                        personaContext.AssertStereoTypeHasCreateAccessKind(session, needsRshipStereotype);
                    }

                    NeedsRship newNeedsRship = new NeedsRship(session);
                    newNeedsRship.SetOwnerWrapper(personalization);
                    newNeedsRship.Persona = personalization;
                    // The requirement end reuses the context wrapper itself rather than loading
                    // the requirement again.
                    newNeedsRship.Requirement = refRequirement;
                    newNeedsRship.Name = string.Empty;
                    newNeedsRship.StereoType = needsRshipStereotype;

                    session.SaveOrUpdate(newNeedsRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drop use cases on actor.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing actor viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropUseCasesOnActor(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Creates a communicates relationship, owned by the actor, between the target actor
            // and each dropped use case.
            IStereoType communicatesRelationshipStereoType = session.GetGlobalStereoTypeByType(typeof(ICommunicatesRelationship));

            IActor contextActor = (IActor)contextEntity;
            // The actor owns the new relationships, so it needs write access, and create access is
            // checked once in its context.
            contextActor.AssertWriteAccessKind(session);
            contextActor.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, communicatesRelationshipStereoType);

            foreach (ViewData inputViewData in inputViewDatas)
            {
                // The use case is loaded and its read access checked only when no existing
                // relationship of the actor already matches the dropped Id.
                if (!(contextActor.CommunicatesRelationships.Any(communicatesRship => communicatesRship.UseCase.Id.ToString() == inputViewData.Id)))
                {
                    IUseCase useCase = EntityService.QueryEntity<IUseCase>(session, inputViewData.EntityId);
                    useCase.AssertReadAccessKind(session);

                    ICommunicatesRelationship newUseCaseRship = new ICommunicatesRelationship();
                    // Owner and Actor are both the context actor, which matches the single
                    // create-access check made before the loop.
                    newUseCaseRship.Owner = contextActor;
                    newUseCaseRship.Actor = contextActor;
                    newUseCaseRship.UseCase = useCase;
                    newUseCaseRship.Name = string.Empty;
                    newUseCaseRship.StereoType = communicatesRelationshipStereoType;

                    session.SaveOrUpdate(newUseCaseRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drop actors on use case.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing use case viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropActorsOnUseCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Reverse direction of DropUseCasesOnActor: the use case is the target, but each
            // dropped actor still owns its relationship.
            IStereoType communicatesRelationshipStereoType = session.GetGlobalStereoTypeByType(typeof(ICommunicatesRelationship));

            IUseCase contextUseCase = (IUseCase)contextEntity;
            // Only read access is asserted on the use case, because the new relationships belong
            // to the actors.
            contextUseCase.AssertReadAccessKind(session);

            IElement actorContext = null;
            foreach (ViewData inputViewData in inputViewDatas)
            {
                // The existing relationships are matched on the actor's Id turned into a string,
                // so an actor that is already linked is never loaded.
                if (!(contextUseCase.CommunicatesRelationships.Any(communicatesRship => communicatesRship.Actor.Id.ToString() == inputViewData.Id)))
                {
                    IActor actor = EntityService.QueryEntity<IActor>(session, inputViewData.EntityId);
                    // Each actor that gets a new relationship must allow writes, because it
                    // becomes the owner.
                    actor.AssertWriteAccessKind(session);

                    // The actor context is resolved again only when the current actor's
                    // hierarchical owner id falls outside the cached context, and each new context
                    // gets its own create-access check.
                    if ((actorContext == null) || !(actor.HierarchicalOwnerId.StartsWith(actorContext.HierarchicalOwnerId)))
                    {
                        actorContext = actor.GetElementContext(session);
                        actorContext.AssertStereoTypeHasCreateAccessKind(session, communicatesRelationshipStereoType);
                    }

                    ICommunicatesRelationship newActorRship = new ICommunicatesRelationship();
                    // Owner is the dropped actor, not the context use case, which matches the
                    // per-actor access checks above.
                    newActorRship.Owner = actor;
                    newActorRship.Actor = actor;
                    newActorRship.UseCase = contextUseCase;
                    newActorRship.Name = string.Empty;
                    newActorRship.StereoType = communicatesRelationshipStereoType;

                    session.SaveOrUpdate(newActorRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drop goals on use case.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing use case instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropGoalsOnUseCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Builds GoalDerivedUseCaseRshp links, owned by the use case, from the target use case
            // to each dropped goal.
            IStereoType goalDerivedUseCaseRshipStereoType = session.GetGlobalStereoTypeByType(typeof(GoalDerivedUseCaseRshp));

            IUseCase contextUseCase = (IUseCase)contextEntity;
            // The use case owns the links, so it needs write access, and create access is checked
            // once in its context.
            contextUseCase.AssertWriteAccessKind(session);
            contextUseCase.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, goalDerivedUseCaseRshipStereoType);

            foreach (ViewData inputViewData in inputViewDatas)
            {
                // GetGoalDerivedUseCaseRshps is called again for each input item, and the goal end
                // is converted with CastToIElement so that its Id can be compared as a string.
                if (!(contextUseCase.GetGoalDerivedUseCaseRshps(session).Any(goalDerivedRship => goalDerivedRship.Goal.CastToIElement().Id.ToString() == inputViewData.Id)))
                {
                    // Goals are loaded as IDomainElement, so any domain element subtype can be
                    // dropped as a goal.
                    IDomainElement goal = EntityService.QueryEntity<IDomainElement>(session, inputViewData.EntityId);
                    goal.AssertReadAccessKind(session);

                    GoalDerivedUseCaseRshp newGoalDerivedRship = new GoalDerivedUseCaseRshp(session);
                    // The owner is set through the wrapper's Instance, while UseCase is set on the
                    // wrapper itself.
                    newGoalDerivedRship.Instance.Owner = contextUseCase;
                    newGoalDerivedRship.UseCase = contextUseCase;
                    // The goal end is a wrapper that EntityService builds from the loaded
                    // element's SubtypeName.
                    newGoalDerivedRship.Goal = EntityService.GetWrapperInstance(session, goal.SubtypeName);
                    newGoalDerivedRship.Instance.ServerElement = goal;
                    newGoalDerivedRship.Name = string.Empty;
                    newGoalDerivedRship.StereoType = goalDerivedUseCaseRshipStereoType;

                    session.SaveOrUpdate(newGoalDerivedRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drop use cases on goal.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity containing goal instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData DropUseCasesOnGoal(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Mirror of DropGoalsOnUseCase: the goal is the target, and each dropped use case owns
            // its new link.
            IStereoType goalDerivedUseCaseRshipStereoType = session.GetGlobalStereoTypeByType(typeof(GoalDerivedUseCaseRshp));

            IDomainEntityWrapper refGoal = (IDomainEntityWrapper)contextEntity;
            IElement goalAsElement = refGoal.CastToIElement();
            // Only read access is asserted on the goal, because it does not own the new links.
            goalAsElement.AssertReadAccessKind(session);

            IElement useCaseContext = null;
            foreach (ViewData inputViewData in inputViewDatas)
            {
                // The use case is loaded before the duplicate check, because the check reads that
                // use case's goal-derived relationships.
                IUseCase useCase = EntityService.QueryEntity<IUseCase>(session, inputViewData.EntityId);
                if (!(useCase.GetGoalDerivedUseCaseRshps(session).Any(goalDerivedRship =>
                        goalDerivedRship.Goal.CastToIElement().Id == goalAsElement.Id)))
                {
                    // Write access is asserted only on use cases that actually get a new link.
                    useCase.AssertWriteAccessKind(session);

                    // The cached context is reused while the next use case's hierarchical owner id
                    // starts with the cached context's id; otherwise it is resolved again and its
                    // create access checked.
                    if ((useCaseContext == null) || !(useCase.HierarchicalOwnerId.StartsWith(useCaseContext.HierarchicalOwnerId)))
                    {
                        useCaseContext = useCase.GetElementContext(session);
                        useCaseContext.AssertStereoTypeHasCreateAccessKind(session, goalDerivedUseCaseRshipStereoType);
                    }

                    GoalDerivedUseCaseRshp newGoalDerivedRship = new GoalDerivedUseCaseRshp(session);
                    newGoalDerivedRship.Instance.Owner = useCase;
                    newGoalDerivedRship.UseCase = useCase;
                    // The goal end reuses the context wrapper directly.
                    newGoalDerivedRship.Goal = refGoal;
                    newGoalDerivedRship.Name = string.Empty;
                    newGoalDerivedRship.StereoType = goalDerivedUseCaseRshipStereoType;

                    session.SaveOrUpdate(newGoalDerivedRship);
                }
            }
            return null;
        }

        /// <summary>
        /// Drops objects from the catalog tree in a package
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity instance where catalog is dropped.</param>
        /// <param name="inputViewDatas">Dragged objects catalog.</param>
        /// <param name="filter">Client view filter (not client visible).</param>
        /// <returns>No return parameters</returns>
        /// <remarks>Serverside operation</remarks>
        public ViewData DropUseCasesOnPackageCreateReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The cast throws when the context entity is not an IPackage; write access is needed
            // because the package will hold the new references.
            IPackage packageDraggedTo = (IPackage)contextEntity;
            packageDraggedTo.AssertWriteAccessKind(session);

            IStereoType useCaseReferenceStereotype = session.GetGlobalStereoTypeByType(typeof(UseCaseReference));
            // GetElementContext is called here without a session, and create access for the
            // reference stereotype is checked once before the loop.
            packageDraggedTo.GetElementContext().AssertStereoTypeHasCreateAccessKind(session, useCaseReferenceStereotype);

            foreach (ViewData useCaseViewData in inputViewDatas)
            {
                // The use case is loaded first, because duplicates are found by comparing the use
                // case Id of each existing reference.
                IUseCase useCase = EntityService.QueryEntity<IUseCase>(session, useCaseViewData.EntityId);
                // The package's references are fetched again for every dropped item, and a use
                // case the package already references is skipped.
                if (!(packageDraggedTo.GetUseCaseReferences(session)).Any(ucref =>
                        ucref.UseCase.Id == useCase.Id))
                {
                    // Read access is asserted only after the duplicate check, so a use case that
                    // is already referenced is skipped without an access check.
                    useCase.AssertReadAccessKind(session);

                    // ClientPackage and ParentPackage are both the target package, so the
                    // reference lives inside the package it was dropped on.
                    UseCaseReference reference = new UseCaseReference(session)
                    {
                        ClientPackage = packageDraggedTo,
                        ParentPackage = packageDraggedTo,
                        UseCase = useCase,
                        Name = string.Empty,
                        StereoType = useCaseReferenceStereotype,
                    };
                    session.SaveOrUpdate(reference);
                }
            }
            return null;
        }

        /// <summary>
        /// Move the matching use case references within and between use case packages.
        /// </summary>
        /// <param name="session">Current RiaSession</param>
        /// <param name="contextEntity">Entity containing use case package viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData MoveUseCaseReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null context is rejected before any cast or access check is made.
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentException("movedViewData");
            }

            // The "as" cast yields null rather than throwing when the context entity is not an
            // IPackage.
            IPackage movedToPackage = contextEntity as IPackage;
            movedToPackage.AssertWriteAccessKind(session);

            // ToList loads every dragged reference before any of them is deleted or given a new
            // parent.
            IEnumerable<UseCaseReference> movedElements =
                (from vd in inputViewDatas select EntityService.QueryEntity<UseCaseReference>(session, vd.EntityId)).ToList();

            foreach (UseCaseReference movedElement in movedElements)
            {
                // Each moved reference needs write access, because it is either deleted or given a
                // new parent.
                movedElement.Instance.AssertWriteAccessKind(session);

                // Another reference in the target to the same use case makes the moved one
                // redundant. Excluding the moved reference's own Id means a move inside the same
                // package never deletes it. Example: moving R1 for use case U into a package that
                // holds R2 for U deletes R1.
                if (movedToPackage
                        .GetUseCaseReferences(session)
                        .Any(ucref =>
                            ucref.UseCase.Id == movedElement.UseCase.Id
                            && ucref.Id != movedElement.Id))
                {
                    session.Delete(movedElement);
                }
                else
                {
                    // With no duplicate, DragDropService.SetParent places the reference's instance
                    // under the target package.
                    DragDropService.SetParent(session, movedToPackage, movedElement.Instance);
                }
            }

            return null;
        }

        /// <summary>
        /// Copy the matching use case references within and between use case packages.
        /// </summary>
        /// <param name="session">Current RiaSession</param>
        /// <param name="contextEntity">Entity containing use case package viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>No return parameters.</returns>
        public ViewData CopyUseCaseReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                // Both null checks run before any cast or access assertion.
                throw new ArgumentNullException("contextEntity", "Parameter cannot be null.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("entitiesToCopy", "Parameter cannot be null.");
            }

            // The "as" cast yields null rather than throwing when the context entity is not an
            // IPackage.
            IPackage copyToPackage = contextEntity as IPackage;
            copyToPackage.AssertWriteAccessKind(session);

            IStereoType useCaseReferenceStereotype = session.GetGlobalStereoTypeByType(typeof(UseCaseReference));
            // Create access for the reference stereotype is checked once in the target package's
            // context, before the loop.
            copyToPackage.GetElementContext().AssertStereoTypeHasCreateAccessKind(session, useCaseReferenceStereotype);

            foreach (ViewData sourceUseCaseReferenceViewData in inputViewDatas)
            {
                UseCaseReference sourceUseCaseReference = EntityService.QueryEntity<UseCaseReference>(session, sourceUseCaseReferenceViewData.EntityId);

                // A reference that cannot be found stops the copy with an ArgumentException;
                // copies saved for earlier items have already been passed to SaveOrUpdate.
                if (sourceUseCaseReference == null)
                {
                    throw new ArgumentException("UseCaseReference not found.");
                }

                // Read access is required on both the source reference and the use case it points
                // to, even when the use case is then skipped as a duplicate.
                sourceUseCaseReference.Instance.AssertReadAccessKind(session);
                sourceUseCaseReference.UseCase.AssertReadAccessKind(session);

                // A use case the target already references is skipped, so copying a reference into
                // its own package creates nothing.
                if (!(copyToPackage.GetUseCaseReferences(session)).Any(ucref =>
                        ucref.UseCase.Id == sourceUseCaseReference.UseCase.Id))
                {
                    // The copy points to the same use case as the source, while the source
                    // reference itself is left unchanged.
                    UseCaseReference duplicate = new UseCaseReference(session)
                    {
                        ClientPackage = copyToPackage,
                        ParentPackage = copyToPackage,
                        UseCase = sourceUseCaseReference.UseCase,
                        Name = string.Empty,
                        StereoType = useCaseReferenceStereotype
                    };

                    session.SaveOrUpdate(duplicate);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the Use Case entity of a Use Case Reference entity..
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextEntity">Entity for context entity viewdata instance.</param>
        /// <param name="inputViewDatas">List of input viewdata instances.</param>
        /// <param name="filter">Ria view filter (not client visible).</param>
        /// <returns>Entity context viewdata instance.</returns>
        public ViewData GetUseCaseOfReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The "as" cast lets a wrong type reach the descriptive exception below instead of an
            // InvalidCastException.
            UseCaseReference useCaseReference = contextEntity as UseCaseReference;
            if (useCaseReference == null)
            {
                throw new ArgumentException(string.Format("contextEntity must be of type '{0}'", typeof(UseCaseReference).Name));
            }
            else
            {
                // The only handler that returns data: it queries the EntityContextViewData of the
                // referenced use case through ViewDataServiceFactory.
                return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, useCaseReference.UseCase, 0);
            }
        }
    }
}
