/*
 * Turns test-case verify-requirement link wrappers and their revisions into flat view data for
 * diagrams, and offers them as additional children of requirements diagrams. The entity copy sets
 * waypoints, join kind, stereotype id and name, and an owner id taken from the requirements
 * diagram if present, otherwise from the use-case diagram. The revision copy sets the same fields
 * except the owner. The static loader, called independently, checks parent view data type,
 * extension point and parent entity type by full-name strings, pulls the diagram's link children
 * through GetItems with the filter, and yields each child with the view data type to create for
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
   /// <summary>Data service for the TestCaseVerifyReqLinkSimpleViewData view data.</summary>
   public class TestCaseVerifyReqLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyReqLinkSimpleViewData, TestCaseVerifyReqLink, TestCaseVerifyReqLinkRevision>
   {
      /// <summary>
      /// Overrides the base version.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, TestCaseVerifyReqLinkSimpleViewData resultViewData, object parentEntity, TestCaseVerifyReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // A missing link still gets an owner id when a parent entity is available. Nothing else
         // is written before returning.
         if (sourceEntity == null)
         {
            if (parentEntity != null)
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            return;
         }

         resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
         resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
         // Both stereotype fields are written only when a stereotype is present. Without one they
         // stay as they were.
         if (sourceEntity.Instance.StereoType != null)
         {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
         }
         // Owner precedence: a link referenced by both diagrams is owned by the requirements
         // diagram. With neither diagram set, OwnerEntityId is not touched.
         if (sourceEntity.RequirementsDiagram != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
         }
         else if (sourceEntity.UseCaseDiagram != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
         }
      }

      /// <summary>
      /// Overrides the base version.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyReqLinkSimpleViewData resultViewData, object parentEntity, TestCaseVerifyReqLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
      {
         // For a null revision nothing is copied. No owner id is ever derived in this method, not
         // even from parentEntity.
         if (sourceEntity != null)
         {
            resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
            if (sourceEntity.Instance.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
               resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
         }
      }

      /// <summary>
      /// Extends the given view data.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="parentViewDataType">The parent view data type.</param>
      /// <param name="extensionPointName">Name of the extension point.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <param name="filter">The filter.</param>
      /// <returns></returns>
      public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
      {
         // These are string comparisons on full type names, so a renamed or moved class makes this
         // branch never match. parentEntity must not be null when the first two conditions hold.
         if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" &&
            extensionPointName == "AdditionalChildren" &&
            parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
         {
            // The cast is valid only because the full-name test has already identified the entity
            // wrapper.
            AbstractDomainEntityWrapper _parentEntität = (AbstractDomainEntityWrapper)parentEntity;
            // Nothing is fetched until the caller iterates, since this method yields lazily.
            // GetItems receives the children, the property name and the filter.
            foreach (TestCaseVerifyReqLink _item in GetItems(session, _parentEntität.GetDiagramChildWrappers<TestCaseVerifyReqLink>(session), "DiagramChildWrappers", filter))
            {
               yield return new KeyValuePair<object, Type>(_item, typeof(TestCaseViewDatas.TestCaseVerifyReqLinkSimpleViewData));
            }
         }
         // This is the revision counterpart. Because the entity full names differ, a single call
         // yields from one branch at most.
         if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" &&
            extensionPointName == "AdditionalChildren" &&
            parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
         {
            AbstractDomainEntityWrapperRevision _parentEntität = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (TestCaseVerifyReqLinkRevision _item in GetItems(session, _parentEntität.GetDiagramChildWrappers<TestCaseVerifyReqLinkRevision>(session), "DiagramChildWrappers", filter))
            {
               yield return new KeyValuePair<object, Type>(_item, typeof(TestCaseViewDatas.TestCaseVerifyReqLinkSimpleViewData));
            }
         }
      }
   }
}
