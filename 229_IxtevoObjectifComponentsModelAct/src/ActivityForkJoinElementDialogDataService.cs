/*
 * Maps a fork/join ModelActivityElement to and from ActivityForkJoinElementDialogData, together
 * with per-user dialog settings, and creates such elements under a parent. CopyFromEntity first
 * loads the dialog settings for the session's database user. It then fills Note, ForkJoinKind,
 * Name, owner id and nested ElementViewData from an existing element, or the owner id and
 * initialised nested data from the parent. CopyToEntity writes the settings back through
 * SettingsServices. It then sets the fork/join kind, copies the fields and nested data, and saves
 * the entity. CreateEntity links a new element to a ModelActivity or IElement parent, unwrapping
 * IDomainEntityWrapper parents recursively.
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
    /// 相応するActivityForkJoinElementDialogData基本属性のデータ添え字が提供して、
    /// </summary>
    public class ActivityForkJoinElementDialogDataService : EntityViewDataServiceBase<ActivityForkJoinElementDialogData, ModelActivityElement>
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
        protected override void CopyFromEntity(RiaSession session, ActivityForkJoinElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // The database user of the session selects whose saved dialog settings are loaded.
            DatabaseUser dbUser = session.GetDatabaseUser();

            // The settings are keyed by the runtime type of the view data and loaded before the
            // edit/new branch, so both paths carry them.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());
            
            if (sourceEntity != null) { // EDIT
                // The grand-child count preload happens only for a depth of exactly 1.
                if (depth == 1)
                {
                    //Preload our grand-children counts to see where expanders need to appear.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.Note = sourceEntity.Note;
                // ForkJoinKind is copied only on the edit path. A new dialog keeps the view data's
                // own default.
                resultViewData.ForkJoinKind = sourceEntity.ForkJoinKind;
                resultViewData.Name = sourceEntity.Name;
                // The factory builds the nested ElementViewData from the same entity, with the
                // caller's depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                // With no Owner, OwnerEntityId keeps its previous value.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { // NEW
                
                if(parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // There is no element yet, so the nested data is initialised from the parent.
                // ForkJoinKind, Note and Name stay unset here.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// 請求する基底表記オブジェクトデータのデータにてモデルエンティティデータ記憶域の記録フィールドを記録
        /// </summary>
        /// <param name="session">エンティティが現存するセッションオブジェクト</param>
        /// <param name="targetEntity">請求する表記オブジェクトデータのモデルエンティティのインスタンス</param>
        /// <param name="sourceViewData">請求する表記オブジェクトデータのインスタンス</param>
        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityForkJoinElementDialogData sourceViewData)
        {
            // The general kind is forced to fork/join on every save. ForkJoinKind below carries
            // the dialog's finer choice separately.
            targetEntity.Kind = ActivityElementKind.Control_ForkJoin;

            #region User Db save
            //Save to user DB settings
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            #endregion User Db save

            // By this point the settings have been stored under the view data's runtime type, the
            // same key the load uses.
            targetEntity.Note = sourceViewData.Note;
            targetEntity.ForkJoinKind = sourceViewData.ForkJoinKind; // エンティティ記録
            targetEntity.Name = sourceViewData.Name;
            
            // Absent nested data leaves the entity's element-level values unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // SaveOrUpdate runs after the settings update and all entity assignments.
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

            // The ModelActivity check comes first, so a parent that also implements IElement is
            // linked only through ModelActivity.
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
                // The unwrapped instance is passed back through these checks. For example, a
                // wrapped IElement ends in the owned-elements branch.
                createdEntity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            // Null is returned for any other parent type.
            return createdEntity;
        }

        #endregion
    }
}
