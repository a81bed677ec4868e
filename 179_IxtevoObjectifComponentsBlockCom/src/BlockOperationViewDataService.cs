using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Service that turns a block operation into the view data used for its tree node, including
    /// the owner id and the current element state.
    /// </summary>
    public class BlockOperationViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockOperationViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation>
    {
        #region CopyFromEntity

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntity(RiaSession session, BlockOperationViewData resultViewData, object parentEntity, BlockOperation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation
            int childDepth = Math.Max(0, depth - 1);

            // The stereotype hierarchy is read only when an entity is given and its instance has a
            // stereotype; when no entity is given the property keeps its default.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are gathered only at depth 1; at any other depth this step is
                // skipped.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }


                // Copy other (non related) properties to their viewdata counterparts..
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // A block owner wins over a pattern owner; if the operation has neither,
                // OwnerEntityId is left unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no source entity the view data describes a new operation, so the owner
                // comes from the parent it will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Element state is initialised from the parent rather than queried, since there is
                // no instance to read it from.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Static method for loading the extending entities defined in this service
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="parentViewDataType">The type of the parent viewdata for which the extend entities are loaded</param>
        /// <param name="extensionPointName">Identified the extension point for which the extending entities are loaded</param>
        /// <param name="parentEntity">The entity from which the additional info is based</param>
        /// <returns>An IEnumerable with the extending entities in a KeyValuePair with the second value being the extending viewdata type</returns>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // ..Check out types of added viewdata (configured.)..            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData")
            {
                // Pattern operations are added only at the "AdditionalChildren" extension point of
                // a pattern view, and only when the parent really is a Pattern; any other
                // combination yields nothing.
                if (extensionPointName == "AdditionalChildren" && parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)
                {
                    // Loading pattern block operations under owner pattern..
                    foreach (object obj in GetItems(session, ((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity).GetPatternBlockOperations(session), "PatternBlockOperations", filter))
                    {
                        // Each item is paired with BlockOperationViewData so the caller builds it
                        // with this service's view data type.
                        yield return new KeyValuePair<object, Type>(obj, typeof(BlockOperationViewData));
                    }
                }
            }
        }
        #endregion

    }
}
