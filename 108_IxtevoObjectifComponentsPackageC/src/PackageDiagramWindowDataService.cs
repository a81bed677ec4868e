/*
 * Maps package diagrams, and their revisions, to and from PackageDiagramWindowData view data. The
 * two read paths fill the view data with name, description, stereotype and diagram context. They
 * then turn five owned child collections, plus extension-loaded additional nodes and edges, into
 * view data lists through ViewDataServiceFactory.QueryViewDataCollection, using the caller's depth
 * and filter. At depth 1 the grandchild counts are fetched once for the diagram and shared by all
 * seven collection queries. CopyToEntity writes the view data back, settles the diagram context,
 * saves the diagram and then syncs its owned lists, while CreateEntity builds a new diagram under
 * a package, pattern, element or wrapped domain entity.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
  /// <summary>
  /// The base class is generic over the view data, entity and revision types; this class supplies
  /// only the copy and create overrides for package diagrams.
  /// </summary>
  public class PackageDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<PackageDiagramWindowData, PackageDiagram, PackageDiagramRevision>
  {
    /// <summary>
    /// With a null sourceEntity only OwnerEntityId is set, taken from parentEntity, and every
    /// collection on the view data is left untouched.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, PackageDiagramWindowData resultViewData, object parentEntity, PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Starts as an empty list and is replaced only when a source entity exists; the list is read
      // at the AdditionalNodes query further down.
      IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();
      if (sourceEntity != null)
      {
        // Entities that extend the diagram are looked up by the view data property name and come
        // back as object/type pairs, which are later turned into plain ViewData items.
        additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<PackageDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
      }
      IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();
      if (sourceEntity != null)
      {
        additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<PackageDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
      }

      // The null-conditional chain covers a missing source, a missing Instance and a missing
      // stereotype in one test.
      if (sourceEntity?.Instance?.StereoType != null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
      }
        
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are gathered only for a depth-1 load; at any other depth null goes to
        // every collection query.
        if(depth == 1)
        {
          // The diagram's own id is the owner key for the grandchild counts.
          EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
        }
        resultViewData.Name = sourceEntity.Instance.Name;
        resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
        // Without a diagram context, DiagramContextId and DiagramContextName keep whatever the
        // view data already held.
        if (sourceEntity.DiagramContext != null)
        {
          resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
          resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
        }
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // Each owned collection goes through GetItems together with its property name and the
        // shared filter before it is converted below.
        var packageImportLinks = GetItems(session, sourceEntity.PackageImportLinks, "PackageImportLinks", filter);
        var packageNodes = GetItems(session, sourceEntity.PackageNodes, "PackageNodes", filter);
        var packageMergeLinks = GetItems(session, sourceEntity.PackageMergeLinks, "PackageMergeLinks", filter);
        var packageContainmentLinks = GetItems(session, sourceEntity.PackageContainmentLinks, "PackageContainmentLinks", filter);
        var childReqPackageDiagramNodes = GetItems(session, sourceEntity.ChildReqPackageDiagramNodes, "ChildReqPackageDiagramNodes", filter);
        // All seven conversions get the same depth, filter and grandChildCounts, so one count
        // lookup serves every child list.
        resultViewData.PackageImportLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkViewData>(session, packageImportLinks, depth, filter, grandChildCounts);
        resultViewData.PackageNodes = ViewDataServiceFactory.QueryViewDataCollection<PackageNodeViewData>(session, packageNodes, depth, filter, grandChildCounts);
        resultViewData.PackageMergeLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkViewData>(session, packageMergeLinks, depth, filter, grandChildCounts);
        resultViewData.PackageContainmentLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageContainmentLinkViewData>(session, packageContainmentLinks, depth, filter, grandChildCounts);
        resultViewData.ChildReqPackageDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementPackageDiagramNodeViewData>(session, childReqPackageDiagramNodes, depth, filter, grandChildCounts);
        resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);
        resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);

        // Package wins over ParentAsPattern; if neither is set, OwnerEntityId is not assigned on
        // this path.
        if (sourceEntity.Package != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
        }
        else if (sourceEntity.ParentAsPattern != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
        }
      }
      else if (parentEntity != null)
      {
        // Reached only when no source entity exists, so the owner id comes from the parent the
        // caller supplied.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
    /// <summary>
    /// Order matters here: scalar fields and the diagram context are applied first, then the
    /// diagram is saved, and only after that are its five owned lists synced. Additional nodes and
    /// edges are not written back.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, PackageDiagram targetEntity, PackageDiagramWindowData sourceViewData)
    {
      targetEntity.Instance.Name = sourceViewData.Name;
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
      // Id of the context the diagram has now, or null when it has none, so it can be compared
      // with the incoming id.
      EntityId diagramContextId = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
      // Four cases. A null incoming id clears the context. An id for a different entity, ignoring
      // version, swaps in that entity. An id that also matches by == renames the current context
      // and saves it. Otherwise the ids name the same entity but fail ==, and a version conflict
      // is thrown; for example, view data still holding an older version of the current context
      // lands in that last branch.
      if (sourceViewData.DiagramContextId == null)
      {
        targetEntity.DiagramContext = null;
      }
      else if(!sourceViewData.DiagramContextId.EqualsIgnoreVersion(diagramContextId))
      {
        targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
      }
      else if(diagramContextId == sourceViewData.DiagramContextId)
      {
        targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
        // The context is saved here on its own, since the save of the diagram follows separately.
        session.SaveOrUpdate(targetEntity.DiagramContext);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }
      // The diagram itself is saved before its child lists are matched against the view data
      // lists.
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PackageImportLinks, sourceViewData.PackageImportLinks);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PackageNodes, sourceViewData.PackageNodes);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PackageMergeLinks, sourceViewData.PackageMergeLinks);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PackageContainmentLinks, sourceViewData.PackageContainmentLinks);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildReqPackageDiagramNodes, sourceViewData.ChildReqPackageDiagramNodes);
    }
    /// <summary>
    /// The type checks run in order and the first match wins. If the parent is none of the listed
    /// kinds, null is returned.
    /// </summary>
    protected override PackageDiagram CreateEntity(RiaSession session, object parentEntity)
    {
      PackageDiagram packageDiagram = null;
      if (parentEntity is IPackage)
      {
        IPackage parentPackage = (IPackage)parentEntity;
        packageDiagram = new PackageDiagram(session);
        // A package parent is linked through the Package property, which CopyFromEntity checks
        // first when it sets OwnerEntityId.
        packageDiagram.Package = parentPackage;
      }
      else if (parentEntity is Pattern)
      {
        Pattern parentPattern = (Pattern)parentEntity;
        packageDiagram = new PackageDiagram(session);
        // A pattern parent is linked through ParentAsPattern, the second owner source read by
        // CopyFromEntity.
        packageDiagram.ParentAsPattern = parentPattern;
      }
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        packageDiagram = new PackageDiagram(session);
        // A generic element parent is set on the Instance, not on a diagram property, so
        // CopyFromEntity does not report it as the owner.
        packageDiagram.Instance.Parent = parentElement;
      }
      else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the method runs again on the inner instance, which then goes
        // through the same type checks.
        packageDiagram = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return packageDiagram;
    }
    /// <summary>
    /// Mirrors CopyFromEntity for a revision. It also sets RevisionDateTime, never sets
    /// OwnerEntityId, and leaves the view data unchanged apart from nothing at all when the
    /// revision is null.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, PackageDiagramWindowData resultViewData, object parentEntity, PackageDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();
      if (sourceEntity != null)
      {
        additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<PackageDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
      }
      IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();
      if (sourceEntity != null)
      {
        additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<PackageDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
      }

      if (sourceEntity != null)
      {
        // The revision time is read through GetRevisionTimeOrDefault on the instance, using the
        // session.
        resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
      }
      if (sourceEntity?.Instance?.StereoType != null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
      }
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if(depth == 1)
        {
          // Here the owner key for the grandchild counts is the id of the revision object, not of
          // a live diagram.
          EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
        }
        resultViewData.Name = sourceEntity.Instance.Name;
        resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
        if (sourceEntity.DiagramContext != null)
        {
          resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
          resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
        }
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // Same GetItems step as the live path, applied to the revision's collections, with the
        // same property names and filter.
        var packageImportLinks = GetItems(session, sourceEntity.PackageImportLinks, "PackageImportLinks", filter);
        var packageNodes = GetItems(session, sourceEntity.PackageNodes, "PackageNodes", filter);
        var packageMergeLinks = GetItems(session, sourceEntity.PackageMergeLinks, "PackageMergeLinks", filter);
        var packageContainmentLinks = GetItems(session, sourceEntity.PackageContainmentLinks, "PackageContainmentLinks", filter);
        var childReqPackageDiagramNodes = GetItems(session, sourceEntity.ChildReqPackageDiagramNodes, "ChildReqPackageDiagramNodes", filter);
        // The revision's child lists are converted with the same view data types and the same
        // shared grandChildCounts as the live entity path.
        resultViewData.PackageImportLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkViewData>(session, packageImportLinks, depth, filter, grandChildCounts);
        resultViewData.PackageNodes = ViewDataServiceFactory.QueryViewDataCollection<PackageNodeViewData>(session, packageNodes, depth, filter, grandChildCounts);
        resultViewData.PackageMergeLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkViewData>(session, packageMergeLinks, depth, filter, grandChildCounts);
        resultViewData.PackageContainmentLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageContainmentLinkViewData>(session, packageContainmentLinks, depth, filter, grandChildCounts);
        resultViewData.ChildReqPackageDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementPackageDiagramNodeViewData>(session, childReqPackageDiagramNodes, depth, filter, grandChildCounts);
        resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);
        resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);
      }
    }
  }
}
