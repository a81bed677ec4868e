/*
 * Converts a goal to and from the data its edit dialog shows, and builds a new goal under a given
 * parent. CopyFromEntity fills the dialog from a live goal. For a new goal it instead sets an
 * owner and initialises empty sub-views. CopyToEntity writes the dialog back, generating an
 * identifier for goals that are not yet persisted. It then saves the goal before saving its
 * owning-stakeholder list. CopyFromEntityRevision fills the same dialog from a stored revision.
 * Sub-views and extension children are delegated to ViewDataServiceFactory, passing the same
 * session, depth and filter through, so nested views are filtered consistently.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    public class GoalDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision>
    {
        /// <summary>
        /// Has two paths. When sourceEntity is non-null it copies the goal's text fields and
        /// queries its child views. When it is null (a goal being created) it only resolves the
        /// owner and initialises the sub-views empty, leaving Name and the other text fields
        /// untouched.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Extension children are loaded only for an existing goal; on the creation path this
            // empty list is never read.
            IEnumerable<KeyValuePair<object, Type>> loadedEntities = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, System.Type>>();
            if ((sourceEntity != null))
            {
                loadedEntities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.LoadExtendingEntities<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);
            // Runs on both paths, so a new-goal dialog gets settings too. The key is the current
            // database user plus the runtime type of the view data, so a subclass of
            // GoalDialogData would read its own settings.
            resultViewData.DialogSettings = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
            if ((sourceEntity != null))
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only for the top-level item (depth 1). At any
                // other depth null is passed to both collection queries below.
                if ((depth == 1))
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.Restrictions = sourceEntity.Restrictions;
                resultViewData.Source = sourceEntity.Source;
                resultViewData.Reason = sourceEntity.Reason;
                resultViewData.Risks = sourceEntity.Risks;
                resultViewData.BenefitForStakeholder = sourceEntity.BenefitForStakeholder;
                resultViewData.Identifier = sourceEntity.Identifier;
                // Relationships are passed through GetItems under the member name
                // "IncomingOwnsRelationships" with the caller's filter before each is built as
                // OwningStakeholdersViewData.
                resultViewData.IncomingOwnsRelationships = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.OwningStakeholdersViewData>(session, GetItems(session, sourceEntity.IncomingOwnsRelationships, "IncomingOwnsRelationships", filter), depth, filter, grandChildCounts);
                // The state and history views are read from the underlying Instance, while the
                // descriptive-links view at the next step is built from the Goal wrapper itself.
                resultViewData.Element = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.GoalDialogGoalDescriptiveLinksView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, loadedEntities, depth, filter, grandChildCounts);
                // Package takes precedence over ParentAsPattern. If the goal has neither,
                // OwnerEntityId is not assigned and keeps whatever value the view data already
                // had.
                if ((sourceEntity.Package != null))
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else
                {
                    if ((sourceEntity.ParentAsPattern != null))
                    {
                        resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    }
                }

            }
            else
            {
                // On the creation path the owner is the parent exactly as passed, and the
                // sub-views are initialised against that parent rather than queried.
                // IncomingOwnsRelationships and AdditionalChildren are not set here.
                if ((parentEntity != null))
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.GoalDialogGoalDescriptiveLinksView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// The reverse of CopyFromEntity. It writes the text fields and Identifier onto the goal,
        /// forwards any non-null sub-views to their own services, persists the goal and then
        /// reconciles its incoming owns relationships.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData sourceViewData)
        {
            // For a goal not yet persisted, the generated identifier overwrites whatever
            // Identifier the dialog carried, and that value is then copied onto the entity below.
            // A persistent goal keeps the identifier typed in the dialog. This path needs
            // sourceViewData.Element to be non-null, because GenerateIdentifier reads its
            // StereoTypeId.
            if ((targetEntity.IsEntityPersistent == false))
            {
                sourceViewData.Identifier = GenerateIdentifier(session, targetEntity, sourceViewData);
            }
            // Dialog settings are written back whether or not the goal is new.
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Content = sourceViewData.Content;
            targetEntity.Restrictions = sourceViewData.Restrictions;
            targetEntity.Source = sourceViewData.Source;
            targetEntity.Reason = sourceViewData.Reason;
            targetEntity.Risks = sourceViewData.Risks;
            targetEntity.BenefitForStakeholder = sourceViewData.BenefitForStakeholder;
            targetEntity.Identifier = sourceViewData.Identifier;
            // Both sub-views are optional: a null one leaves that part of the entity unchanged
            // instead of clearing it.
            if ((sourceViewData.Element != null))
            {
                Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            if ((sourceViewData.GoalDialogGoalDescriptiveLinksView != null))
            {
                Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.GoalDialogGoalDescriptiveLinksView);
            }
            // The goal is handed to the session first. SaveOwnedEntityList then matches the goal's
            // IncomingOwnsRelationships against the list edited in the dialog.
            session.SaveOrUpdate(targetEntity);
            Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.IncomingOwnsRelationships, sourceViewData.IncomingOwnsRelationships);
        }
        /// <summary>
        /// Creates a Goal attached to the parent, testing the parent type in this order: IPackage,
        /// Pattern, IElement, and finally any IDomainEntityWrapper, which is unwrapped with
        /// GetInstance and retried. For example, a wrapper around a Pattern recurses once and lands
        /// in the Pattern branch, setting ParentAsPattern. A parent matching none of these yields
        /// null.
        /// </summary>
        protected override Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal autoGeneratedWrapperGoal = null;
            // A parent that is both an IPackage and an IElement is treated as a package, because
            // this test comes first.
            if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage parentEntityAsPackage = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)(parentEntity));
                autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                autoGeneratedWrapperGoal.Package = parentEntityAsPackage;
            }
            else
            {
                if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern))
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern parentEntityAsPattern = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)(parentEntity));
                    autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                    autoGeneratedWrapperGoal.ParentAsPattern = parentEntityAsPattern;
                }
                else
                {
                    if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentEntityAsIElement = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)(parentEntity));
                        autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                        autoGeneratedWrapperGoal.Instance.Parent = parentEntityAsIElement;
                    }
                    else
                    {
                        if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                        {
                            autoGeneratedWrapperGoal = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
                        }
                    }
                }
            }

            return autoGeneratedWrapperGoal;
        }

        /// <summary>
        /// Follows CopyFromEntity but reads a GoalRevision. It loads no dialog settings and sets no
        /// OwnerEntityId, and the sub-view queries omit entityType. A null revision leaves the view
        /// data completely unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalDialogData resultViewData, object parentEntity, GoalRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> loadedEntities = new List<KeyValuePair<object, Type>>();
            if ((sourceEntity != null))
            {
                loadedEntities = ViewDataServiceFactory.LoadExtendingEntities<GoalDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if ((sourceEntity != null))
            {
                GrandChildCounts grandChildCounts = null;
                if ((depth == 1))
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.Restrictions = sourceEntity.Restrictions;
                resultViewData.Source = sourceEntity.Source;
                resultViewData.Reason = sourceEntity.Reason;
                resultViewData.Risks = sourceEntity.Risks;
                resultViewData.BenefitForStakeholder = sourceEntity.BenefitForStakeholder;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.IncomingOwnsRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwningStakeholdersViewData>(session, GetItems(session, sourceEntity.IncomingOwnsRelationships, "IncomingOwnsRelationships", filter), depth, filter, grandChildCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.GoalDialogGoalDescriptiveLinksView = ViewDataServiceFactory.QueryViewData<GoalDialogGoalDescriptiveLinksViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, loadedEntities, depth, filter, grandChildCounts);
            }
        }
        
        /// <summary>
        /// Looks up the stereotype chosen in the dialog's Element view by its id. It passes that
        /// stereotype together with the goal's Instance to the shared identifier generator and
        /// returns the result.
        /// </summary>
        private static string GenerateIdentifier(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData sourceViewData)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType parentStereoType = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.Element.StereoTypeId);
            return Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration.IdentifierGeneration.GenerateIdentifier(session, parentStereoType, targetEntity.Instance, true);
        }
        
    }
}
