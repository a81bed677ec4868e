/*
 * Builds, saves and creates the data behind a file comparison dialog for a FileProduct. Reading
 * first gathers recommended requirements through CompareDirectoryDialogDataService. It then lets
 * the current user's compare-directory setting in the file's project pick the recently satisfied
 * ones. Finally it turns the three requirement lists into SatisfiedRequirementViewData collections
 * through the view-data factory. Saving only persists the entity, and creation attaches a new
 * FileProduct to whichever kind of parent is supplied, unwrapping domain entity wrappers
 * recursively.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class CompareFileDialogDataService :
        EntityViewDataServiceBase
        <CompareFileDialogData, FileProduct>
    {
        /// <summary>
        /// Handles both an existing file and a new one: with a source entity, the owner comes from
        /// the file's Owner, and with a null source it comes from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(
          RiaSession session,
          CompareFileDialogData resultViewData,
          object parentEntity,
          FileProduct sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max( 0, depth - 1 );

            // The lists start as empty, non-null sequences, so each later QueryViewDataCollection
            // call has something to map even when loading finds nothing or the settings step
            // returns early.
            IEnumerable<IElement> recommendedRequirements = new List<IElement>();
            IEnumerable<IElement> selectedRequirements = new List<IElement>();
            IEnumerable<IElement> recentlySatisfiedRequirements = new List<IElement>();

            // Must run before the settings step, because GetRequirementsFromSettings receives this
            // recommended list and chooses the recently satisfied requirements from it.
            CompareDirectoryDialogDataService.LoadRecommendedRequirements( session, sourceEntity, ref recommendedRequirements );
            // Both arguments are passed by ref so the helper can replace the recently satisfied
            // list, or reset the result's field when no setting applies.
            LoadCompareDirectorySettings( session, sourceEntity, ref resultViewData, ref recentlySatisfiedRequirements, recommendedRequirements );


            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when the request asks for exactly one level
                // of depth.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId( sourceEntity );

                    GetGrandChildCounts( session, entityId );
                }

                resultViewData.Name = sourceEntity.Name;

                // A file without an owner leaves OwnerEntityId at its default.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( sourceEntity.Owner );
                }
            }
            else
            {
                // For a file that does not exist yet, the owner id falls back to the parent
                // entity's id; with neither present it stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( parentEntity );
                }
            }

            // Each list is mapped with the same depth and filters the dialog was requested with.
            resultViewData.RecommendedRequirements =
              ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>( session, recommendedRequirements, depth, filter );
            resultViewData.SatisfiedRequirements =
              ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>( session, selectedRequirements, depth, filter );
            // Because this runs after the settings step, it replaces any null the default helper
            // assigned. When no setting was found, RecentlySatisfiedRequirements therefore ends as
            // a collection built from the initial empty list.
            resultViewData.RecentlySatisfiedRequirements =
              ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>( session, recentlySatisfiedRequirements, depth, filter );
        }

        /// <summary>
        /// Walks from the database user to the file's project, then to the project user, then to
        /// the first compare-directory setting. If any link is missing (no user, no file, a context
        /// that is not a Project, no project user, no setting), it applies the defaults and leaves
        /// recentlySatisfiedRequirements as given.
        /// </summary>
        private static void LoadCompareDirectorySettings(
          RiaSession session,
          FileProduct contextFileProduct,
          ref CompareFileDialogData resultViewData,
          ref IEnumerable<IElement> recentlySatisfiedRequirements,
          IEnumerable<IElement> recommendedRequirements)
        {
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
            if (databaseUser == null || contextFileProduct == null)
            {
                SetDefaultDirectoryProductCheckInSettings( ref resultViewData );
                return;
            }

            // The as-cast yields null for any other context type, which is treated the same as a
            // missing context.
            var contextAsProject =
              contextFileProduct.GetElementContext( session ) as Project;
            if (contextAsProject == null)
            {
                SetDefaultDirectoryProductCheckInSettings( ref resultViewData );
                return;
            }

            ProjectUser projectUser = databaseUser.GetProjectUser( contextAsProject );
            if (projectUser == null)
            {
                SetDefaultDirectoryProductCheckInSettings( ref resultViewData );
                return;
            }

            // When the project user has several settings, only the first is used.
            CompareDirectorySettings setting =
               projectUser.GetCompareDirectorySetting( session ).FirstOrDefault();
            if (setting != null)
            {
                recentlySatisfiedRequirements =
                  CompareDirectoryDialogDataService.GetRequirementsFromSettings( session, recommendedRequirements, setting );
            }
            else
            {
                SetDefaultDirectoryProductCheckInSettings( ref resultViewData );
            }
        }

        /// <summary>
        /// The defaults consist only of clearing RecentlySatisfiedRequirements; every other field
        /// keeps its value.
        /// </summary>
        private static void SetDefaultDirectoryProductCheckInSettings(
         ref CompareFileDialogData resultViewData)
        {
            resultViewData.RecentlySatisfiedRequirements = null;
        }

        /// <summary>
        /// Copies no values from the view data back to the file; it only saves or updates the
        /// target through the session.
        /// </summary>
        protected override void CopyToEntity(
          RiaSession session, FileProduct targetEntity,
          CompareFileDialogData sourceViewData)
        {
            session.SaveOrUpdate( targetEntity );
        }

        /// <summary>
        /// Tests the parent's type in order (DirectoryProduct, Pattern, then any IElement), and the
        /// first match decides how the new file is linked. A wrapper is unwrapped with GetInstance
        /// and the method calls itself on the inner instance. Any other type returns null, and
        /// parentEntity must not be null, because the last branch calls GetType on it.
        /// </summary>
        protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
        {
            FileProduct createdEntity = null;

            if (parentEntity is DirectoryProduct)
            {
                DirectoryProduct parent = ( DirectoryProduct ) parentEntity;

                createdEntity = new FileProduct();
                createdEntity.ParentDirectoryProduct = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = ( Pattern ) parentEntity;

                createdEntity = new FileProduct();
                createdEntity.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = ( IElement ) parentEntity;

                createdEntity = new FileProduct();
                // Here the new file is linked by adding it to the parent's owned elements rather
                // than by setting a parent property.
                parent.AddItemToOwnedElements( createdEntity );
            }
            else
            {
                if (typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ))
                {
                    createdEntity = CreateEntity( session, ( ( IDomainEntityWrapper ) parentEntity ).GetInstance() );
                }
            }

            return createdEntity;
        }
    }
}
