/*
 * Maps a block's reference properties and part properties (BlockAggregation) between entities,
 * their revisions and dialog view data. Reading goes through CopyFromEntity or
 * CopyFromEntityRevision, which copy scalar fields, turn related entities into ids through the
 * session and delegate nested view data to ViewDataServiceFactory. The revision variants set no
 * owner id. Writing uses CreateEntity, which attaches a new entity to a Block, an IElement or the
 * instance behind a domain wrapper. CopyToEntity then writes the view data back and saves through
 * the session.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Fills BlockNodeReferencePropertyViewData from a ReferenceProperty or its revision; no create
    /// or write-back methods are defined for it here.
    /// </summary>
    public class BlockNodeReferencePropertyViewDataService
        : EntityAndRevisionViewDataServiceBase<BlockNodeReferencePropertyViewData, ReferenceProperty, ReferencePropertyRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            BlockNodeReferencePropertyViewData resultViewData,
            object parentEntity,
            ReferenceProperty sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Type and StereoType are optional: each dependent field is filled only when its
                // reference is non-null, and otherwise the view data keeps its prior value.
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype hierarchy is resolved with the session, whereas the
                    // stereotype name below is copied directly from the entity.
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                }
                // The owning block supplies OwnerEntityId. With no source entity, the caller's
                // parentEntity is used instead; if both are missing, the id is not set.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
        /// <summary>
        /// Repeats CopyFromEntity for a revision, with the same null guards, but reads no Block and
        /// so never sets OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockNodeReferencePropertyViewData resultViewData,
            object parentEntity,
            ReferencePropertyRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                }
            }
        }
    }




    /// <summary>
    /// Loads and saves the list of initial value properties that belong to a ReferenceProperty.
    /// </summary>
    public class ReferencePropertyInitialValuesDialogDataService
        : EntityViewDataServiceBase<ReferencePropertyInitialValuesDialogData, ReferenceProperty>
    {

        protected override void CopyFromEntity(
            RiaSession session,
            ReferencePropertyInitialValuesDialogData resultViewData,
            object parentEntity,
            ReferenceProperty sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // Counts stay null except at depth 1, where they are fetched by the property's id
                // and passed on to the collection query below.
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    counts = GetGrandChildCounts(session, resultEntityId);
                }

            // GetItems receives the property's InitialValueProperties, the member name and the
            // filters, and returns the items that are then mapped to
            // InitialValuesDialogInitialValuePropertyViewData at the same depth.
            IEnumerable<InitialValueProperty> realm = GetItems(session, sourceEntity.InitialValueProperties, "InitialValueProperties", filter);
                resultViewData.InitialValueProperties = ViewDataServiceFactory.QueryViewDataCollection<InitialValuesDialogInitialValuePropertyViewData>(session, realm, depth, filter, counts);



                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
        protected override void CopyToEntity(
            RiaSession session,
            ReferenceProperty targetEntity,
            ReferencePropertyInitialValuesDialogData sourceViewData)
        {
            // The reference property goes to SaveOrUpdate before its owned list is handled, so the
            // owner has been given to the session before its items are saved.
            session.SaveOrUpdate(targetEntity);

            // The owner, its current InitialValueProperties and the edited list from the dialog
            // are handed together to SaveOwnedEntityList.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.InitialValueProperties, sourceViewData.InitialValueProperties);
        }
        /// <summary>
        /// Creates a ReferenceProperty attached to the given parent; a parent that matches none of
        /// the cases below yields null.
        /// </summary>
        protected override ReferenceProperty CreateEntity(
            RiaSession session,
            object parentEntity)
        {
            ReferenceProperty resultEntity = null;
            // Block is tested before IElement, so a Block parent sets the Block link, while any
            // other IElement parent only becomes Instance.Parent.
            if (parentEntity is Block)
            {
                var localParentEntity = (Block)parentEntity;
                resultEntity = new ReferenceProperty(session);

                resultEntity.Block = localParentEntity;
            }
            else if (parentEntity is IElement)
            {
                var localParentEntity = (IElement)parentEntity;
                resultEntity = new ReferenceProperty(session);

                resultEntity.Instance.Parent = localParentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A domain wrapper is unwrapped and its instance is run through the same checks
                // again, so nested wrappers are peeled one level per call.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
        }
    }




    /// <summary>
    /// Dialog data for a part property (BlockAggregation): role name, cardinality, description,
    /// stereotype, part type, element data and extension-supplied children.
    /// </summary>
    public class PartPropertyDialogDataService
        : EntityAndRevisionViewDataServiceBase<PartPropertyDialogData, BlockAggregation, BlockAggregationRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PartPropertyDialogData resultViewData,
            object parentEntity,
            BlockAggregation sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);

            // Starts empty. It is filled by LoadExtendingEntities under the "AdditionalChildren"
            // key only when an aggregation is present, which is also the only case in which it is
            // read below.
            IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PartPropertyDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            // Tab position settings are looked up per database user and per view data type. They
            // are filled even when there is no source entity, so a new dialog also gets the user's
            // layout.
            DatabaseUser user = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Counts are fetched only at depth 1 and go to the AdditionalChildren query; at
                // other depths null is passed.
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    counts = GetGrandChildCounts(session, resultEntityId);
                }
                // The dialog's Name, Cardinality and Description come from the Part-prefixed
                // fields of the aggregation. TypeId and TypeName describe the part block, with the
                // name read from the part's Instance.
                resultViewData.Name = sourceEntity.PartRoleName;
                resultViewData.Cardinality = sourceEntity.PartCardinality;
                resultViewData.Description = sourceEntity.PartDescription;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Part != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Part);
                    resultViewData.TypeName = sourceEntity.Part.Instance.Name;
                }
                // entityType is forwarded to the element query here; the revision path calls the
                // overload without it.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, counts);
                if (sourceEntity.ParentBlock != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentBlock);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                // For a new part the element view data is initialised from the parent entity, not
                // queried, and AdditionalChildren stays unset.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        protected override void CopyToEntity(
            RiaSession session,
            BlockAggregation targetEntity,
            PartPropertyDialogData sourceViewData)
        {

            // A null name becomes an empty string before it is copied, so PartRoleName is never
            // set to null from this method.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";

            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockAggregation));

            // Tab layout changes are stored through SettingsServices, keyed by the view data type;
            // this matches the read done in CopyFromEntity.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.PartRoleName = sourceViewData.Name;
            targetEntity.PartCardinality = sourceViewData.Cardinality;
            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            targetEntity.PartDescription = sourceViewData.Description;
            // Element is optional in the incoming data; when it is absent, the instance's element
            // fields are left unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            // The aggregation is saved last, after every field and the element update have been
            // applied.
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Resolves the parent in the same way as the reference property dialog: a Block becomes
        /// ParentBlock, an IElement becomes Instance.Parent, a domain wrapper is unwrapped and
        /// retried, and anything else yields null.
        /// </summary>
        protected override BlockAggregation CreateEntity(
            RiaSession session,
            object parentEntity)
        {
            BlockAggregation resultEntity = null;
            if (parentEntity is Block)
            {
                var localParentEntity = (Block)parentEntity;
                resultEntity = new BlockAggregation(session);

                resultEntity.ParentBlock = localParentEntity;
            }
            else if (parentEntity is IElement)
            {
                var localParentEntity = (IElement)parentEntity;
                resultEntity = new BlockAggregation(session);

                resultEntity.Instance.Parent = localParentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
        }
        /// <summary>
        /// Revision counterpart of CopyFromEntity, with the same field mapping and extension
        /// children. It has no tab settings and no owner id, and it does no element initialisation
        /// when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            PartPropertyDialogData resultViewData,
            object parentEntity,
            BlockAggregationRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
       {
            int childDepth = System.Math.Max(0, depth - 1);

            IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PartPropertyDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    counts = GetGrandChildCounts(session, resultEntityId);
                }
                resultViewData.Name = sourceEntity.PartRoleName;
                resultViewData.Cardinality = sourceEntity.PartCardinality;
                resultViewData.Description = sourceEntity.PartDescription;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Part != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Part);
                    resultViewData.TypeName = sourceEntity.Part.Instance.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, counts);
            }
        }
    }
}
