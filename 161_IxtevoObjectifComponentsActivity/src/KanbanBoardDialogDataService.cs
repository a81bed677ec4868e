/*
 * Builds and saves the Kanban board dialog data, whose state groups are stored on the board as one
 * XML string. Reading parses that XML, stamps each group with the board's id and turns the groups
 * into child view data at the same depth; the name, activity and owning package come from the
 * board itself. Writing rebuilds the group list from the dialog's items and serialises it back.
 * When there are no items it stores an empty string, which the reading side treats as no groups.
 * New boards are created under a package or an element, and wrapper parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class KanbanBoardDialogDataService : EntityViewDataServiceBase<KanbanBoardDialogData, KanbanBoard>
  {
    protected override void CopyFromEntity(RiaSession session, KanbanBoardDialogData resultViewData, object parentEntity, KanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      Math.Max(0, depth - 1);
      // Starts empty so that StateGroups below is still assigned, with no items, when there is no
      // board or no stored XML.
      IEnumerable<object> objects = new List<object>();

      if (sourceEntity != null && !string.IsNullOrEmpty(sourceEntity.StateGroups))
      {
        EntityId kanbanBoardId = this.GetEntityId(session, sourceEntity);

        KanbanBoardStateGroupList kanbanBoardStateGroupList = new KanbanBoardStateGroupList();

        KanbanBoardStateGroupList stateGroup = KanbanBoardStateGroup.FromXml(sourceEntity.StateGroups);
        // Each parsed group gets the board's id so that its child view data can refer back to the
        // owning board.
        stateGroup.KanbanBoardStateGroups.ForEach(sg => { sg.OwnerKanbanBoardId = kanbanBoardId; });

        objects = stateGroup.KanbanBoardStateGroups;
      }

      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = this.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Instance.Name;

        if (sourceEntity.Activity != null)
        {
          resultViewData.ActivityId = this.GetEntityId(session, sourceEntity.Activity);
          resultViewData.ActivityName = sourceEntity.Activity.Name;
        }

        if (sourceEntity.Package != null)
        {
          resultViewData.OwnerEntityId = this.GetEntityId(session, sourceEntity.Package);
        }
      }
      else if (parentEntity != null)
      {
        // With no board yet, the parent that the new board will be created under is reported as
        // the owner.
        resultViewData.OwnerEntityId = this.GetEntityId(session, parentEntity);
      }

      resultViewData.StateGroups = ViewDataServiceFactory.QueryViewDataCollection<KanbanBoardDialogStateGroupViewData>(session, objects, depth, filter);
    }

    protected override void CopyToEntity(RiaSession session, KanbanBoard targetEntity, KanbanBoardDialogData sourceViewData)
    {
      if (targetEntity.StereoType == null)
      {
        // Unlike the settings service, this looks up the stereotype in the session's project using
        // the board's runtime type.
        targetEntity.StereoType = session.GetProject().GetStereoTypeByType(session, targetEntity.GetType());
      }

      KanbanBoardStateGroupList stateGroupLst = new KanbanBoardStateGroupList();

      if (sourceViewData.StateGroups.Items.Any())
      {
        foreach (KanbanBoardDialogStateGroupViewData group in sourceViewData.StateGroups.Items)
        {
          // Each dialog group becomes a stored group. Users are stored by login, and project
          // groups are stored as one comma-joined string of Cuid, Uuid and Ouid, so values c, u
          // and o become "c,u,o". The pane service later splits that string to read the Uuid.
          KanbanBoardStateGroup kanbanBoardStateGroup = new KanbanBoardStateGroup()
          {
            Name = group.Name,
            HasLoggedInUserFilter = group.HasLoggedInUserFilter,
            StateNames = group.StateNames,
            Position = group.Position,
            WorkInProgressLimit = group.WorkInProgressLimit,
            HasDefinedWiPLimit = group.HasDefinedWiPLimit,
            KanbanBoardTileSize = group.KanbanBoardTileSize,
            UserLogIns = group.AssociatedProjectUsers.Items.Select(pu => pu.UserLogIn).ToList(),
            ProjectGroupIds = group.AssociatedProjectGroups.Items.Select(pg => string.Format("{0},{1},{2}", pg.Cuid, pg.Uuid, pg.Ouid)).ToList()
          };

          stateGroupLst.KanbanBoardStateGroups.Add(kanbanBoardStateGroup);
        }

        targetEntity.StateGroups = KanbanBoardStateGroup.ToXml(stateGroupLst);
      }
      else
      {
        targetEntity.StateGroups = string.Empty;
      }

      targetEntity.Instance.Name = sourceViewData.Name;
      // The activity is looked up again from the id the dialog sends back instead of being taken
      // from the view data.
      targetEntity.Activity = EntityService.QueryEntity<Entities.Activity>(session, sourceViewData.ActivityId);

      session.SaveOrUpdate(targetEntity);
    }

    protected override KanbanBoard CreateEntity(RiaSession session, object parentEntity)
    {
      KanbanBoard entity = null;

      if (parentEntity is Entities.IPackage package)
      {
        entity = new KanbanBoard(session)
        {
          Package = package
        };
      }
      else if (parentEntity is Entities.IElement parentElement)
      {
        entity = new KanbanBoard(session)
        {
          Instance =
          {
            Parent = parentElement
          }
        };
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}
