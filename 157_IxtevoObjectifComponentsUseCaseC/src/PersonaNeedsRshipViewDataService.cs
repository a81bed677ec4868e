using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// View Service für ein(e) <see cref="PersonaNeedsRshipViewData"/> wird kann für verschiedene
    /// Actions aktiviert werden (z.B. Query, Create, Save). Der View wendet diese Service auf für
    /// Elemente auf der ein Aktion geschehen soll (z.B. Query) und ausserdem in Kombination mit 
    /// einem anderen Element (dem Parent/Owner).
    /// </summary>
    public class PersonaNeedsRshipViewDataService
        : EntityAndRevisionViewDataServiceBase<PersonaNeedsRshipViewData, NeedsRship, NeedsRshipRevision>
    {
        #region Copy functions


        /// <summary>
        /// Diese Funktion kopiert die Eigenschaften der Needs-Beziehung in das View Data Objekt. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="resultViewData">Das Ergebnis-View Data Objekt, in welches die werte 
        /// vom Originalobjekt kopiert werden sollen.</param>
        /// <param name="parentEntity">Das Parentobjekt, über welches der hier definierte Queryvorgang durchgeführt wird.</param>
        /// <param name="sourceEntity">Das Original, von welchem das ViewData erstellt werden soll.</param>
        /// <param name="entityType">Der Entity Type gegeben als System Type für effizientere Verarbeitung.</param>
        /// <param name="depth">Die Tiefe dieses Copyvorganges.</param>
        /// <param name="filter">Filtrations- und Sortierungsbedingungen für den QueryFilter (nur relevant für den Query Service).</param>
        protected override void CopyFromEntity(RiaSession session, PersonaNeedsRshipViewData resultViewData, object parentEntity,
            NeedsRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled in first and on its own check, so it is set
            // whenever a requirement with a stereotype exists, independent of the other fields
            // below.
            if (sourceEntity != null && sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
            {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
            }
            // When there is no relationship yet, only the owner id is taken from the parent, so a
            // new row in the edit screen still knows which persona it belongs to.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                // A relationship without a requirement leaves RequirementId, RequirementName and
                // the stereotype fields unset on the view data.
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;

                    if (sourceEntity.Instance.ServerElement.StereoType != null)
                    {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session,
                                                                                           sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }

                // The owner id comes from ParentPersona, not from the client element, so both ids
                // can differ if the link points at another persona.
                if (sourceEntity.ParentPersona != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Diese Funktion kopiert die Eigenschaften der Revision der Needs-Beziehung in das View Data Objekt. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="resultViewData">Das Ergebnis-View Data Objekt, in welches die werte 
        /// vom Originalobjekt kopiert werden sollen.</param>
        /// <param name="parentEntity">Das Parentobjekt, über welches der hier definierte Queryvorgang durchgeführt wird.</param>
        /// <param name="sourceEntity">Das Originalobjekt von welchem das View Data erstellt werden soll.</param>
        /// <param name="depth">Die Tiefe dieses Copyvorganges.</param>
        /// <param name="filter">Filtrations- und Sortierungsbedingungen für den QueryFilter (nur relevant für den Query Service).</param>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaNeedsRshipViewData resultViewData, object parentEntity,
            NeedsRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Revisions carry no parent persona here, so unlike CopyFromEntity no OwnerEntityId is
            // set, not even from parentEntity.
            if (sourceEntity != null && sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
            {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;

                    if (sourceEntity.Instance.ServerElement.StereoType != null)
                    {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session,
                                                                                           sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Diese Funktion kopiert die Daten vom ViewData Objekt in das Entity. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="targetEntity">Das Entity Ergebnis, in welches die werte vom ViewData Objekt kopiert werden sollen.</param>
        /// <param name="sourceViewData">Das gegebene ViewData Objekt, von welchem die Werte kopiert werden sollte.</param>
        protected override void CopyToEntity(RiaSession session, NeedsRship targetEntity, PersonaNeedsRshipViewData sourceViewData)
        {
            // If neither the entity nor the screen names a persona, the parent persona is written
            // back into the view data, so the client element assigned below is never left empty
            // for a link created under a persona.
            if (targetEntity.Persona == null && sourceViewData.PersonaId == null)
            {
                sourceViewData.PersonaId = EntityService.GetEntityId(session, targetEntity.ParentPersona);
            }
            // Name and stereotype get defaults only when missing, so an existing name or
            // stereotype is never overwritten here.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.PersonaId);

            // The stereotype is applied to the requirement currently linked, before the
            // requirement itself may be swapped below; after a swap the new requirement keeps its
            // own stereotype.
            if (targetEntity.Instance != null && targetEntity.Instance.ServerElement != null)
            {
                targetEntity.Instance.ServerElement.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.RequirementStereoTypeId);
            }

            // Remember the linked requirement's id so the screen's value can be compared with it;
            // null when no requirement is linked yet.
            EntityId currentRequirementID = targetEntity.Instance.ServerElement == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ServerElement);
            // A null RequirementId on the screen removes the link to the requirement without
            // deleting the requirement.
            if (sourceViewData.RequirementId == null)
            {
                targetEntity.Instance.ServerElement = null;
            }
            else if (!sourceViewData.RequirementId.EqualsIgnoreVersion(currentRequirementID))
            {
                targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.RequirementId);
            }
            else if (currentRequirementID == sourceViewData.RequirementId)
            {
                targetEntity.Instance.ServerElement.Name = sourceViewData.RequirementName;
                session.SaveOrUpdate(targetEntity.Instance.ServerElement);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }
        #endregion Copy functions

        #region CreateEntity        

        /// <summary>
        /// Type spezifische Methode zum erstellen eines Entities.
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="parentEntity">Das Parentobjekt als Entity.</param>
        /// <returns>Das erstellte NeedsRship Entity.</returns>
        protected override NeedsRship CreateEntity(RiaSession session, object parentEntity)
        {
            NeedsRship entity = null;
            // Persona is tested before IElement so a persona parent is set as ParentPersona rather
            // than as a generic instance parent.
            if (parentEntity is Persona)
            {
                var parentPersona = (Persona)parentEntity;
                entity = new NeedsRship(session);
                entity.ParentPersona = parentPersona;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new NeedsRship(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
        #endregion CreateEntity
    }
}
