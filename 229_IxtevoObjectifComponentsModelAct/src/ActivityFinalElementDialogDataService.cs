/*
 * Maps a ModelActivityElement of the final-activity kind to and from
 * ActivityFinalElementDialogData, and creates such elements under a parent. CopyFromEntity has two
 * paths. The edit path reads Note, Name, owner id and nested ElementViewData from the existing
 * element. The new path takes the owner id from the parent and asks ViewDataServiceFactory to
 * initialise the nested data. CopyToEntity sets the final-activity kind, writes the two text
 * fields and the nested data back, and saves the entity. CreateEntity links a new element to a
 * ModelActivity or IElement parent, unwrapping IDomainEntityWrapper parents recursively.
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
    /// 相応するActivityFinalElementDialogData基本属性のデータ添え字が提供して、
    /// </summary>
    public class ActivityFinalElementDialogDataService : EntityViewDataServiceBase<ActivityFinalElementDialogData, ModelActivityElement>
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
        protected override void CopyFromEntity(RiaSession session, ActivityFinalElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null) { // EDIT
                // Grand-child counts are preloaded only for a depth of 1. Any other depth,
                // including 0, skips this step.
                if (depth == 1)
                {
                    //Preload our grand-children counts to see where expanders need to appear.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                // Note and Name are copied as they stand, so a null on the entity shows as null in
                // the dialog.
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // The factory builds the nested ElementViewData from this same entity and receives
                // the unchanged depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    // This is reached only when Owner is set. Otherwise OwnerEntityId keeps its
                    // earlier value.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { // NEW
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // The nested data is initialised from the parent entity because there is no
                // element to read from yet.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// 請求する基底表記オブジェクトデータのデータにてモデルエンティティデータ記憶域の記録フィールドを記録
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="targetEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="sourceViewData">請求する表記オブジェクトデータのインスタンス</param>
        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityFinalElementDialogData sourceViewData)
        {
            // Every save resets the kind to final activity, overriding whatever the element
            // carried before.
            targetEntity.Kind = ActivityElementKind.Control_Activity_Final;

            targetEntity.Note = sourceViewData.Note;

            targetEntity.Name = sourceViewData.Name;

            // If the dialog sends no nested Element data, the entity's element-level values stay
            // untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Persisting happens after all assignments and the nested update, so the session sees
            // the complete state.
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

            // A ModelActivity parent is checked first. The new element refers to the activity, and
            // nothing is added to an owned-elements list.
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

                // For an IElement parent the link is made from the parent's side, and
                // ModelActivity on the new element stays unset.
                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrapping then recursing lets a wrapped ModelActivity or IElement reach the
                // matching branch above.
                createdEntity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            // Null comes back when the parent fits none of the branches.
            return createdEntity;
        }

        #endregion
    }
}
