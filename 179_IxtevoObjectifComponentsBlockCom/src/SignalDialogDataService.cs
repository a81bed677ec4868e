/*
 * Maps a Signal entity to and from its dialog view data and creates new signals under a parent.
 * Reading loads per-user dialog settings, copies the name and description, and nests an
 * ElementStateViewData for the underlying instance. With no signal, reading only sets the owner
 * and initialises an empty element view data. Writing stamps the global Signal stereotype, stores
 * the dialog settings, copies the fields back, pushes nested element changes and saves the entity.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class SignalDialogDataService : EntityViewDataServiceBase<SignalDialogData, Signal>
	{
		protected override void CopyFromEntity(RiaSession session, SignalDialogData resultViewData, object parentEntity, Signal sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A signal opened from a block diagram belongs to the diagram's package, so the parent
			// is swapped before it is used as the owner in the no-signal branch.
			if (parentEntity is BlockDiagram)
			{
				parentEntity = (((BlockDiagram)parentEntity).Package);
			}

			// Settings are keyed by the current database user and the view data's runtime type, so
			// each user keeps separate settings for each kind of dialog.
			var user = session.GetDatabaseUser();
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					var childCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType,depth, filter);

                // Owner precedence is Package first, then ParentAsPattern; if both are null,
                // OwnerEntityId is left unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
			else
			{
				if (parentEntity != null)
				{
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

				// The element view data is initialised from the possibly swapped parent rather
				// than queried, since no instance exists yet.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, Signal targetEntity, SignalDialogData sourceViewData)
		{
			// Because sourceViewData itself is modified, the caller's object also reads ""
			// afterwards instead of null.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}

			// The stereotype is reset on every save, replacing any other stereotype the instance
			// had.
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(Signal));

			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;

			// Element changes are applied only when the dialog sent them; a null Element leaves
			// the instance's state as it is.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override Signal CreateEntity(RiaSession session, object parentEntity)
		{
			Signal entity = null;
			// Checks run in order, so a parent matching several interfaces takes the first branch:
			// IPackage, then Pattern, then IElement. Any other parent yields null.
			if (parentEntity is IPackage)
			{
				var package = (IPackage)parentEntity;

				entity = new Signal(session);
				entity.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				var pattern = (Pattern)parentEntity;

				entity = new Signal(session);
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;

				entity = new Signal(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the same checks are retried on its instance; for
				// example, a wrapped package ends up in the IPackage branch.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
