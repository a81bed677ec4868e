/*
 * Converts a decision-kind ModelActivityElement to and from ActivityDecisionElementDialogData, and
 * creates new elements under a parent, by overriding three hooks of EntityViewDataServiceBase.
 * CopyFromEntity fills the view data from an existing element, or from the parent when there is no
 * element yet. It hands the nested ElementViewData to ViewDataServiceFactory. CopyToEntity works
 * the other way: it stamps the decision kind, copies Note and Name, passes the nested data back
 * through the factory and saves through the session. CreateEntity attaches a fresh element to a
 * ModelActivity or IElement parent, and unwraps IDomainEntityWrapper parents first.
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
    /// 相応するActivityDecisionElementDialogData基本属性のデータ添え字が提供して、
    /// </summary>
    public class ActivityDecisionElementDialogDataService : EntityViewDataServiceBase<ActivityDecisionElementDialogData, ModelActivityElement>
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
        protected override void CopyFromEntity(RiaSession session, ActivityDecisionElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null) { // EDIT
                // The preload runs only when depth is exactly 1. A request at depth 0 or 2 skips
                // it and goes straight to copying the fields.
                if (depth == 1)
                {
                    //Preload our grand-children counts to see where expanders need to appear.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // The nested ElementViewData is built by the factory from the same entity, and the
                // caller's depth and filter are passed on unchanged.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                // An element with no Owner leaves OwnerEntityId at whatever value the view data
                // already held.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { // NEW
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Nothing exists yet, so the nested data is seeded from the parent. Note and Name
                // are not set on this path.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// 請求する基底表記オブジェクトデータのデータにてモデルエンティティデータ記憶域の記録フィールドを記録
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="targetEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="sourceViewData">請求する表記オブジェクトデータのインスタンス</param>
        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityDecisionElementDialogData sourceViewData)
        {
            // The kind is forced on every save, whatever the element held before, so any element
            // written through this service becomes a decision.
            targetEntity.Kind = ActivityElementKind.Control_Decision;

            targetEntity.Note = sourceViewData.Note;

            targetEntity.Name = sourceViewData.Name;

            // Without nested Element data, the entity's element-level properties are left as they
            // are, not cleared.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // SaveOrUpdate comes last, so the kind, the copied fields and the nested update are
            // all on the entity when the session receives it.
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

            // The type checks run in order. A parent that is both a ModelActivity and an IElement
            // takes this branch and is linked only through the ModelActivity property.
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

                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses. For example, a wrapper around a
                // ModelActivity yields an element linked to that activity.
                createdEntity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            // A parent that matches none of the three cases gives a null result.
            return createdEntity;
        }

        #endregion
    }
}
