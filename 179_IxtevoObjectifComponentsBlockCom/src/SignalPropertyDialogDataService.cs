/*
 * Serves the dialog data used to view and edit one SignalProperty: its name, description and type,
 * an embedded ElementViewData for the underlying element, and the current user's tab position
 * settings. Reads come either from the live property or from a revision. Writes normalise the
 * name, reset the stereotype, save the tab settings, and apply the element changes through
 * ViewDataServiceFactory before saving. CreateEntity attaches a new property to a signal or to a
 * generic element.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class SignalPropertyDialogDataService :
        EntityAndRevisionViewDataServiceBase<SignalPropertyDialogData, SignalProperty, SignalPropertyRevision>
    {
        #region Methods

        protected override void CopyFromEntity(
            RiaSession session,
            SignalPropertyDialogData resultViewData,
            object parentEntity,
            SignalProperty sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            // A block diagram parent is swapped for its package, so on the new-property path the
            // owner id and the initialised element are both based on the package.
            if(parentEntity is BlockDiagram)
                parentEntity = ((BlockDiagram)parentEntity).Package;

            DatabaseUser user = session.GetDatabaseUser();
            // Tab position settings are loaded for the current database user and this dialog type
            // on every read, whether or not a source property exists.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if(sourceEntity is {})
            {
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                // Description is read from the wrapper itself, while the name comes from the
                // underlying instance.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                if (sourceEntity.Type is not null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                // The element part is queried from the underlying instance at the same depth as
                // the dialog, not one level less.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // An existing property's owner is its signal, not the parentEntity that was passed
                // in.
                if(sourceEntity.Signal is {})
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Signal);
            }     
            else
            {
                // For a new property, the owner id comes from the (possibly swapped) parent, and
                // the element part is initialised from that same parent.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, SignalProperty targetEntity, SignalPropertyDialogData sourceViewData)
        {
            // A null name is replaced with an empty string on the incoming view data itself,
            // before being written, so this path never stores a null name.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";

            // Every save resets the stereotype to the global one registered for the SignalProperty
            // type, whatever the dialog held.
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(SignalProperty));

            // Tab layout changes are stored as part of the same save as the entity fields.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            // The type is reloaded by id as an IDomainElement, and whatever the session returns is
            // assigned.
            targetEntity.Type = session.QueryEntity<IDomainElement>(sourceViewData.TypeId);
            targetEntity.Description = sourceViewData.Description;
            // Element changes are applied to the underlying instance only when the dialog carries
            // an element part.
            if (sourceViewData.Element is {})
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);

            session.SaveOrUpdate(targetEntity);
        }

        protected override SignalProperty CreateEntity(RiaSession session, object parentEntity)
        {
            SignalProperty? targetEntity = null;

            // A signal parent becomes the property's Signal, any other IElement becomes the
            // instance's Parent, and a wrapper is unwrapped via GetInstance before the same checks
            // are repeated.
            if (parentEntity is Signal parentSignal)
            {
                targetEntity = new SignalProperty(session)
                {
                    Signal = parentSignal
                };
            }
            else if (parentEntity is IElement parentElement)
            {
                targetEntity = new SignalProperty(session);
                targetEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            // The result is null when the parent matches none of these cases.
            return targetEntity;
        }

        /// <summary>
        /// The revision path loads no tab settings and sets no owner id, and its element query is
        /// made without an entity type; a null revision leaves the dialog data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            SignalPropertyDialogData resultViewData,
            object parentEntity, 
            SignalPropertyRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            if (sourceEntity is {})
            {
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                if (sourceEntity.Type is not null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

        #endregion Methods
    }
}
