/*
 * Maps a reference to a use case diagram between its entity and the view data a client edits, and
 * lists such references as extra children of a system package. CopyFromEntity turns the referenced
 * diagram, stereotype and parent package into ids and takes the display name from the referenced
 * diagram. CopyToEntity resolves those ids back, fills defaults and saves. CreateEntity attaches a
 * new reference to a package or element parent, and the static LoadExtendingEntities lazily yields
 * a package's child references, each paired with this view data type.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    ///   Service class for view-data management. This class delegates CRUD-operations to generic <see cref="EntityViewDataServiceBase{D, E}"/>
    ///   or to <see cref="RevisionViewDataServiceBase{D, R}"/>.
    /// </summary>
    public class UseCaseDiagramReferenceViewDataService : EntityViewDataServiceBase<UseCaseDiagramReferenceViewData, UseCaseDiagramReference>
    {

      /// <summary>
      /// Fills view data from a reference, or, when sourceEntity is null, sets only the owner id
      /// from parentEntity, if there is one.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session,
                                             UseCaseDiagramReferenceViewData resultViewData,
                                             object parentEntity,
                                             UseCaseDiagramReference sourceEntity,
                                             Type entityType,
                                             int depth,
                                             IEnumerable<Filter> filter)
      {
      
  if (sourceEntity != null)
  {
  // StereoTypeHierarchy is computed through the session by an extension method on the stereotype;
  // without a stereotype the field keeps its previous value.
  if (sourceEntity.Instance.StereoType!=null)
  {
  resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
  }
    }
  if (sourceEntity != null)
  {
  if (sourceEntity.UseCaseDiagram != null)
  {
  resultViewData.UseCaseDiagramId= EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
  // The Name shown is the referenced diagram's instance name, not a name of the reference itself,
  // so it follows the diagram each time the view data is built.
  resultViewData.Name = sourceEntity.UseCaseDiagram.Instance.Name;
  }
  if (sourceEntity.Instance.StereoType != null)
  {
  resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
  resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
  }
  if (sourceEntity.ParentPackage != null)
  {
  // Only a set ParentPackage yields an owner id in this branch; otherwise OwnerEntityId stays as
  // it was.
  resultViewData.OwnerEntityId= EntityService.GetEntityId(session, sourceEntity.ParentPackage);

  }
    }
    else 
    {
          if (parentEntity != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
          }
    }
  }

  /// <summary>
  /// Applies client edits in order: adopt the owner package as ClientPackage, default the
  /// stereotype, default the name, resolve the diagram and stereotype ids, then save.
  /// </summary>
  protected override void CopyToEntity(RiaSession session, UseCaseDiagramReference targetEntity, UseCaseDiagramReferenceViewData sourceViewData)
  {
            // The owner id is read as a package. It becomes ClientPackage only when none is set
            // yet and the lookup returns a package, so this method never overwrites an existing
            // ClientPackage.
            IPackage packageOfViewData=EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
            if(targetEntity.ClientPackage == null && packageOfViewData!=null )
            {
              targetEntity.ClientPackage= packageOfViewData;
            }
            // A missing stereotype id falls back to the global stereotype named after this type.
            // The id is written into sourceViewData, so the stereotype lookup below has a value.
            if(sourceViewData.StereoTypeId == null)
            {
      IStereoType stereotype = session.GetGlobalStereoTypeByName("UseCaseDiagramReference");
      sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype);
            }
            // Name is set to an empty string only when it is null and an existing name is kept,
            // unlike the link service, which resets it on every save.
            if(targetEntity.Name == null)
            {
              targetEntity.Name = string.Empty;
            }
  // The referenced diagram is replaced from UseCaseDiagramId on every save.
  targetEntity.UseCaseDiagram = EntityService.QueryEntity<UseCaseDiagram>(session, sourceViewData.UseCaseDiagramId);
  targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId); 

                //Prepare for view-data update
                session.SaveOrUpdate(targetEntity);

  }
        /// <summary>
        /// Builds a new reference under its parent: a package becomes ParentPackage, an element
        /// becomes Instance.Parent, and a wrapper is unwrapped and tried again. Any other parent
        /// gives null, and a null parent fails both type tests and then throws a
        /// NullReferenceException at GetType.
        /// </summary>
        protected override UseCaseDiagramReference CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseDiagramReference resultEntity = null;

      // IPackage is tested before IElement, so a parent implementing both takes the package
      // branch.
      if (parentEntity is IPackage)
      {
          IPackage parentAsPackage = (IPackage)parentEntity;
          resultEntity = new UseCaseDiagramReference(session);
          resultEntity.ParentPackage = parentAsPackage;
      }

      else if (parentEntity is IElement)
      {
          IElement parentAsRelationshipEnd = (IElement)parentEntity;
          resultEntity = new UseCaseDiagramReference(session);
          resultEntity.Instance.Parent = parentAsRelationshipEnd;    
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
          resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      
            return resultEntity;
        }
  /// <summary>
  /// Load an associated entity(of type UseCaseDiagramReference) with selected View Data. Entities realizing the
  /// extension point "AdditionalChildren" and that have a different view data type than "ChildUseCaseDiagramReferences"
  /// in the package diagram view have to be loaded explicitly on client. These entities are enumerated with the help of
  /// <code>LoadExtendingEntities</code> methods in their view data services. <code>LoadExtendingEntities</code> is
  /// called when loading child view data on the client. For example: <code>QueryPackageViewData</code>,
  /// <code>QueryPackageDiagramViewData</code>.
  /// </summary>
  /// <param name="session">The session to manipulate within</param>
  /// <param name="parentViewDataType">Parent view data type</param>
  /// <param name="extensionPointName">Name of an extension point</param>
  /// <param name="parentEntity">Parent entity</param>
  /// <param name="filter">Filter condition</param>
  /// <returns>An IEnumerable of entities with their associated viewData type</returns>
  public  static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
           Type parentViewDataType,
           string extensionPointName,
           object parentEntity,
           IEnumerable<Filter> filter)
      { 
          // As an iterator, the method runs nothing until its result is enumerated, and a null
          // parentViewDataType throws at FullName only then. Only the system package view data
          // type combined with the AdditionalChildren extension point yields items; every other
          // combination yields an empty sequence.
          switch (parentViewDataType.FullName)
          {
              case "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData":
                  {
                      switch (extensionPointName)
                      {
                          case "AdditionalChildren":
                              {
                                  // A parent that is not an IPackage yields nothing, even for a
                                  // matching type and extension point.
                                  if (parentEntity is IPackage)
                                  {
                                      IPackage parentAsPackage = (IPackage) parentEntity;
                                      // Child references come from
                                      // GetChildUseCaseDiagramReferences and pass through GetItems
                                      // under the name ChildUseCaseDiagramReferences, together
                                      // with the caller's filter.
                                      foreach (
                                          var childUseCaseDiagramReferenceViewData 
                                          in GetItems<UseCaseDiagramReference>(session,  
  parentAsPackage.GetChildUseCaseDiagramReferences(session), "ChildUseCaseDiagramReferences", filter))
                                      {
                                          // Each yielded item is paired with
                                          // UseCaseDiagramReferenceViewData, so the caller
                                          // receives the view data type alongside the item.
                                          yield return new KeyValuePair<object, Type>(childUseCaseDiagramReferenceViewData,
                                                  typeof(UseCaseDiagramReferenceViewData));
                                      }
                                  }
                                  break;
                              }
                      }
                      break;
                  }
          }
      }
   }
}
