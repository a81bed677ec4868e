/*
 * Links use cases to a goal through goal-derived relationships, and creates new use cases derived
 * from a goal. ExecuteCommand picks one of four operations by its operation id string.
 * AssignUseCases loads each input entity as a use case and adds a relationship to the goal unless
 * a matching one already exists. The dialog operations build UseCaseDialogData filled in from the
 * goal, with a name made unique within the package and the global use case stereotype. The
 * create-and-init operation inserts the dialog's use case and returns fresh dialog data for the
 * same goal; CreateFromGoalDerivedUseCase builds the use case and its relationship directly in a
 * chosen package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
    public class DeriveService : IModelService
    {
        #region methods
        /// <summary>
        /// When the wrapped instance is a diagram node, its semantic element is returned, so a goal
        /// placed on a diagram and the goal itself resolve to the same element; any other instance
        /// is cast to IElement directly.
        /// </summary>
        static IElement GetSemanticElement(AbstractDomainEntityWrapper serverGoalOrGoalNode)
        {
            object serverElement = serverGoalOrGoalNode.GetInstance();

            if(serverElement is IAbstractDiagramNode)
            {
                return ((IDiagramElement)serverElement).SemanticElement;
            }
            else
            {
                return serverElement.CastToIElement();
            }
        }

        /// <summary>
        /// Searches only the use case's owned dependencies, matching those whose server is the
        /// goal's semantic element and whose client is this same use case.
        /// </summary>
        static bool DerivedRelationShipExists(IUseCase clientUseCase, AbstractDomainEntityWrapper serverGoal)
        {
            return clientUseCase.OwnedElements.OfType<IDomainDependency>().
               Any(dd => dd.ServerElement == GetSemanticElement(serverGoal) &&
                         dd.ClientElement == clientUseCase);
        }

        /// <summary>
        /// Returns without changes when a matching dependency already exists, so assigning the same
        /// use cases twice adds no duplicate relationships. The new relationship uses the client
        /// use case as both ParentUseCase and UseCase.
        /// </summary>
        static void CreateDerivedRshp(RiaSession session, IUseCase clientUseCase, AbstractDomainEntityWrapper serverGoal)
        {
            if(DerivedRelationShipExists(clientUseCase, serverGoal))
            {
                return;
            }

            var goalDerivedRshp = new GoalDerivedUseCaseRshp(session)
            {
                Name = string.Empty,
                ParentUseCase = clientUseCase,
                UseCase = clientUseCase,
            };

            // The server element is set to the same semantic element that
            // DerivedRelationShipExists compares against, so later assignments detect this
            // relationship.
            goalDerivedRshp.Instance.ServerElement = GetSemanticElement(serverGoal);
            goalDerivedRshp.StereoType = session.GetGlobalStereoTypeByType(typeof(GoalDerivedUseCaseRshp));

            session.SaveOrUpdate(goalDerivedRshp);
        }
        #endregion

        #region IModelService implementation
        /// <summary>
        /// contextEntity must be an AbstractDomainEntityWrapper, or the cast throws
        /// InvalidCastException. The EntityId of each input view data is loaded as a use case and
        /// linked to the goal. The result is always null.
        /// </summary>
        public ViewData AssignUseCases(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            var serverGoal = (AbstractDomainEntityWrapper)contextEntity;

            foreach(var viewData in inputViewDatas)
            {
                IUseCase clientUseCase = EntityService.QueryEntity<IUseCase>(session, viewData.EntityId);

                CreateDerivedRshp(session, clientUseCase, serverGoal);
            }

            return resultViewData;
        }
        #endregion

        #region IModelService implementation
        /// <summary>
        /// Operation ids are matched by exact, case-sensitive string comparison; for example
        /// "assignUseCases" reaches the else branch and throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;

            if(operationId == "AssignUseCases")
            {
                resultViewData = AssignUseCases(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "QueryCreateFromGoalDerivedUseCaseDialogData")
            {
                resultViewData = QueryCreateFromGoalDerivedUseCaseDialogData(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "CreateFromGoalDerivedUseCaseAndInitDialogData")
            {
                resultViewData = CreateFromGoalDerivedUseCaseAndInitDialogData(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "CreateFromGoalDerivedUseCase")
            {
                resultViewData = CreateFromGoalDerivedUseCase(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }
        #endregion

        #region IModelService implementation
        /// <summary>
        /// A null or non-wrapper contextEntity throws ArgumentException. A package chosen in the
        /// input settings becomes the owner; otherwise the goal's own owner is used. Returns null
        /// when the wrapper cannot be cast to IElement.
        /// </summary>
        public ViewData QueryCreateFromGoalDerivedUseCaseDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var serverGoal = contextEntity as AbstractDomainEntityWrapper;

            if(!(contextEntity is AbstractDomainEntityWrapper))
            {
                throw new ArgumentException("contextEntity");
            }

            IElement owner = GetUseCaseOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());
            IElement sourceIElement;

            if(serverGoal.TryCastToIElement(out sourceIElement))
            {
                if(owner == null)
                {
                    owner = sourceIElement.Owner;
                }

                return QueryCreateFromGoalDerivedUseCaseDialogData(session, sourceIElement, owner);
            }

            return null;
        }

        private UseCaseDialogData QueryCreateFromGoalDerivedUseCaseDialogData(RiaSession session, IElement derivedFromGoal, IElement owner)
        {
            // The dialog data is initialized against the owner; its OwnerEntityId is later loaded
            // as a package to compute the proposed name.
            var dialogData = ViewDataServiceFactory.InitViewData<UseCaseDialogData>(session, owner, 0, new List<Filter>());
            
            var deriivingGoalViewData = new DerivingGoalViewData();

            deriivingGoalViewData.GoalId = EntityService.GetEntityId(session, derivedFromGoal);
            deriivingGoalViewData.GoalName = derivedFromGoal.Name;
            deriivingGoalViewData.GoalStereoTypeName = derivedFromGoal.StereoType.Name;
            deriivingGoalViewData.GoalStereoTypeId = EntityService.GetEntityId(session, derivedFromGoal.StereoType);
            deriivingGoalViewData.GoalStereoTypeHierarchy = derivedFromGoal.StereoType.GetStereoTypeHierarchy(session);

            // The dialog carries exactly one deriving goal, the one the use case is derived from.
            dialogData.ChildGoalDerivedUseCaseRshps = new ViewDataCollection<DerivingGoalViewData>(new List<DerivingGoalViewData>() { deriivingGoalViewData });
            // The proposed name is the goal name, made unique among the package's use case names;
            // a goal "Login" in a package that already holds "Login" yields "Login (1)".
            dialogData.Name = GetNewRequirementName(session, derivedFromGoal.Name, EntityService.QueryEntity<IPackage>(session, dialogData.OwnerEntityId));
            dialogData.Element.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(IUseCase)));

            return dialogData;
        }

        /// <summary>
        /// The first input must be UseCaseDialogData or ArgumentException is thrown. After
        /// insertion, the created use case must have at least one goal-derived relationship,
        /// otherwise an exception is thrown; the goal of the first relationship feeds the next
        /// dialog.
        /// </summary>
        public ViewData CreateFromGoalDerivedUseCaseAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var dialogData = inputViewDatas.FirstOrDefault() as UseCaseDialogData;

            if(dialogData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            EntityId createdUseCaseId = ViewDataServiceFactory.InsertViewData(session, dialogData);
            
            GoalDerivedUseCaseRshp goalDerivedRshp = 
                EntityService.QueryEntity<IUseCase>(session, createdUseCaseId)
                    .GetGoalDerivedUseCaseRshps(session)
                    .FirstOrDefault();

            if(goalDerivedRshp == null)
            {
                throw new Exception("goal derived relationship was not created");
            }

            IDomainEntityWrapper derievedFromGoal = goalDerivedRshp.Goal;

            // Pending changes are flushed before the owner is loaded and the dialog data is
            // rebuilt in the same session.
            session.Flush();
            IElement owner = EntityService.QueryEntity<IElement>(session, dialogData.OwnerEntityId);// owner of the created use case
            ViewData resultViewData = null;
            IElement derivedElement;

            // When the goal cannot be cast to IElement, no dialog data is built and null is
            // returned.
            if (derievedFromGoal.TryCastToIElement(out derivedElement))
            {
                resultViewData = QueryCreateFromGoalDerivedUseCaseDialogData(session, derivedElement, owner);
            }

            return resultViewData;
        }

        /// <summary>
        /// Only the first entry is examined, and its target counts only when its EntityTypeId
        /// equals IPackage's full type name; in all other cases null is returned so the caller
        /// falls back to the goal's owner.
        /// </summary>
        IElement GetUseCaseOwnerFromInputViewDatas(RiaSession session, IEnumerable<SelectTargetDialogSettingElementViewData> inputViewDatas)
        {
            IElement owner = null;

            if(inputViewDatas.Any())
            {
                if(inputViewDatas.First().TargetId.EntityTypeId == typeof(IPackage).FullName)
                {
                    owner = EntityService.QueryEntity<IElement>(session, inputViewDatas.First().TargetId);
                }
            }

            return owner;
        }

        static string GetNewRequirementName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            return GetUniqueName(targetPackage.UseCases.Select(uc => uc.Name).ToList(), sourceName);
        }

        /// <summary>
        /// Appends " (n)" starting at 1 and counting up until the name is free. With existing names
        /// "A" and "A (1)", candidate "A" tries "A (1)", which is taken, then returns "A (2)".
        /// Comparison uses the list's default, case-sensitive string equality.
        /// </summary>
        static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            string uniqueName = newNameCandidate;

            if(!existingNames.Contains(uniqueName))
            {
                return uniqueName;
            }

            long index = 1;
            uniqueName = string.Format("{0} ({1})", newNameCandidate, index);

            while(existingNames.Contains((uniqueName)))
            {
                ++index;
                uniqueName = string.Format("{0} ({1})", newNameCandidate, index);
            }

            return uniqueName;
        }

        /// <summary>
        /// The first input view data identifies the goal: its EntityId is loaded as a domain
        /// element and wrapped with the goal wrapper type named by its full type name. A
        /// SelectTargetDialogData must also be present, and its selected target must be a package.
        /// The result is always null.
        /// </summary>
        public ViewData CreateFromGoalDerivedUseCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData devianceContextViewData = inputViewDatas.OfType<ViewData>().FirstOrDefault();

            if(devianceContextViewData == null)
            {
                throw new ArgumentException("devianceContextViewData is not set");
            }

            IDomainEntityWrapper sourceElement = EntityService.GetWrapperInstance(session, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", EntityService.QueryEntity<IDomainElement>(session, devianceContextViewData.EntityId));

            if(sourceElement == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var dialog = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault();

            if(dialog == null)
            {
                throw new Exception("dialogData not set");
            }

            IPackage targetPackage = EntityService.QueryEntity<IElement>(session, dialog.SelectedTargetId) as IPackage;
                        
            if(targetPackage == null)
            {
                throw new ArgumentException("owner must be of type IPackage");
            }

            RiaContextService.GetElementContext<object>(session,
                EntityService.GetEntityId(session, targetPackage), ContextSearchOption.Default);
                        
            IStereoType usecaseType = session.GetGlobalStereoTypeByType(typeof(IUseCase));
            var useCase = new IUseCase
            {
                Name = GetNewRequirementName(session, sourceElement.CastToIElement().Name, targetPackage),
                StereoType = usecaseType,
                Owner = targetPackage
            };

            // The identifier is generated only after name, stereotype and owner are set, because
            // the generator receives the populated use case.
            useCase.Identifier = IdentifierGeneration.GenerateIdentifier(session,
                usecaseType, useCase, true);
            
            var rshp = new GoalDerivedUseCaseRshp(session);
            
            rshp.Name = string.Empty;
            // This path looks up the relationship stereotype by name and sets Goal on the wrapper,
            // whereas CreateDerivedRshp looks it up by type and sets the instance's ServerElement.
            rshp.StereoType = session.GetGlobalStereoTypeByName("GoalDerivedUseCaseRshp");
            rshp.ParentUseCase = useCase;
            rshp.UseCase = useCase;
            rshp.Goal = sourceElement;

            // The use case is saved before the relationship that refers to it as both
            // ParentUseCase and UseCase.
            session.SaveOrUpdate(useCase);
            session.SaveOrUpdate(rshp);

            return null;
        }
        #endregion
    }
}
