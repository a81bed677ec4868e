/*
 * Handles items dropped onto a specification tree. Add creates a new spec hierarchy for each
 * dropped requirement, or for the requirement of each dropped spec hierarchy, under a
 * specification or spec hierarchy. Move relocates dropped spec hierarchies there instead. Insert
 * above or below places items as siblings of a context spec hierarchy and shifts the other
 * siblings' positions to make room. Every command checks editability and access before changing
 * anything and returns null. ExecuteCommand routes operation ids to these commands.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices
{
  public class ReqIfDropService : IModelService
  {

    /// <summary>
    /// Command to add Requirements to a Specification or SpecHierarchy
    /// </summary>
    /// <param name="session"></param>
    /// <param name="contextEntity"></param>
    /// <param name="inputViewDatas"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public ViewData AddSpecHierarchies(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // false means each dropped item gets a new spec hierarchy; the filter is not used.
      this.AddSpecHierarchies(session, contextEntity, inputViewDatas, false);
      return null;
    }

    /// <summary>
    /// Command to move SpecHierarchies to the SpecHierarchy or Specification context.
    /// </summary>
    /// <param name="session"></param>
    /// <param name="contextEntity"></param>
    /// <param name="inputViewDatas"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public ViewData MoveSpecHierarchies(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      this.AddSpecHierarchies(session, contextEntity, inputViewDatas, true);
      return null;
    }

    /// <summary>
    /// Shared worker for add and move. Empty input returns before the context is even checked. The
    /// context must be a SpecHierarchy or a Specification, otherwise it throws. Write access on the
    /// context and create access for the SpecHierarchy stereotype are asserted once, before the
    /// loop.
    /// </summary>
    private void AddSpecHierarchies(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, bool moveHierarchies)
    {

      if (!inputViewDatas.Any())
      {
        return;
      }

      SpecHierarchy contextSpecHierarchy = contextEntity as SpecHierarchy;
      Specification contextSpecification = contextEntity as Specification;
      if (contextSpecHierarchy == null && contextSpecification == null)
      {
        throw new ArgumentException("contextEntity");
      }
      if (contextSpecHierarchy != null && !contextSpecHierarchy.IsEditable)
      {
        // The "_MESSAGE_|component_section_key|argument" text carries a message key and the
        // offending node's name.
        throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", contextSpecHierarchy.Name));
      }

      IElement context = null;
      if (contextSpecHierarchy != null)
      {
        contextSpecHierarchy.Instance.AssertWriteAccessKind(session);
        context = contextSpecHierarchy.Instance.GetElementContext(session);
      }
      if (contextSpecification != null)
      {
        contextSpecification.Instance.AssertWriteAccessKind(session);
        context = contextSpecification.Instance.GetElementContext(session);
      }

      IStereoType specHierarchyStereoType = session.GetGlobalStereoTypeByType(typeof(SpecHierarchy));
      context.AssertStereoTypeHasCreateAccessKind(session, specHierarchyStereoType);

      foreach (var vd in inputViewDatas)
      {
        Requirement requirement = null;
        SpecHierarchy draggedSpecHierarchy = null;

        // Items are told apart by full type name. Any other type leaves requirement null, and the
        // item is skipped.
        if (vd.EntityId.EntityTypeId == typeof(SpecHierarchy).FullName)
        {
          draggedSpecHierarchy = EntityService.QueryEntity<SpecHierarchy>(session, vd.EntityId);
          // A spec hierarchy that cannot be loaded is skipped without error.
          if (draggedSpecHierarchy == null)
            continue;
          // Editability of the dragged node and its parent is checked only when moving, because
          // adding just reuses the node's requirement.
          if (moveHierarchies)
          {
            if (!draggedSpecHierarchy.IsEditable)
            {
              throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", draggedSpecHierarchy.Name));
            }
            if (draggedSpecHierarchy.ParentSpecHierarchy != null && !draggedSpecHierarchy.ParentSpecHierarchy.IsEditable)
            {
              throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", draggedSpecHierarchy.ParentSpecHierarchy.Name));
            }
          }
          // If the node's requirement is not a Requirement, the cast yields null and the item is
          // skipped.
          requirement = draggedSpecHierarchy.Requirement as Requirement;
        }
        else if (vd.EntityId.EntityTypeId == typeof(Requirement).FullName)
        {
          requirement = EntityService.QueryEntity<Requirement>(session, vd.EntityId);
        }

        if (requirement != null)
        {
          requirement.Instance.AssertReadAccessKind(session);
          // Only dragged spec hierarchies are moved. A plain requirement dropped during a move
          // still gets a new node below.
          if (moveHierarchies && draggedSpecHierarchy != null)
          {
            if (contextSpecHierarchy != null)
            {
              DragDropService.MoveEntities(session, contextSpecHierarchy.Instance, new List<IElement>() { draggedSpecHierarchy.Instance });
            }
            else if (contextSpecification != null)
            {
              DragDropService.MoveEntities(session, contextSpecification.Instance, new List<IElement>() { draggedSpecHierarchy.Instance });
            }
          }
          else
          {
            var sh = new SpecHierarchy(session)
            {
              Name = requirement.Name,
              StereoType = specHierarchyStereoType,
              Requirement = requirement,
              IsEditable = true,
            };
            // The position record is attached before the save, so the new node is stored with one.
            sh.Instance.ElementPosition = new ElementPosition()
            {
              Element = sh.Instance,
            };
            session.Save(sh);

            if (contextSpecHierarchy != null)
            {
              // Count is read before the parent is set. With three existing children the new node
              // gets position 3, placing it after them.
              sh.Instance.ElementPosition.Position = contextSpecHierarchy.SpecHierarchies.Count;
              sh.ParentSpecHierarchy = contextSpecHierarchy;
            }
            else
            {
              // Reached only for a Specification context, since a context that is neither type
              // threw earlier.
              sh.Instance.ElementPosition.Position = contextSpecification.SpecHierarchies.Count;
              sh.Specification = contextSpecification;
            }
          }
        }
      }
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;
      // Exact, case-sensitive ids; any unknown id throws.
      if (operationId == "AddSpecHierarchies")
      {
        result = this.AddSpecHierarchies(session, contextEntity, inputViewDatas, filter);
      }
      else 
      if (operationId == "InsertSpecHierarchyAbove")
      {
        result = this.InsertSpecHierarchyAbove(session, contextEntity, inputViewDatas, filter);
      }
      else
      if (operationId == "InsertSpecHierarchyBelow")
      {
        result = this.InsertSpecHierarchyBelow(session, contextEntity, inputViewDatas, filter);
      }
      else
      if (operationId == "MoveSpecHierarchies")
      {
        result = this.MoveSpecHierarchies(session, contextEntity, inputViewDatas, filter);
      }
      else
        throw new Exception(String.Format("Unknown operation id: {0}", operationId));

      return result;
    }

    public ViewData InsertSpecHierarchyAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      this.InsertSpecHierarchy(session, contextEntity, inputViewDatas, true);
      return null;
    }

    public ViewData InsertSpecHierarchyBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      this.InsertSpecHierarchy(session, contextEntity, inputViewDatas, false);
      return null;
    }

    /// <summary>
    /// Places dropped items as siblings of the context spec hierarchy, directly above or below it.
    /// The context must be a SpecHierarchy. Its parent's editability and write access, and create
    /// access for the stereotype, are checked before the loop. Dragged hierarchies must be
    /// editable, and so must their parents.
    /// </summary>
    private void InsertSpecHierarchy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, bool insertAbove)
    {

      SpecHierarchy contextSpecHierarchy = contextEntity as SpecHierarchy;
      if (contextSpecHierarchy == null)
      {
        throw new ArgumentException("contextEntity");
      }
      if (contextSpecHierarchy.ParentSpecHierarchy != null && !contextSpecHierarchy.ParentSpecHierarchy.IsEditable)
      {
        throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", contextSpecHierarchy.ParentSpecHierarchy.Name));
      }

      contextSpecHierarchy.Instance.Parent.AssertWriteAccessKind(session);
      IElement context = contextSpecHierarchy.Instance.Parent.GetElementContext(session);
      IStereoType specHierarchyStereoType = session.GetGlobalStereoTypeByType(typeof(SpecHierarchy));
      context.AssertStereoTypeHasCreateAccessKind(session, specHierarchyStereoType);

      foreach (var vd in inputViewDatas)
      {
        Requirement requirement = null;
        SpecHierarchy draggedSpecHierarchy = null;

        if (vd.EntityId.EntityTypeId == typeof(SpecHierarchy).FullName)
        {
          draggedSpecHierarchy = EntityService.QueryEntity<SpecHierarchy>(session, vd.EntityId);
          if (draggedSpecHierarchy == null)
          {
            continue;
          }
          if (!draggedSpecHierarchy.IsEditable)
          {
            throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", draggedSpecHierarchy.Name));
          }
          if (draggedSpecHierarchy.ParentSpecHierarchy != null && !draggedSpecHierarchy.ParentSpecHierarchy.IsEditable)
          {
            throw new Exception(String.Format("_MESSAGE_|{0}_{1}_{2}|{3}", "ReqIfSupportComponent", "Exceptions", "SpecHierarchyNotEditable", draggedSpecHierarchy.ParentSpecHierarchy.Name));
          }

          requirement = draggedSpecHierarchy.Requirement as Requirement;
        }
        else if (vd.EntityId.EntityTypeId == typeof(Requirement).FullName)
        {
          requirement = EntityService.QueryEntity<Requirement>(session, vd.EntityId);
        }

        if (requirement != null)
        {
          requirement.Instance.AssertReadAccessKind(session);
          // A dropped requirement gets a new node under the context's parent. An existing dragged
          // node is re-parented there and saved or updated.
          if (draggedSpecHierarchy == null)
          {
            draggedSpecHierarchy = new SpecHierarchy(session)
            {
              Name = requirement.Name,
              StereoType = specHierarchyStereoType,
              Requirement = requirement,
              IsEditable = true,
            };
            draggedSpecHierarchy.Instance.Parent = contextSpecHierarchy.Instance.Parent;
            draggedSpecHierarchy.Instance.ElementPosition = new ElementPosition()
            {
              Element = draggedSpecHierarchy.Instance,
            };
            session.Save(draggedSpecHierarchy);
          }
          else
          {
            draggedSpecHierarchy.Instance.Parent = contextSpecHierarchy.Instance.Parent;
            session.SaveOrUpdate(draggedSpecHierarchy);
          }
          var targetSiblings = contextSpecHierarchy.Instance.Owner.OwnedElements;

          // Gives every sibling a position record before positions are corrected, read or shifted.
          EnsurePositionsExist(targetSiblings);

          if (insertAbove)
          {
            // Positions are corrected before the target and old positions are read, so the shifts
            // below work on the corrected numbers.
            SortService.CorrectChildPositions(session, contextSpecHierarchy.Instance.Owner.OwnedElements);

            var targetPosition = (contextSpecHierarchy.Instance).GetPosition();
            var oldPosition = draggedSpecHierarchy.Instance.GetPosition();

            // With siblings A0 B1 C2 D3 E4, dropping E above B gives target 1 and old 4. B, C and
            // D move up one, and E takes 1, giving A E B C D. In the else branch, dropping A above
            // D gives target 3 and old 0. B and C move down one, and A takes 2, giving B C A D E.
            if (targetPosition < oldPosition)
            {
              this.UpdatePositions(targetSiblings, e => e.GetPosition() >= targetPosition && e.GetPosition() < oldPosition, 1);
              draggedSpecHierarchy.Instance.SetPosition(targetPosition);
            }
            else
            {
              UpdatePositions(targetSiblings, e => e.GetPosition() < targetPosition && e.GetPosition() > oldPosition, -1);
              draggedSpecHierarchy.Instance.SetPosition(targetPosition-1);
            }
          }
          else
          {
            SortService.CorrectChildPositions(session, contextSpecHierarchy.Instance.Owner.OwnedElements);

            var targetPosition = (contextSpecHierarchy.Instance).GetPosition();
            var oldPosition = draggedSpecHierarchy.Instance.GetPosition();

            // Dropping E (4) below B (1) shifts C and D up one, and E takes 2, giving A B E C D.
            // In the else branch, dropping A (0) below C (2) shifts B and C down one, and A takes
            // 2, giving B C A D E.
            if (targetPosition < oldPosition)
            {
              UpdatePositions(targetSiblings, e => e.GetPosition() > targetPosition && e.GetPosition() < oldPosition, 1);
              draggedSpecHierarchy.Instance.SetPosition(targetPosition + 1);
            }
            else
            {
              UpdatePositions(targetSiblings, e => e.GetPosition() <= targetPosition && e.GetPosition() > oldPosition, -1);
              draggedSpecHierarchy.Instance.SetPosition(targetPosition);
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Updates the position of all relevant siblings to keep the collection sorted.
    /// </summary>
    private void UpdatePositions(IEnumerable<IElement> siblings, Func<IElement, bool> predicate, int delta)
    {
      // Each sibling is tested once, before its own position changes. Siblings that fail the test
      // keep their position.
      var elementsToMove = siblings.Where(predicate);

      foreach (var e in elementsToMove)
      {
        e.SetPosition(e.GetPosition() + delta);
      }
    }

    private static void EnsurePositionsExist(IEnumerable<IElement> siblingElements)
    {
      foreach (var element in siblingElements)
      {
        EnsurePositionExist(element);
      }
    }

    /// <summary>
    /// Only a missing record is created, so an existing position is never reset.
    /// </summary>
    private static void EnsurePositionExist(IElement element)
    {
      if (element.ElementPosition == null)
      {
        element.ElementPosition = new ElementPosition();
      }
    }
  }
}
