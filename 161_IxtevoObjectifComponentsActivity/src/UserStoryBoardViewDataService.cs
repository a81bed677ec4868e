using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Implementation of <see cref="UserStoryBoardViewData"/> loading.
    /// </summary>
    public class UserStoryBoardViewDataService : EntityViewDataServiceBase<UserStoryBoardViewData, UserStoryBoard>
    {
        /// <summary>
        /// Copies data from domain entity to view data.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="resultViewData">The result view data to fill in. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <param name="sourceEntity">The source domain entity. May be null.</param>
        /// <param name="entityType">The type of entity to fetch</param>
        /// <param name="depth">The depth of children to load. 0 means none, negative value means recursive all</param>
        /// <param name="filter">The filter that should be applied when querying. May be null.</param>
        protected override void CopyFromEntity(RiaSession session, UserStoryBoardViewData resultViewData, object parentEntity, UserStoryBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if(sourceEntity.StereoType != null)
                {
                    // The hierarchy comes from the board's own stereotype, while the id and name
                    // below come from its Instance's stereotype.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                // Instance is read without a null check, so every board reaching here must have
                // one.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner is the package when there is one, otherwise the pattern; if neither is
                // set the owner id stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    // The returns only skip the end of the method; nothing follows the if/else, so
                    // removing them changes nothing now but keeps later additions from running for
                    // these owners.
                    return;
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies data from view data to domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="targetEntity">The target domain entity to fill. Must NOT be null.</param>
        /// <param name="sourceViewData">The source view data. Must NOT be null.</param>
        protected override void CopyToEntity(RiaSession session, UserStoryBoard targetEntity, UserStoryBoardViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is always overwritten from the view data, so a missing StereoTypeId
            // replaces the current one with whatever QueryEntity returns for it.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <returns>A new domain entity.</returns>
        protected override UserStoryBoard CreateEntity(RiaSession session, object parentEntity)
        {
            UserStoryBoard entity = null;
            // IPackage and Pattern are tested before IElement, so they get Package or
            // ParentAsPattern rather than the generic Instance.Parent.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new UserStoryBoard(session);
                entity.Package = package;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                entity = new UserStoryBoard(session);
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new UserStoryBoard(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call recurses; an unknown parent kind yields
                // null.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Loads data for extension points.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> to use. Must NOT be null.</param>
        /// <param name="parentViewDataType">The parent binary view data type. Must NOT be null.</param>
        /// <param name="extensionPointName">Name of the extension point to load.</param>
        /// <param name="parentEntity">The parent entity. Must NOT be null.</param>
        /// <param name="filter">The filter to apply when loading extending entities. May be null.</param>
        /// <returns>Collection of entities loaded for the extension point.</returns>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Matching is by type full name, so the package view data type need not be referenced
            // here; renaming that type or the extension point quietly stops these children from
            // loading.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // Boards are passed through GetItems with the collection name and the filter, so
                // the caller's filter applies to them.
                foreach (var storyboard in EntityViewDataServiceBase<UserStoryBoardViewData, UserStoryBoard>.GetItems<UserStoryBoard>(session, ((IPackage)parentEntity).GetUserStoryBoards(session), "UserStoryBoards", filter))
                {
                    yield return new KeyValuePair<object, Type>(storyboard, typeof(UserStoryBoardViewData));
                }
            }
            // Both checks run in turn rather than as else-if, but a parent is not expected to meet
            // both type-name conditions at once.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (var storyboard in EntityViewDataServiceBase<UserStoryBoardViewData, UserStoryBoard>.GetItems<UserStoryBoard>(session, ((Pattern)parentEntity).GetPatternUserStoryBoards(session), "PatternUserStoryBoards", filter))
                {
                    yield return new KeyValuePair<object, Type>(storyboard, typeof(UserStoryBoardViewData));
                }
            }
            // The method is an iterator, so nothing runs until the result is enumerated; an
            // unmatched type or name yields an empty sequence.
            yield break;
        }
    }
}
