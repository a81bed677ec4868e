/*
 * Converts dashboard chart entities to DashBoardItemChartViewData and writes edited view data
 * back. Reading starts with SetItemInfos, which parses the chart configuration XML for its
 * detailed type, resolves the matching dashboard item through DashBoardItemFactory, and fills the
 * deviance element and calculation; plain fields and owner ids follow. Writing goes through the
 * view-data CreateEntity, which calls the parent-based overload and then sets name and stereotype,
 * before CopyToEntity copies the editable fields and saves through the session.
 */
using System;
using System.Collections.Generic;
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

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardItemChartViewDataService : EntityViewDataServiceBase<DashBoardItemChartViewData, DashBoardChart>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemChartViewData resultViewData, object parentEntity, DashBoardChart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child depth is one less than the requested depth and never negative: depth 2 gives
			// 1, depth 0 gives 0.
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<object> dashBoardItemChartDataPoints = new List<object>();
			object calculation = null;

			// SetItemInfos runs before any other field is copied, so an unknown item type or
			// calculation throws and leaves the rest of the view data unfilled.
			if (sourceEntity != null)
			{
				SetItemInfos(session, resultViewData, sourceEntity);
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

				resultViewData.ShowChartLabels = sourceEntity.ShowChartLabels;

				resultViewData.Position = sourceEntity.Position;

				resultViewData.ProjectName = sourceEntity.ProjectName;

				resultViewData.ChartConfiguration = sourceEntity.ChartConfiguration;

				resultViewData.GroupId = sourceEntity.GroupId;

				// Context element id and name are set only when a context element exists;
				// otherwise they keep their previous values.
				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
				}



				// When the chart has no dashboard, OwnerEntityId is not set from the source
				// entity.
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

			// The data points are built from the local list, at the caller's depth and with the
			// caller's filter.
			resultViewData.DashBoardItemChartDataPoints = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemChartDataPointViewData>(session, dashBoardItemChartDataPoints, depth, filter);

			if (calculation != null)
			{
				resultViewData.Calculation = ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, calculation, childDepth, filter);
			}
		}

		/// <summary>
		/// Fills the detailed type, deviance element id and calculation view data from the
		/// dashboard item matching the chart's type name and detailed type.
		/// </summary>
		private static void SetItemInfos(RiaSession session, DashBoardItemChartViewData resultViewData, DashBoardChart sourceEntity)
		{
			// With no configuration, or only whitespace, no detailed type is named and the item takes its default.
			DashBoardItemDetailedType type = DashBoardItemDetailedType.Undefined;
			if (!string.IsNullOrWhiteSpace(sourceEntity.ChartConfiguration))
			{
				// FromXml parses the stored configuration; only its DetailedType is used here.
				type = ChartConfiguration.FromXml(sourceEntity.ChartConfiguration).DetailedType;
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

			// identification des éléments de déviance utilisé pour le calcul demandé
			IDevianceContextElementDashboardItem devianceContextElementDashboardItem = dashBoardItem as IDevianceContextElementDashboardItem;
			// The deviance element id is filled only for items implementing
			// IDevianceContextElementDashboardItem, and only when the chart has a context element.
			if ((devianceContextElementDashboardItem != null) && (sourceEntity.ContextElement != null))
			{
				resultViewData.DevianceBundleElementId = devianceContextElementDashboardItem.GetDevianceContextElementID(session, sourceEntity.ContextElement);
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
				// The calculation view data is queried at depth 0 and without a filter.
				resultViewData.Calculation = ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, dashBoardCalculation, 0);
			}
		}

		/// <summary>
		/// Builds the entity through the parent-based overload, then sets the low-level name and
		/// stereotype itself so CopyToEntity never has to.
		/// </summary>
		protected override DashBoardChart CreateEntity(RiaSession session, object parentEntity, DashBoardItemChartViewData sourceViewData)
		{
			// on délègue la création de l'entité au CreateEntity sans sourceViewData, afin de respecter l'architecture EntityViewDataService
			DashBoardChart entity = CreateEntity(session, parentEntity);
			// on change les valeurs bas niveaux qui ne devrait pas être setté par le CopyToEntity (il y a des sécurités sur le front et le back afin d'éviter la modification de ces replacemenets)
			entity.Name = string.Empty;
			// The stereotype is looked up under the name DashBoardChart in the element context of
			// the new entity's instance, so this runs after the overload has attached the parent.
			entity.StereoType = IStereoTypeExtension.GetContextOrGlobalStereoType(session, "DashBoardChart", IElementExtension.GetElementContext(entity.Instance, session));
			return entity;
		}

		protected override void CopyToEntity(RiaSession session, DashBoardChart targetEntity, DashBoardItemChartViewData sourceViewData)
		{
			targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;

			targetEntity.Instance.Name = sourceViewData.Name;

			// The context element is queried again by the id held in the view data on each save.
			targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);

			targetEntity.ShowChartLabels = sourceViewData.ShowChartLabels;

			targetEntity.Position = sourceViewData.Position;

			targetEntity.ProjectName = sourceViewData.ProjectName;

			targetEntity.ChartConfiguration = sourceViewData.ChartConfiguration;

			targetEntity.GroupId = sourceViewData.GroupId;

			// The entity is saved only after every field has been copied onto it.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Attaches a new chart to a dashboard, or sets an element parent on its instance; wrappers
		/// are unwrapped recursively and any other parent type returns null.
		/// </summary>
		protected override DashBoardChart CreateEntity(RiaSession session, object parentEntity)
		{
			DashBoardChart result = null;

			if (parentEntity is DashBoard)
			{
				DashBoard parent = (DashBoard)parentEntity;

				result = new DashBoardChart(session);
				result.DashBoard = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;

				result = new DashBoardChart(session);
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
