/*
 * Converts an initial-activity ModelActivityElement to and from ActivityInitialElementDialogData,
 * and creates new elements under a parent. On load, an existing element provides Note, Name, owner
 * id and nested ElementViewData through ViewDataServiceFactory. Without an element, the parent
 * provides the owner id and the seed for initialising the nested data. On save, the
 * initial-activity kind is stamped and Note and Name are copied. Any nested data goes back through
 * the factory before the session persists the entity. New elements are attached to a ModelActivity
 * or IElement parent, and IDomainEntityWrapper parents are unwrapped first.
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
    /// 相応するActivityInitialElementDialogData基本属性のデータ添え字が提供して、
    /// </summary>
    public class ActivityInitialElementDialogDataService : EntityViewDataServiceBase<ActivityInitialElementDialogData, ModelActivityElement>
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
        protected override void CopyFromEntity(RiaSession session, ActivityInitialElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null) { // EDIT
                // The preload of grand-child counts happens only at depth 1. Other depths go
                // straight to the field copies.
                if (depth == 1)
                {
                    //Preload our grand-children counts to see where expanders need to appear.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                // Note and Name pass through unchanged, nulls included.
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // The nested ElementViewData is produced by the factory for this entity, with the
                // same depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                // An element without an Owner leaves OwnerEntityId as it was.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { // NEW
                // A new element takes its owner id from the parent. A null parent leaves the id
                // unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // The parent seeds the nested data since no element exists yet, and Note and Name
                // remain unset.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// 請求する基底表記オブジェクトデータのデータにてモデルエンティティデータ記憶域の記録フィールドを記録
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="targetEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="sourceViewData">請求する表記オブジェクトデータのインスタンス</param>
        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityInitialElementDialogData sourceViewData)
        {
            // Each save stamps the initial-activity kind, replacing any previous kind on the
            // element.
            targetEntity.Kind = ActivityElementKind.Control_Activity_Initial;

            // The dialog's Note and Name overwrite the entity's fields without any check.
            targetEntity.Note = sourceViewData.Note;
            
            targetEntity.Name = sourceViewData.Name;

            // The nested update is skipped when the dialog has no Element data, and the entity's
            // element-level values stay as they are.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Persisting is the last step, after all fields and the nested update are applied.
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

            // The order of checks matters. A parent that is both a ModelActivity and an IElement
            // is linked only through the ModelActivity property.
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

                // In this branch the parent's owned-elements list carries the link, and
                // ModelActivity on the new element stays unset.
                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The method recurses on the wrapped instance, so a wrapper around a ModelActivity
                // ends in the first branch.
                createdEntity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            // The result is null when the parent matches no branch.
            return createdEntity;
        }

        #endregion
    }
}
