/*
 * Maps PowerPoint file references to view data and back, and creates new references under a
 * parent. Reading copies the position, the file product's id and name, and the name of that
 * product's element context. It also sets an owner id from the reference's PowerPoint
 * configuration or, for a new reference, from the parent. Writing fills in a missing name and
 * stereotype, copies the position, reconciles the file product by id and saves the reference.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class PowerPointFileReferenceViewDataService : EntityViewDataServiceBase<PowerPointFileReferenceViewData, PowerPointFileReference>
	{
		protected override void CopyFromEntity(RiaSession session, PowerPointFileReferenceViewData resultViewData, object parentEntity, PowerPointFileReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// ContextName is set only when the file product exists and its element context
			// resolves to an element.
			if (sourceEntity != null && sourceEntity.FileProduct != null)
			{
				IElement parentElement = sourceEntity.FileProduct.GetElementContext(session);
				if (parentElement != null)
				{
					resultViewData.ContextName = parentElement.Name;
				}
			}

			if (sourceEntity != null)
			{
				resultViewData.Position = sourceEntity.Position;
				if (sourceEntity.FileProduct != null)
				{
					resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
					resultViewData.FileProductName = sourceEntity.FileProduct.Name;
				}

				if (sourceEntity.PowerPointConfiguration != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PowerPointConfiguration);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, PowerPointFileReference targetEntity, PowerPointFileReferenceViewData sourceViewData)
		{
			// Name and StereoType are defaulted only when missing, so an existing reference keeps
			// its values; the default stereotype is the global one for PowerPointFileReference.
			if(targetEntity.Name == null)
				targetEntity.Name = string.Empty;

			if(targetEntity.StereoType == null)
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(PowerPointFileReference));
            
			targetEntity.Position = sourceViewData.Position;
			// The current product id is taken before any change. A null incoming id detaches the
			// product, and an id that differs even ignoring version loads that product. An
			// identical id keeps the product and saves its new name; ids equal ignoring version
			// that fail == throw MultiUserException EntityDeleted.
			EntityId oldFileProductEntityId = targetEntity.FileProduct == null ? null : EntityService.GetEntityId(session, targetEntity.FileProduct);
			if (sourceViewData.FileProductId == null)
			{
				targetEntity.FileProduct = null;
			}
			else if (!sourceViewData.FileProductId.EqualsIgnoreVersion(oldFileProductEntityId))
			{
				var fileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.FileProductId);
                targetEntity.FileProduct = fileProduct;
            }
			else if (oldFileProductEntityId == sourceViewData.FileProductId)
			{
                targetEntity.FileProduct.Name = sourceViewData.FileProductName;
				session.SaveOrUpdate(targetEntity.FileProduct);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}

			// The reference is saved after the file product, and the product itself is saved only
			// on the rename branch.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A PowerPointConfiguration parent is linked through the reference's
		/// PowerPointConfiguration property, and an IElement becomes the parent of its Instance.
		/// Wrappers are unwrapped via GetInstance and passed through again, and any other non-null
		/// parent gives null.
		/// </summary>
		protected override PowerPointFileReference CreateEntity(RiaSession session, object parentEntity)
		{
			PowerPointFileReference result = null;
			if (parentEntity is PowerPointConfiguration)
			{
				PowerPointConfiguration parentPowerPointConfiguration = (PowerPointConfiguration) parentEntity;
				result = new PowerPointFileReference(session);
				result.PowerPointConfiguration = parentPowerPointConfiguration;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement) parentEntity;
				result = new PowerPointFileReference(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return result;
		}
	}
}
