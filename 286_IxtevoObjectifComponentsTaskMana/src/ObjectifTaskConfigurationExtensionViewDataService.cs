using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
	/// <summary>
	/// Basisklasse für Sichtenfabrik für 'ObjectifTaskConfigurationExtensionViewData'.
	/// </summary>
	public class
		ObjectifTaskConfigurationExtensionViewDataService : EntityViewDataServiceBase<
			ObjectifTaskConfigurationExtensionViewData, Extension>
	{
		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können Eigenschaften des View Data Objekts mit Werten der aktuellen Sitzung oder der Entität befüllt werden.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			ObjectifTaskConfigurationExtensionViewData resultViewData, object parentEntity, Extension sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.ContextStereoType != null)
				{
					resultViewData.ContextStereoTypeId =
						EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
				}

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können Eigenschaften des Entitäts-Objekts mit Werten der aktuellen Sitzung oder des View Datas befüllt werden.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Extension targetEntity,
			ObjectifTaskConfigurationExtensionViewData sourceViewData)
		{
			// Only the context stereotype is written back; Name and Owner are not changed here.
			targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, wenn die Entität erzeugt werden soll.
		/// Überschreiben Sie die Methode für eine spezielle Initialisierung.
		/// </summary>
		protected override Extension CreateEntity(RiaSession session, object parentEntity)
		{
			Extension extension = null;
			if (parentEntity is IPackage)
			{
				var package = (IPackage)parentEntity;
				extension = new Extension();
				extension.Package = package;
			}
			else if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				extension = new Extension();
				element.AddItemToOwnedElements(extension);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				extension =
					CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return extension;
		}
	}
}
