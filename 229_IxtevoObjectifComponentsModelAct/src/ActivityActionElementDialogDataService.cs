/*
 * Builds the dialog data for an activity action element from a ModelActivityElement and writes
 * edits back. CopyFromEntity fills the name, the note, the nested element view data, the
 * additional children and the per-user dialog settings. When no entity exists yet, it sets only
 * the owner id and an initialized element. AfterCopyFromEntity then narrows the stereotype choices
 * in that element data. CopyToEntity saves the dialog settings, forces the kind to Action and
 * persists the entity, while CreateEntity attaches a new element to its parent and unwraps domain
 * wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityActionElementDialogDataService : EntityViewDataServiceBase<ActivityActionElementDialogData, ModelActivityElement>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityActionElementDialogData resultViewData,
            object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Empty default that is replaced only when an existing entity is read, and is used
            // only in that branch.
            IEnumerable<KeyValuePair<object, Type>> additionalChildrenExtendingEntities = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalChildrenExtendingEntities = 
                    ViewDataServiceFactory.LoadExtendingEntities<ActivityActionElementDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            // Rejects any existing element whose stereotype is neither ModelActivityAction nor
            // below it in the stereotype hierarchy; a null source, as for a new element, skips the
            // check.
            if (sourceEntity != null &&
                !sourceEntity.StereoType.IsStereotypeOrSubStereotypeOf("ModelActivityAction"))
                throw new Exception("_MESSAGE_|ModelActivityComponent_Exceptions_FunctionOnlyForActions");

            var dbUser = session.GetDatabaseUser();
            // Dialog settings are looked up by database user and view-data type, and are loaded
            // for new and existing elements alike.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());


            if (sourceEntity != null)
            {
                GrandChildCounts childrenCounts = null;

                // Grandchild counts are fetched only for the top-level request (depth 1); at any
                // other depth null is passed to the collection query below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    childrenCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity,
                    entityType, depth, filter);
                resultViewData.AdditionalChildren =
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildrenExtendingEntities,
                        depth, filter, childrenCounts);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                // For a new element nothing is read from an entity; the element view data is
                // initialized against the prospective parent instead.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity,
                    entityType, depth, filter);
            }
        }

        protected override void AfterCopyFromEntity(RiaSession session,
            ActivityActionElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            base.AfterCopyFromEntity(session, resultViewData, parentEntity, sourceEntity, entityType, depth, filter);

            // If the element data, its stereotype list or its items are missing, the
            // null-conditional chain leaves parentStereoType null, and the method returns without
            // changes, just as when no ModelActivityAction entry is present.
            var stereoTypes = resultViewData.Element?.AvailableStereoTypes?.Items;
            var parentStereoType =
                stereoTypes?.Find(st => (st.Name == "ModelActivityAction"));

            if (parentStereoType == null)
                return;


            // Iterates over a copy so entries can be removed from the live list. A stereotype is
            // kept only when its hierarchical id begins with that of ModelActivityAction; for
            // instance, with a parent id "A.B", "A.B.C" stays and "A.D" is removed.
            foreach (var stereoType in stereoTypes.ToArray())
            {
                if (!stereoType.HierarchicalSuperStereoTypeId.StartsWith(parentStereoType.HierarchicalSuperStereoTypeId))
                {
                    stereoTypes.Remove(stereoType);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity,
            ActivityActionElementDialogData sourceViewData)
        {
            // Kind is set to Action on every save, whatever the view data holds.
            targetEntity.Kind = ActivityElementKind.Action;

            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings,
                sourceViewData.GetType());


            targetEntity.Note = sourceViewData.Note;
            targetEntity.Name = sourceViewData.Name;

            // A null Element leaves the base element properties untouched.
            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);

            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Tests the parent's runtime type in order, and the first match wins. An activity becomes
        /// the element's ModelActivity, any other IElement takes the element into its owned
        /// elements, and a domain wrapper is unwrapped and handled recursively. Any other parent
        /// yields null, and parentEntity must not be null because the last test calls GetType on
        /// it.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement entity = null;

            if (parentEntity is ModelActivity)
            {
                var modelActivity = (ModelActivity) parentEntity;

                entity = new ModelActivityElement {ModelActivity = modelActivity};
            }
            else if (parentEntity is IElement)
            {
                var iElement = (IElement) parentEntity;

                entity = new ModelActivityElement();
                iElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
