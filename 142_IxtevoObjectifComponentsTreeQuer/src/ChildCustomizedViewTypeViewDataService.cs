/*
 * Maps a CustomizedViewType entity to and from ChildCustomizedViewTypeViewData. CopyFromEntity
 * reads the remote view type and the entity's own fields, then loads four child collections
 * through ViewDataServiceFactory. AfterCopyFromEntity runs over the loaded properties and gives
 * each one a LocalizationKey. CopyToEntity fills in defaults, saves the entity, then passes each
 * owned list to SaveOwnedEntityList. CreateEntity builds a new entity attached to whichever kind
 * of parent it receives.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class ChildCustomizedViewTypeViewDataService : EntityViewDataServiceBase<ChildCustomizedViewTypeViewData, CustomizedViewType>
    {
      /// <summary>
      /// When sourceEntity is null, only OwnerEntityId is filled, taken from parentEntity, so an
      /// item that does not exist yet still knows its owner.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, ChildCustomizedViewTypeViewData resultViewData, object parentEntity, CustomizedViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
        // Only the property selection view uses this reduced depth, and it never goes below zero:
        // depth 2 gives 1, while depth 1 and depth 0 both give 0.
        var nextDepth = Math.Max(0, depth - 1);
        ViewType restrictedViewType = null;
        if (sourceEntity != null)
        {
          // Remote ExtendedProperty
          var cvt = sourceEntity.GetViewType(session);
          if (cvt != null)
          {
            resultViewData.Type = cvt.Type;
            restrictedViewType = cvt;
            // Only a view type whose Type is "TreeGridRowView" stays in restrictedViewType. That
            // value later decides whether ViewTypePropertySelectionView is queried at all.
            if (restrictedViewType != null && restrictedViewType.Type != "TreeGridRowView")
            {
              // The PropertySelectionView is supported only for TreeGridRowView types
              restrictedViewType = null;
            }
            resultViewData.SourceEntityTypeFullName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(cvt, session);
          }
        }

        // CustomizedViewType exists
        if (sourceEntity != null)
        {
          // Grand child counts are computed only when depth is exactly 1. At every other depth the
          // collection queries receive null.
          GrandChildCounts grandChildCounts = null;
          // First level of ChildCustomizedViewType
          if (depth == 1)
          {
            var entityId = EntityService.GetEntityId(session, sourceEntity);
            grandChildCounts = GetGrandChildCounts(session, entityId);
          }

          resultViewData.ViewUuid = sourceEntity.ViewUuid;
          resultViewData.CustomizedViewUuid = sourceEntity.CustomizedViewUuid;
          resultViewData.Filter = sourceEntity.Filter;

          // Each owned collection becomes a query filtered by the caller's filters, and the string
          // names the property being queried.
          var cvPropertyQuery = GetItems(session, sourceEntity.CustomizedViewAttributes, "CustomizedViewAttributes", filter);
          var childCvtCompositionQuery = GetItems(session, sourceEntity.ChildCustomizedViewTypeCompositions, "ChildCustomizedViewTypeCompositions", filter);
          var cvPathQuery = GetItems(session, sourceEntity.CustomizedViewTypePaths, "CustomizedViewTypePaths", filter);
          var cvContextQuery = GetItems(session, sourceEntity.ChildContextElements, "ChildContextElements", filter);

          // The child collections are queried at the full depth, not at nextDepth, and each
          // receives the same grandChildCounts.
          resultViewData.CustomizedViewTypeProperties = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypePropertyViewData>(
            session,
            cvPropertyQuery,
            depth,
            filter,
            grandChildCounts);
          resultViewData.ChildCustomizedViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypeCompositionViewData>(
            session,
            childCvtCompositionQuery,
            depth,
            filter,
            grandChildCounts);
          resultViewData.CustomizedViewTypePaths = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypePathViewData>(
            session,
            cvPathQuery,
            depth,
            filter,
            grandChildCounts);
          resultViewData.ContextElements = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypeContextViewData>(
            session,
            cvContextQuery,
            depth,
            filter,
            grandChildCounts);

          // An existing entity takes its owner id from its own Owner. If Owner is null,
          // OwnerEntityId is left unset.
          if (sourceEntity.Owner != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
          }
        }
        else
        {
          if (parentEntity != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
          }
        }

        // For any view type other than TreeGridRowView, or when no view type resolved,
        // ViewTypePropertySelectionView is left untouched.
        if (restrictedViewType != null)
        {
          resultViewData.ViewTypePropertySelectionView = ViewDataServiceFactory.QueryViewData<ViewTypePropertySelectionViewData>(session, restrictedViewType, nextDepth, filter);
        }
      }

      /// <summary>
      /// Name and StereoType are defaulted before the first SaveOrUpdate. The entity is saved again
      /// after its scalar fields are copied, and before the remaining owned lists are synchronised.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, CustomizedViewType targetEntity, ChildCustomizedViewTypeViewData sourceViewData)
      {
        // Only a null Name is replaced; an existing name, including an empty one, is kept.
        if (targetEntity.Name == null)
        {
          targetEntity.Name = "";
        }

        if (targetEntity.StereoType == null)
        {
          // A missing stereotype falls back to the global stereotype registered for
          // CustomizedViewType.
          targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewType));
        }

        session.SaveOrUpdate(targetEntity);

        ViewDataServiceFactory.SaveOwnedEntityList(
          session, 
          targetEntity, 
          targetEntity.CustomizedViewTypePaths, 
          sourceViewData.CustomizedViewTypePaths);
        
        targetEntity.ViewUuid = sourceViewData.ViewUuid;
        targetEntity.CustomizedViewUuid = sourceViewData.CustomizedViewUuid;
        targetEntity.Filter = sourceViewData.Filter;

        session.SaveOrUpdate(targetEntity);

        ViewDataServiceFactory.SaveOwnedEntityList(
          session, 
          targetEntity, 
          targetEntity.CustomizedViewAttributes, 
          sourceViewData.CustomizedViewTypeProperties);
        
        ViewDataServiceFactory.SaveOwnedEntityList(
          session,
          targetEntity,
          targetEntity.ChildCustomizedViewTypeCompositions,
          sourceViewData.ChildCustomizedViewTypeCompositions);
        
        ViewDataServiceFactory.SaveOwnedEntityList(
          session, 
          targetEntity, 
          targetEntity.CustomizedViewTypePaths, 
          sourceViewData.CustomizedViewTypePaths);
        
        ViewDataServiceFactory.SaveOwnedEntityList(
          session, 
          targetEntity, 
          targetEntity.ChildContextElements, 
          sourceViewData.ContextElements);
      }

      /// <summary>
      /// The parent type is tested in order and the first match wins. A Pattern that is also an
      /// IElement takes the Pattern branch, and IPackage is checked before everything else. If no
      /// branch matches, null is returned.
      /// </summary>
      protected override CustomizedViewType CreateEntity(RiaSession session, object parentEntity)
      {
        CustomizedViewType e = null;
        if (parentEntity is IPackage)
        {
          var parent = (IPackage)parentEntity;

          e = new CustomizedViewType();
          e.ParentAsPackage = parent;
        }
            else if (parentEntity is CustomizedViewTypeComposition)
            {
                var parent = (CustomizedViewTypeComposition)parentEntity;

                e = new CustomizedViewType();
                e.ParentAsCustomizedViewTypeComposition = parent;
            }
            else if (parentEntity is CustomizedViewTypeExtension)
            {
                var parent = (CustomizedViewTypeExtension)parentEntity;

                e = new CustomizedViewType();
                e.ParentAsCustomizedViewTypeExtension = parent;
            }
            else if (parentEntity is Pattern)
            {
                var parent = (Pattern)parentEntity;

                e = new CustomizedViewType();
                e.ParentAsPattern = parent;
            }
        else if (parentEntity is IElement)
        {
          var parentElement = (IElement)parentEntity;

          e = new CustomizedViewType();
          parentElement.AddItemToOwnedElements(e);
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
          // Unwraps the domain entity and repeats the dispatch on the wrapped instance, so the
          // branch used depends on the inner type.
          e = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return e;
      }
      /// <summary>
      /// Resolves each loaded property's view attribute and finds the TreeQueryProperty with the
      /// same Name, from which it sets LocalizationKey. Property lists are cached so that
      /// attributes sharing a path or a view type trigger only one lookup.
      /// </summary>
      protected override void AfterCopyFromEntity(RiaSession session, ChildCustomizedViewTypeViewData resultViewData, object parentEntity, CustomizedViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
        // Keys are either a path Uuid or a view type ViewUuid, and both kinds share this one
        // dictionary.
        IDictionary<Guid, IList<object>> cachedPropertyLists = new Dictionary<Guid, IList<object>>();

        foreach (var customAttribute in resultViewData.CustomizedViewTypeProperties.Items)
        {
          var cvtAttribute = customAttribute.AttributeUuid.GetViewAttribute(session);

          if (cvtAttribute == null)
          {
            // An attribute uuid that no longer resolves leaves that item's LocalizationKey as it
            // was.
            continue;
          }

          var cvtType = cvtAttribute.ViewType;

          var cvtPath = cvtAttribute.ViewTypePath;

          IList<object> properties = null;

          // The properties can come either from the ViewAttribute-owning ViewType or from the ViewTypePath
          if (cvtPath != null)
          {
            IEnumerable<object> pathProperties = null;
            // A view type path takes precedence over the owning view type. The first attribute on
            // a path loads the list and later attributes reuse it.
            if (!cachedPropertyLists.TryGetValue(cvtPath.Uuid, out properties))
            {
              pathProperties = ViewTypePropertyViewDataService.GetAvailableViewProperties(session, cvtType, cvtPath);
              if (pathProperties == null)
              {
                // A null result is not cached, so the lookup is repeated for the next attribute on
                // the same path.
                continue;
              }
              properties = pathProperties.ToList();
              cachedPropertyLists.Add(cvtPath.Uuid, properties);
            }
          }
          else if (cvtType != null)
          {
            IEnumerable<object> propProperties = null;
            if (!cachedPropertyLists.TryGetValue(cvtType.ViewUuid, out properties))
            {
              propProperties = ViewTypePropertyViewDataService.GetAvailableViewProperties(session, cvtType);
              if (propProperties == null)
              {
                // As with paths, a null list skips this attribute without caching anything.
                continue;
              }
              properties = propProperties.ToList();
              cachedPropertyLists.Add(cvtType.ViewUuid, properties);
            }
          }

          if (properties != null)
          {
            // Entries that are not TreeQueryProperty are ignored. The first property whose Name
            // equals the attribute's Name is chosen.
            var tqProperty = properties.OfType<TreeQueryProperty>().FirstOrDefault(p => p.Name == customAttribute.Name);
            if (tqProperty is TreeQueryCustomProperty)
            {
              // Build the TreeQuery property path
              var tqPropertyCvtAttribute = tqProperty.ViewAttributeUuId.GetViewAttribute(session);
              // The key is the fully qualified name of the view type owning the custom property's
              // attribute, then "|", then the property name: "<view type name>|<property name>".
              customAttribute.LocalizationKey = $"{tqPropertyCvtAttribute.ViewType.FullyQualifiedName}|{tqProperty.Name}";
            }
            else if (tqProperty != null)
            {
              // Non-custom properties build the key from the attribute's context element full
              // name.
              customAttribute.LocalizationKey = tqProperty.ToLocalizationKey(customAttribute.ContextElementFullName);
            }
          }
        }
      }
    }
}
