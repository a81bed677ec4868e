/*
 * Maps a reference from a package to a package diagram, in both directions between view data and
 * either the entity or a stored revision, and creates the reference under a parent. Reading fills
 * the stereotype id, name and hierarchy, the target diagram's id and name, and the owner id; the
 * revision path fills the same fields except the owner id. Writing resolves ids from the view data
 * back into entities, sets a default stereotype when none was chosen, and saves the reference. The
 * stereotype lives on the wrapped Instance, while the diagram and parent package are read from the
 * reference itself.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageDiagramReferenceViewDataService :
        EntityAndRevisionViewDataServiceBase<PackageDiagramReferenceViewData, PackageDiagramReference, PackageDiagramReferenceRevision>
    {
        /// <summary>
        /// The view data's Name is taken from the referenced diagram's instance, not from the
        /// reference. A reference without a diagram therefore leaves Name unset.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageDiagramReferenceViewData resultViewData, object parentEntity, PackageDiagramReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            #region Stereotype Hierarchy
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            #endregion
            #region Connected To Entity
            if (sourceEntity != null)
            {
                #region Stereotype
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                #endregion
                #region PackageDiagram
                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.PackageDiagramId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                    resultViewData.Name = sourceEntity.PackageDiagram.Instance.Name; 
                }
                #endregion
                #region OwnerId
                // The owner id comes from ParentPackage, which is the property CreateEntity sets
                // for package parents.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
                #endregion

            }
            #endregion
            #region Not Connected To Entity
            else if (parentEntity != null)
            {
                #region OwnerId
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                #endregion

            }
            #endregion
        }
        /// <summary>
        /// Order matters here. The default stereotype id must be written into the view data before
        /// the stereotype is resolved at the end, or a new reference would get no stereotype.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PackageDiagramReference targetEntity, PackageDiagramReferenceViewData sourceViewData)
        {
            IPackage package = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
            #region Parent
            // An existing ClientPackage is kept. The owner package from the view data is only
            // applied when none is set yet.
            if (targetEntity.ClientPackage == null && package != null)
            {
                targetEntity.ClientPackage = package;
            }
            #endregion
            #region Stereotype
            if (sourceViewData.StereoTypeId == null)
            {
                // When the client sent no stereotype, the global stereotype named
                // "PackageDiagramReference" is used. Its id is also written back into the passed
                // view data object.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PackageDiagramReference"));
            }
            // A null name becomes the empty string. A name that is already set stays as it is,
            // because no name is copied from the view data here.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }
            #endregion
            // The diagram link is replaced on every save with whatever the view data's diagram id
            // resolves to.
            targetEntity.PackageDiagram = EntityService.QueryEntity<PackageDiagram>(session, sourceViewData.PackageDiagramId);
            #region Stereotype
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            #endregion

            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// A package parent becomes the reference's ParentPackage, and an element parent becomes
        /// the parent of its Instance. A wrapper is unwrapped and handled by a recursive call.
        /// Other parents give null, and a null parent throws at GetType.
        /// </summary>
        protected override PackageDiagramReference CreateEntity(RiaSession session, object parentEntity)
        {
            #region Initialisation
            PackageDiagramReference entity = null;
            #endregion
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new PackageDiagramReference(session);
                entity.ParentPackage = package;
            }
            else if (parentEntity is IElement)
            {
                IElement ownedElement = (IElement)parentEntity;
                entity = new PackageDiagramReference(session);
                entity.Instance.Parent = ownedElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());                    
            }
            return entity;
        }
        #region Revision specific
        /// <summary>
        /// Uses the same mapping as CopyFromEntity, applied to a stored revision, except that no
        /// owner id is set. A null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageDiagramReferenceViewData resultViewData, object parentEntity, PackageDiagramReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            #region Stereotype Hierarchy
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            #endregion
            #region Connected To Entity
            if (sourceEntity != null)
            {
                #region Stereotype
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                #endregion
                #region PackageDiagram
                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.PackageDiagramId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                    resultViewData.Name = sourceEntity.PackageDiagram.Instance.Name;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
