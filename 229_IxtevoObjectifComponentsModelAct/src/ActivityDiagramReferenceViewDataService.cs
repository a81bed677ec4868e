/*
 * Converts activity diagram reference entities to view data and back, and creates new ones under a
 * package, an element or a wrapped entity. CopyFromEntity fills ids, names and the stereotype
 * hierarchy from an existing entity. When no entity exists yet, it records only the owner taken
 * from the parent. CopyToEntity resolves the ids held in the view data back into entities before
 * saving. LoadExtendingEntities adds the child references of a package as extra children of the
 * system package view.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Bezeichnenden Model-Element-Typen in View-Modeldarstellung umwandeln.
    /// </summary>
    public class ActivityDiagramReferenceViewDataService : EntityViewDataServiceBase<ActivityDiagramReferenceViewData, ActivityDiagramReference>
    {
        #region methods

        /// <summary>
        /// Kopiert ein Domänenobjekt in ein ViewData
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="resultViewData">ViewData</param>
        /// <param name="parentEntity">Containerobjekt</param>
        /// <param name="sourceEntity">Domänenobjekt</param>
        /// <param name="entityType">Type</param>
        /// <param name="depth">Tiefe</param>
        /// <param name="filter">Der auf die Anfrage anzuwendende Filter.</param>
        protected override void CopyFromEntity(RiaSession session, ActivityDiagramReferenceViewData resultViewData, object parentEntity, ActivityDiagramReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled only when both the entity and its stereotype
            // exist; otherwise the view data keeps its prior value.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            // A null source entity means a new item is being shown, so only the owner id can be
            // derived, from parentEntity.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.ActivityDiagramId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                    // The displayed name comes from the referenced diagram's instance, not from
                    // the reference itself.
                    resultViewData.Name = sourceEntity.ActivityDiagram.Instance.Name;
                }

                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies a ViewData or parts of it back to the Entity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="sourceViewData"></param>
        protected override void CopyToEntity(RiaSession session, ActivityDiagramReference targetEntity, ActivityDiagramReferenceViewData sourceViewData)
        {
            // The owner package is resolved from the view data's owner id and becomes the client
            // package only when none is set yet, so an existing client package is never replaced.
            IPackage ownerPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);

            if (targetEntity.ClientPackage == null && ownerPackage != null)
            {
                targetEntity.ClientPackage = ownerPackage;
            }

            // A missing stereotype id is replaced by the id of the global stereotype named
            // "ActivityDiagramReference" and written back into the view data, so the lookup below
            // resolves it like a user-chosen one.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ActivityDiagramReference"));
            }

            // A null name is replaced by an empty string, while an existing name is left
            // unchanged.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }

            // The diagram and the stereotype are reassigned on every save to whatever QueryEntity
            // returns for the ids held in the view data.
            targetEntity.ActivityDiagram = EntityService.QueryEntity<ActivityDiagram>(session, sourceViewData.ActivityDiagramId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <returns></returns>
        protected override ActivityDiagramReference CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the branches below.
            ActivityDiagramReference newInstance = null; //create instance

            // The package check comes first, so a parent that is both an IPackage and an IElement
            // gets ParentPackage set rather than Instance.Parent.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                newInstance = new ActivityDiagramReference(session);
                newInstance.ParentPackage = package;
            }
            else if (parentEntity is IElement)
            {
                IElement client = (IElement)parentEntity;
                newInstance = new ActivityDiagramReference(session);
                newInstance.Instance.Parent = client;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the same type checks are applied to its inner
                // instance.
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newInstance;
        }

        /// <see cref="ViewDataServices.EntityViewDataServiceBase.LoadExtendingEntities(RiaSession, Type, string, object, IEnumerable&lt;Filter&gt;)"/>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Children are added only when all three match exactly: the full view data type name,
            // the extension point name and an IPackage parent; in every other case the sequence is
            // empty.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
                 && (extensionPointName == "AdditionalChildren")
                 && (parentEntity is IPackage))
            {

                // GetItems receives the package's child references together with the filter and
                // the name "ChildActivityDiagramReferences". Because this is an iterator, nothing
                // is queried until the caller enumerates it.
                foreach (ActivityDiagramReference childActivityDiagramReference in GetItems<ActivityDiagramReference>(session, ((IPackage)parentEntity).GetChildActivityDiagramReferences(session), "ChildActivityDiagramReferences", filter))
                {
                    // Each pair tells the caller which view data type to build for the entity.
                    yield return new KeyValuePair<object, Type>(childActivityDiagramReference, typeof(ActivityDiagramReferenceViewData));
                }
            }
        }
        #endregion
    }
}
