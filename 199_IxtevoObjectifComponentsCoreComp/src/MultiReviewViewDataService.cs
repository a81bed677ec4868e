/*
 * Builds the summary view data for a MultiReview: name, stereotype, stereotype hierarchy, current
 * element state, owner, and whether the current session user is one of its reviewers. Saving
 * writes back only the name and the stereotype. CreateEntity attaches a new review under a
 * Pattern, package or element parent and unwraps domain wrappers. The static LoadExtendingEntities
 * exposes a package's multi reviews as extra children of a system package view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MultiReviewViewDataService : EntityViewDataServiceBase<MultiReviewViewData, MultiReview>
	{
		protected override void CopyFromEntity(RiaSession session, MultiReviewViewData resultViewData, object parentEntity, MultiReview sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// provide child counts for the returned entity relevant for further processing of child entity relationships or behavioral aspects (e.g. lazy loading when depth is exhausted etc.)
			int nextDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

				// With no project in the session, CurrentUserIsReviewer is left at its default
				// value.
				Project project = session.GetProjectOrDefault();
				if (project != null)
				{
					ProjectUser currentProjectUser = session.GetDatabaseUser().GetProjectUser(project);
					
					// True only when a project user exists for the database user and at least one
					// child comment has that user as Reviewer.
					resultViewData.CurrentUserIsReviewer = (currentProjectUser != null && sourceEntity.ChildMultiReviewComments.Any(c => c.Reviewer == currentProjectUser) ? true : false);

				}
            }

            if (sourceEntity != null)
			{
                // Only determine these child counts for the first entity, since all other entities will not need this information
				GrandChildCounts grandChildCounts = null;
				// At any other depth grandChildCounts stays null.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter); 

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter); 
			}
		}

		protected override void CopyToEntity(RiaSession session, MultiReview targetEntity, MultiReviewViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;

			// The stereotype is looked up again from StereoTypeId on every save, and the result
			// replaces the current one.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Matches in the order Pattern, IPackage, IElement, recursing through wrappers. Any other
		/// parent type gives null.
		/// </summary>
		protected override MultiReview CreateEntity(RiaSession session, object parentEntity)
		{
			MultiReview result = null;
				
			if (parentEntity is Pattern)
			{
				Pattern targetPattern = parentEntity as Pattern;
				result = new MultiReview
				{
					ParentAsPattern = targetPattern
				};
			}
			else if (parentEntity is IPackage)
			{
				IPackage targetPackage = parentEntity as IPackage;
				result = new MultiReview
				{
					ParentAsPackage = targetPackage
				};
			}
			else if (parentEntity is IElement)
			{
				IElement targetElement = parentEntity as IElement;
				result = new MultiReview();
				targetElement.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

        /// <summary>
        /// The iterator is lazy and yields only when all three tests pass: the exact view data type
        /// name, the "AdditionalChildren" extension point, and an IPackage parent. Otherwise the
        /// sequence is empty. Each multi review returned by GetItems is paired with
        /// MultiReviewViewData as its view data type.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage targetPackage)
            {
                foreach (var item in GetItems(session, targetPackage.MultiReviews, "MultiReviews", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(MultiReviewViewData));
                }
            }
        }
    }
}
