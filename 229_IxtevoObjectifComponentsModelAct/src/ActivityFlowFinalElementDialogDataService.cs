/*
 * Reads and writes a ModelActivityElement of the flow-final kind through
 * ActivityFlowFinalElementDialogData, and creates new elements for a parent. Loading has two
 * paths. An existing element supplies Note, Name, owner id and nested ElementViewData. With no
 * element, the owner id comes from the parent and the nested data is initialised through
 * ViewDataServiceFactory. Saving forces the flow-final kind, copies the dialog's Note and Name,
 * lets the factory apply any nested data, and calls SaveOrUpdate on the session. Creation attaches
 * a new element to a ModelActivity or IElement parent, and unwraps IDomainEntityWrapper parents
 * until one of those matches.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// 相応するActivityFlowFinalElementDialogData基本属性のデータ添え字が提供して、
    /// </summary>
    public class ActivityFlowFinalElementDialogDataService : EntityViewDataServiceBase<ActivityFlowFinalElementDialogData, ModelActivityElement>
    {
        #region Protected Function

        /// <summary>
        /// 請求する表記オブジェクトデータ基本属性と基底表記オブジェクトデータ基本属性を初期化し、
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="resultViewData">保存結果に返可する表記オブジェクトデータのインスタンス</param>
        /// <param name="parentEntity">請求する表記オブジェクトデータのモデルエンティティのパアレントエンティティのインスタンス</param>
        /// <param name="sourceEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="entityType">表記オブジェクトのモデルエンティティの型</param>
        /// <param name="depth">添え字する子下位エンティティのため、表記オブジェクトデータを分解するの度</param>
        /// <param name="filter">添え字されます子エンティティのほうフィルタ</param>
        protected override void CopyFromEntity(RiaSession session, ActivityFlowFinalElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null) { // EDIT
                // Only a depth of 1 triggers the grand-child count preload. At depth 0 or 2 the
                // fields are copied without it.
                if (depth == 1)
                {
                    //Preload our grand-children counts to see where expanders need to appear.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // The nested ElementViewData comes from the factory for the same entity, with the
                // same depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                // If the element has no Owner, OwnerEntityId is left at the value the view data
                // already had.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { // NEW
                // The parent acts as owner for a new element. A null parent leaves OwnerEntityId
                // unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// 請求する基底表記オブジェクトデータのデータにてモデルエンティティデータ記憶域の記録フィールドを記録
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="targetEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="sourceViewData">請求する表記オブジェクトデータのインスタンス</param>
        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityFlowFinalElementDialogData sourceViewData)
        {
            // The kind is written on every save, so an element passed through this service always
            // leaves as flow-final.
            targetEntity.Kind = ActivityElementKind.Control_Flow_Final;

            // The dialog's Note and Name replace the entity's values unconditionally, including
            // null.
            targetEntity.Note = sourceViewData.Note;

            targetEntity.Name = sourceViewData.Name;

            // Nested data is applied only when the dialog supplies it. Otherwise the entity's
            // element-level values remain.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // The save runs after every field and the nested update are in place.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// モデルエンティティのインスタンスを作成し、
        /// </summary>
        /// <param name="session">作成済みモデルエンティティのセッションオブジェクト</param>
        /// <param name="parentEntity">親ノードのエンティティインスタンス</param>
        /// <returns>請求するモデルエンティティのインスタンス</returns>
        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement createdEntity = null;

            // Checks run in order, so a parent that is both a ModelActivity and an IElement is
            // linked through ModelActivity only.
            if (parentEntity is ModelActivity)
            {
                ModelActivity modelActivity = (ModelActivity)parentEntity;
                createdEntity = new ModelActivityElement();
                createdEntity.ModelActivity = modelActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                createdEntity = new ModelActivityElement();

                // The IElement branch leaves the new element's ModelActivity unset and relies on
                // the parent's owned-elements list.
                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes back through the same checks. A wrapper around a
                // wrapper is unwrapped again.
                createdEntity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            // An unmatched parent type gives null.
            return createdEntity;
        }

        #endregion
    }
}
