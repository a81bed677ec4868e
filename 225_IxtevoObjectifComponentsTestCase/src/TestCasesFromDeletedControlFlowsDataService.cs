using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
   /// <summary>Data service for the TestCasesFromDeletedControlFlowsData view data.</summary>
   public class TestCasesFromDeletedControlFlowsDataService : EntityAndRevisionViewDataServiceBase<TestCasesFromDeletedControlFlowsData, TestCase, TestCaseRevision>
   {
      /// <summary>
      /// Overrides the base version.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, TestCasesFromDeletedControlFlowsData resultViewData, object parentEntity, TestCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // With no source entity, only the owner id is filled, taken from the parent when one is
         // given; every other field keeps its default.
         if (sourceEntity == null)
         {
            if (parentEntity != null)
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            return;
         }

         resultViewData.Name = sourceEntity.Instance.Name;
         // A package owner wins over a pattern owner; with neither set, OwnerEntityId keeps
         // whatever value it already had.
         if (sourceEntity.ParentPackage != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
         }
         else if (sourceEntity.ParentAsPattern != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
         }
      }

      /// <summary>
      /// Overrides the base version.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session, TestCasesFromDeletedControlFlowsData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            // The revision copy fills only the name and never sets OwnerEntityId.
            resultViewData.Name = sourceEntity.Instance.Name;
         }
      }

      /// <summary>
      /// Overrides the base version. 
      /// Note that attributes that are read only cannot be copied in the CopyToEntity function.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, TestCase targetEntity, TestCasesFromDeletedControlFlowsData sourceViewData)
      {
         // Only the name is written back; owner links set in CreateEntity are not touched here.
         targetEntity.Instance.Name = sourceViewData.Name;

         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Create a domain entity wrapper for the view data.
      /// </summary>
      protected override TestCase CreateEntity(RiaSession session, object parentEntity)
      {
         TestCase result = null;
         // Order matters: a parent that is both a package and a pattern or element becomes a
         // package child. A null parent gives a test case without a parent.
         if (parentEntity is IPackage parentEntityAsPackage)
         {
            result = new TestCase(session);
            result.ParentPackage = parentEntityAsPackage;
         }
         else if (parentEntity is Pattern parentEntityAsPattern)
         {
            result = new TestCase(session);
            result.ParentAsPattern = parentEntityAsPattern;
         }
         else if (parentEntity is IElement parentEntityAsElement)
         {
            result = new TestCase(session);
            result.Instance.Parent = parentEntityAsElement;
         }
         else if (parentEntity == null)
         {
            result = new TestCase(session);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapper that matches none of the earlier types is unwrapped to its instance and
            // retried; if the instance matches nothing either, the result is null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return result;
      }

   }
}
