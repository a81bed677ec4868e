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
    public class RefiningTestCaseViewDataService : EntityViewDataServiceBase<RefiningTestCaseViewData, ActDiagramRefinesTestCaseRshp>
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
        protected override void CopyFromEntity(RiaSession session, RefiningTestCaseViewData resultViewData, object parentEntity, ActDiagramRefinesTestCaseRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Unlike the use-case link, this reads the target through the generic server element,
            // so any element type can be the test-case end.
            if (sourceEntity != null && sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
            {
                resultViewData.ServerElementStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
            }

            // With no entity, only the owner id is set, from the parent, so a new record can be
            // bound to its container.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
                }

                if (sourceEntity.ParentActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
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
        protected override void CopyToEntity(RiaSession session, ActDiagramRefinesTestCaseRshp targetEntity, RefiningTestCaseViewData sourceViewData)
        {
            // When no source diagram is set and the client sends no client id, the parent activity
            // diagram becomes the client, so a link made under a diagram points from it.
            if (targetEntity.SourceActivityDiagram == null && sourceViewData.ClientElementId == null)
            {
                sourceViewData.ClientElementId = EntityService.GetEntityId(session, targetEntity.ParentActivityDiagram);
            }

            targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);

            // Saving follows both assignments so one call never stores only one end.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <param name="sourceViewData">Enthält Informationen zur Erstellung.</param>
        /// <returns></returns>
        protected override ActDiagramRefinesTestCaseRshp CreateEntity(RiaSession session, object parentEntity, RefiningTestCaseViewData sourceViewData)
        {
            ActDiagramRefinesTestCaseRshp newInstance = CreateEntity(session, parentEntity); //create instance

            // Name is set to empty, not left null; the stereotype found by this exact name marks
            // the link type.
            newInstance.Name = string.Empty;
            newInstance.StereoType = session.GetGlobalStereoTypeByName("ActDiagramRefinesTestCaseRshp");
            return newInstance;
        }

        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <returns></returns>
        protected override ActDiagramRefinesTestCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            ActDiagramRefinesTestCaseRshp newInstance = null; //create instance

            // ActivityDiagram is tested before IElement so a diagram parent becomes the owning
            // diagram rather than a dependency parent.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram activityDiagram = (ActivityDiagram)parentEntity;
                newInstance = new ActDiagramRefinesTestCaseRshp(session);
                newInstance.ParentActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement client = (IElement)parentEntity;
                newInstance = new ActDiagramRefinesTestCaseRshp(session);
                newInstance.Instance.Parent = client;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches no branch, which the three-argument overload then
            // dereferences.
            return newInstance;
        }
        #endregion
    }
}
