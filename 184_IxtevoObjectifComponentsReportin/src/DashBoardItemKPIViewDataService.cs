/*
 * Converts dashboard KPI entities to DashBoardItemKPIViewData and writes edited view data back.
 * Reading starts with SetItemInfo, which takes the detailed type from the KPI configuration XML,
 * resolves the dashboard item, lets KPI items fill default values, and loads the calculation;
 * plain fields and owner ids follow. New entities come from the view-data CreateEntity, which
 * calls the parent-based overload and then sets name and stereotype, before CopyToEntity copies
 * the editable fields and saves.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardItemKPIViewDataService : EntityViewDataServiceBase<DashBoardItemKPIViewData, DashBoardKPI>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemKPIViewData resultViewData, object parentEntity, DashBoardKPI sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child depth is one less than the requested depth and never negative: depth 1 gives
			// 0, depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);

			object calculation = null;

			// SetItemInfo runs first, so an unknown item type or calculation throws before any
			// plain field is copied.
			if (sourceEntity != null)
			{
				SetItemInfo(session, resultViewData, sourceEntity);
			}

			if (sourceEntity != null)
			{
				// Only at depth 1 is the entity id resolved and GetGrandChildCounts called with
				// it.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.DashBoardItemTypeName = sourceEntity.DashBoardItemTypeName;

				resultViewData.Name = sourceEntity.Instance.Name;

				resultViewData.Position = sourceEntity.Position;

				resultViewData.ProjectName = sourceEntity.ProjectName;

				resultViewData.KPIConfiguration = sourceEntity.KPIConfiguration;

				resultViewData.GroupId = sourceEntity.GroupId;

				// Context element id and name are set only when a context element exists.
				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
				}

				// When the KPI has no dashboard, OwnerEntityId is not set from the source entity.
				if (sourceEntity.DashBoard != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DashBoard);
				}
			}
			else
			{
				// Without a source entity, the owner id comes from the parent the caller passed
				// in.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			if (calculation != null)
			{
				resultViewData.Calculation = ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, calculation, childDepth, filter);
			}
		}

		/// <summary>
		/// Fills the detailed type, any item default values and the calculation view data from the
		/// dashboard item matching the KPI's type name and detailed type.
		/// </summary>
		private static void SetItemInfo(RiaSession session, DashBoardItemKPIViewData resultViewData, DashBoardKPI sourceEntity)
		{
			// A missing or whitespace-only configuration names no detailed type, so the item takes its default.
			DashBoardItemDetailedType type = DashBoardItemDetailedType.Undefined;

			if (!string.IsNullOrWhiteSpace(sourceEntity.KPIConfiguration))
			{
				// FromXml parses the stored KPI configuration; only its DetailedType is used here.
				type = KPIConfiguration.FromXml(sourceEntity.KPIConfiguration).DetailedType;
			}
			resultViewData.DashBoardItemDetailedType = type;

			// valeurs commune à tous les spécifications et qui ne doivent pas être présents dans le futur cadre (Assistants etc)
			// calcul du type de calcul
			IDashBoardItem dashBoardItem;
			// A missing item throws with a message key prefixed by _MESSAGE_| rather than readable
			// text.
			if (!DashBoardItemFactory.TryGetDashBoardItem(session, sourceEntity.DashBoardItemTypeName, type, out dashBoardItem))
			{
				throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
			}

			// Sert à la récupération des données du widget
			DashBoardKeyPerformanceIndicatorItemBase dashBoardKeyPerformanceIndicatorItemBase = dashBoardItem as DashBoardKeyPerformanceIndicatorItemBase;
			// Only items deriving from DashBoardKeyPerformanceIndicatorItemBase write default
			// values into the view data; the context element passed may be null.
			if (dashBoardKeyPerformanceIndicatorItemBase != null)
			{
				dashBoardKeyPerformanceIndicatorItemBase.SetDefaultValue(session, sourceEntity.ContextElement, resultViewData);
			}

			// Items that return no calculation type leave Calculation unset.
			var dashboardCalculationType = dashBoardItem.GetDashBoardCalculation();
			if (dashboardCalculationType != null)
			{
				// The calculation instance is looked up by the type's full name; a failed lookup
				// throws.
				if (!DashBoardCalculationFactory.TryGetDashBoardCalculation(dashboardCalculationType.FullName, out var dashBoardCalculation))
				{
					throw new Exception("_MESSAGE_|DashBoardService_Exception_CalculationNull");
				}
				resultViewData.Calculation = ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, dashBoardCalculation, 0);
			}
		}


		/// <summary>
		/// Copies the editable fields onto the entity, then saves it through the session.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, DashBoardKPI targetEntity, DashBoardItemKPIViewData sourceViewData)
		{
			targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;

			targetEntity.Instance.Name = sourceViewData.Name;

			// The context element is queried again by the id held in the view data on each save.
			targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);

			targetEntity.Position = sourceViewData.Position;

			targetEntity.ProjectName = sourceViewData.ProjectName;

			targetEntity.KPIConfiguration = sourceViewData.KPIConfiguration;

			targetEntity.GroupId = sourceViewData.GroupId;

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Builds the entity through the parent-based overload, then sets the low-level name and
		/// stereotype itself.
		/// </summary>
		protected override DashBoardKPI CreateEntity(RiaSession session, object parentEntity, DashBoardItemKPIViewData sourceViewData)
		{
			// on délègue la création de l'entité au CreateEntity sans sourceViewData, afin de respecter l'architecture EntityViewDataService
			DashBoardKPI entity = CreateEntity(session, parentEntity);
			// on change les valeurs bas niveaux qui ne devrait pas être setté par le CopyToEntity (il y a des sécurités sur le front et le back afin d'éviter la modification de ces replacemenets)
			entity.Name = string.Empty;
			// The stereotype is looked up under the name DashBoardKPI in the element context of
			// the new entity's instance, so this runs after the parent has been attached.
			entity.StereoType = IStereoTypeExtension.GetContextOrGlobalStereoType(session, "DashBoardKPI", IElementExtension.GetElementContext(entity.Instance, session));
			return entity;
		}

		/// <summary>
		/// Attaches a new KPI to a dashboard, or sets an element parent on its instance; wrappers
		/// are unwrapped recursively and any other parent type returns null.
		/// </summary>
		protected override DashBoardKPI CreateEntity(RiaSession session, object parentEntity)
		{
			DashBoardKPI result = null;

			if (parentEntity is DashBoard)
			{
				DashBoard parent = (DashBoard)parentEntity;

				result = new DashBoardKPI(session);
				result.DashBoard = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;

				result = new DashBoardKPI(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
