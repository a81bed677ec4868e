/*
 * Two services map enumeration values to view data. EnumerationValueViewDataService fills a list
 * view with name, value, position, stereotype and owner, using the parent's id as owner for a
 * value not yet created. EnumerationValueDialogDataService fills and writes back a dialog: the
 * assigned language, the current user's tab position settings, and the parent enumeration's names,
 * which CopyToEntity can edit or relink. Its CreateEntity overloads attach a new value to a parent
 * enumeration or element, unwrapping wrappers, and the view-data overload also sets the
 * stereotype.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class EnumerationValueViewDataService : EntityViewDataServiceBase<EnumerationValueViewData, IEnumerationValue>
    {
        protected override void CopyFromEntity(RiaSession session, EnumerationValueViewData resultViewData, object parentEntity, IEnumerationValue sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy sits under the same null guards as the later stereotype
            // fields.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Value = sourceEntity.Value;
                
                // Both the position id and the numeric position are left unset when the value has
                // no element position.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                  if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // With no entity, the view data stands for a new value, and its owner is the
                // parent it will be created under.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
    }

    public class EnumerationValueDialogDataService : EntityViewDataServiceBase<EnumerationValueDialogData, IEnumerationValue>
    {
        protected override void CopyFromEntity(RiaSession session, EnumerationValueDialogData resultViewData, object parentEntity, IEnumerationValue sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
           if (sourceEntity != null)
           {
              // An existing value without a parent keeps the default language here.
              if (sourceEntity.Parent != null)
              {
                 resultViewData.AssignedLanguage = sourceEntity.Parent.GetAssignedLanguage();
              }
           }
           else if (parentEntity != null)
           {
              // For a new value, the parent must be usable both as an element and as an
              // enumeration. Otherwise one of these casts throws.
              resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
              resultViewData.ParentId = session.GetEntityId(parentEntity);
              resultViewData.ParentTechnicalName = ((IEnumeration)parentEntity).TechnicalName;
              resultViewData.ParentName = ((IEnumeration)parentEntity).Name;
           }

            // An undefined language, whether never set or inherited, falls back to the modeling
            // language.
            if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
            {
                resultViewData.AssignedLanguage = LANGUAGE.MODELING;
            }

            DatabaseUser dbuser = session.GetDatabaseUser();
            // Tab settings are loaded for the current database user and keyed by the dialog's
            // runtime type.
            resultViewData.TabPositionSettings = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, dbuser, resultViewData.GetType());

           if (sourceEntity != null)
           {
              resultViewData.Value = sourceEntity.Value;
              resultViewData.Note = sourceEntity.Note;
              resultViewData.TechnicalName = sourceEntity.TechnicalName;
              resultViewData.Name = sourceEntity.Name;
              if (sourceEntity.Parent != null)
              {
                 resultViewData.ParentId = session.GetEntityId(sourceEntity.Parent);
                 resultViewData.ParentTechnicalName = sourceEntity.Parent.TechnicalName;
                 resultViewData.ParentName = sourceEntity.Parent.Name;
              }                

              if (sourceEntity.Owner != null)
              {
                 resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
              }
           }
           else if (parentEntity != null)
           {
             resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IEnumerationValue targetEntity, EnumerationValueDialogData sourceViewData)
        {
            // Tab settings are stored first, keyed by the dialog's type, before any field of the
            // value is written.
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Value = sourceViewData.Value;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.TechnicalName = sourceViewData.TechnicalName;
            targetEntity.Name = sourceViewData.Name;
            // The current parent's id, or null when the value has no parent. It is compared with
            // the parent id from the dialog below.
            EntityId parentEntityIdFromInstance = targetEntity.Parent == null ? null : session.GetEntityId(targetEntity.Parent);
            // A null parent id detaches the value. An id that differs, ignoring version, relinks
            // the value, and any parent name edits are then dropped.
            if (sourceViewData.ParentId == null)
            {   
                targetEntity.Parent = null;
            }
            else if (!sourceViewData.ParentId.EqualsIgnoreVersion(parentEntityIdFromInstance))
            {
                targetEntity.Parent = session.QueryEntity<IEnumeration>(sourceViewData.ParentId);
            }
            else if (parentEntityIdFromInstance == sourceViewData.ParentId)
            {
                targetEntity.Parent.TechnicalName = sourceViewData.ParentTechnicalName;
                targetEntity.Parent.Name = sourceViewData.ParentName;
                session.SaveOrUpdate(targetEntity.Parent);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Saved after the parent has been detached, relinked or updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Sets the stereotype the project finds under the name "EnumerationValue" on the value
        /// created from the parent.
        /// </summary>
        protected override IEnumerationValue CreateEntity(RiaSession session, object parentEntity, EnumerationValueDialogData sourceViewData)
        {
            IEnumerationValue entity = CreateEntity(session, parentEntity);
            entity.StereoType = session.GetProject().GetStereoTypeByName(session, "EnumerationValue");
            return entity;
        }

        /// <summary>
        /// The enumeration check comes before the element check, so an enumeration parent sets
        /// Parent, and any other element receives the value among its owned elements. A wrapper is
        /// unwrapped and retried, and any other parent yields null.
        /// </summary>
        protected override IEnumerationValue CreateEntity(RiaSession session, object parentEntity)
        {
            IEnumerationValue result = null;
            if (parentEntity is IEnumeration)
            {
                IEnumeration parentEnumeration = (IEnumeration)parentEntity;
                result = new IEnumerationValue();
                result.Parent = parentEnumeration;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new IEnumerationValue();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
