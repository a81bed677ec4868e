/*
 * Converts customized view attributes to property view data and back. Reading picks a display name
 * by attribute kind. It then walks the attribute's chain of customized view type paths up to the
 * root, building a dotted navigation path and one localization key per hop. For a calculated
 * property, it looks the property up on the type the chain ends at. Writing can first create any
 * missing customized paths named by a dotted uuid string. It then copies the fields and reassigns
 * the attribute's path, throwing a version conflict when the ids agree apart from version but
 * differ under ==.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class CustomizedViewTypePropertyViewDataService : EntityViewDataServiceBase<CustomizedViewTypePropertyViewData, CustomizedViewAttribute>
    {
        protected override void CopyFromEntity(RiaSession session, CustomizedViewTypePropertyViewData resultViewData, Object parentEntity, CustomizedViewAttribute sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The three view and filter kinds take Name from the resolved ViewAttribute, if
                // one is found. The calculated-property input kind takes Name from its stereotype
                // property type, falling back to the display name. CALCULATED_PROPERTY is named
                // further down, and any other kind keeps its prior Name.
                if (sourceEntity.AttributeKind == ViewAttributeKind.ViewProperty ||
                    sourceEntity.AttributeKind == ViewAttributeKind.FilterProperty ||
                    sourceEntity.AttributeKind == ViewAttributeKind.OptionalFilterProperty)
                {
                    ViewAttribute viewAttribute = sourceEntity.GetViewAttribute(session);
                    if (viewAttribute != null)
                    {
                        resultViewData.Name = viewAttribute.Name;
                    }
                }
                else if (sourceEntity.AttributeKind == ViewAttributeKind.PropertyForCalculatedProperty)
                {
                    if (sourceEntity.StereoTypePropertyType != null)
                    {
                        resultViewData.Name = sourceEntity.StereoTypePropertyType.Name;
                    }
                    else
                    {
                        resultViewData.Name = sourceEntity.DisplayName;
                    }
                }

                // sourceEntity.CustomizedViewType is dereferenced without a check, so every
                // non-null attribute read here must belong to a view type.
                string viewTypeFullTypeName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(sourceEntity.CustomizedViewType.GetViewType(session), session);

                string semanticEntityType = ViewTypeUtil.GetSemanticTypeName(viewTypeFullTypeName);
                CustomizedViewTypePath customizedViewTypePath = sourceEntity.CustomizedViewTypePath;
                string navigationPath = String.Empty;
                string navigationPathViewTypeUuid = String.Empty;
                // contextType is null when the source type is not a known entity type. In that
                // case no root localization key is added, and the first hop gets a key without a
                // property key.
                Type contextType = ViewTypeUtil.GetKnownEntityType(viewTypeFullTypeName);
                List<LocalizationKeyInfo> localizationKeys = new List<LocalizationKeyInfo>();
                if (contextType != null)
                {
                    localizationKeys = new List<LocalizationKeyInfo>()
                    {
                        new LocalizationKeyInfo(contextType.FullName, null, null)
                    };
                }

                IList<ViewTypePath> viewTypePaths = new List<ViewTypePath>();
                // The chain is walked from the attribute's own path up to the root. Each path is
                // inserted at the front and its parts are prepended. For a leaf with navigation
                // property C under B under root A, viewTypePaths ends as A, B, C and
                // navigationPath as "A.B.C". ViewTypePathUuid receives only the leaf's uuid.
                if (customizedViewTypePath != null)
                {
                    ViewTypePath viewTypePath = customizedViewTypePath.GetViewTypePath(session);
                    resultViewData.ViewTypePathUuid = viewTypePath.PathUuid;
                    while (customizedViewTypePath != null)
                    {
                        viewTypePaths.Insert(0, viewTypePath);
                        navigationPathViewTypeUuid = string.Format("{0}{1}{2}", viewTypePath.PathUuid, (string.IsNullOrEmpty(navigationPathViewTypeUuid) ? "" : "."), navigationPathViewTypeUuid);
                        navigationPath = string.Format("{0}{1}{2}", viewTypePath.NavigationProperty, (string.IsNullOrEmpty(navigationPath) ? "" : "."), navigationPath);
                        customizedViewTypePath = customizedViewTypePath.ParentCustomizedViewTypePath;
                        if (customizedViewTypePath != null)
                        {
                            viewTypePath = customizedViewTypePath.GetViewTypePath(session);
                        }

                    }
                }
                // Hops are visited root-first. Each key is built against the type reached so far,
                // and then the context moves to the hop's target type. After the loop,
                // currentContextType is the type at the end of the chain, or contextType when
                // there is no path, and it may be null.
                Type currentContextType = contextType;
                foreach (ViewTypePath viewTypePath in viewTypePaths)
                {
                    this.AddLocalizationKeyForNavigationPath(currentContextType, viewTypePath, localizationKeys);
                    currentContextType = ViewTypeUtil.GetKnownEntityType(viewTypePath.TargetElementFullName);
                }

                // The calculated property is matched by the full name of its implementing type
                // among those the factory returns for the end type. If none matches, Name and
                // LocalizationKey keep their prior values.
                if (sourceEntity.AttributeKind == ViewAttributeKind.CALCULATED_PROPERTY)
                {
                    ICalculatedQueryProperty calculatedQueryProperty = CalculatedQueryPropertyFactory
                                                                      .GetCalculatedQueryProperties(currentContextType)
                                                                      .FirstOrDefault(p => p.GetType().FullName == sourceEntity.CalculatedPropertyFullTypeName);
                    if (calculatedQueryProperty != null)
                    {
                        // The key joins the context type's full name and the property name, so a
                        // context type X.Order with property Total gives "X.Order|Total".
                        resultViewData.LocalizationKey = string.Format("{0}|{1}", calculatedQueryProperty.ContextType.FullName, calculatedQueryProperty.PropertyName);
                        resultViewData.Name = calculatedQueryProperty.PropertyName;
                    }
                }

                resultViewData.ContextElementFullName = contextType != null ? contextType.FullName : null;
                resultViewData.NavigationLocalizationKeys = localizationKeys;
                // The semantic type name leads the path. An attribute with no path gets just that
                // name, and one on the chain above gets "S.A.B.C" for semantic name S.
                resultViewData.NavigationPath = string.Format("{0}{1}{2}", semanticEntityType, (string.IsNullOrEmpty(navigationPath) ? "" : "."), navigationPath);
            }
            if (sourceEntity != null)
            {
                resultViewData.DisplayName = sourceEntity.DisplayName;
                resultViewData.AttributeUuid = sourceEntity.AttributeUuid;
                resultViewData.CustomizedAttributeUuid = sourceEntity.CustomizedAttributeUuid;
                resultViewData.AttributeKind = sourceEntity.AttributeKind;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.SortIndex = sourceEntity.SortIndex;
                resultViewData.SortOrder = sourceEntity.SortOrder;
                resultViewData.DateTimeFormat = sourceEntity.DateTimeFormat;
                resultViewData.CalculatedPropertyFullTypeName = sourceEntity.CalculatedPropertyFullTypeName;

                // The path's id and both of its uuids are copied so that CopyToEntity can tell
                // whether the attribute still points at the same path and update that path in
                // place.
                if (sourceEntity.CustomizedViewTypePath != null)
                {
                    resultViewData.CustomizedViewTypePathCustomizedPathUuid = sourceEntity.CustomizedViewTypePath.CustomizedPathUuid;
                    resultViewData.CustomizedViewTypePathId = EntityService.GetEntityId(session, sourceEntity.CustomizedViewTypePath);
                    resultViewData.CustomizedViewTypePathUuid = sourceEntity.CustomizedViewTypePath.PathUuid;
                }
            
                if (sourceEntity.StereoTypePropertyType != null)
                {
                    resultViewData.StereoTypePropertyTypeId = EntityService.GetEntityId(session, sourceEntity.StereoTypePropertyType);
                }

                if (sourceEntity.CustomizedViewType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CustomizedViewType);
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
        /// Searches the given parent's child paths, or the view type's top-level paths when the
        /// parent is null, for one whose PathUuid matches; with duplicates, the first match wins.
        /// Only when none matches is a new path created, with a fresh CustomizedPathUuid; it is
        /// attached to the parent or the view type and saved.
        /// </summary>
        private CustomizedViewTypePath GetOrCreateCustomizedViewTypePath(RiaSession session, CustomizedViewType customizedViewType, CustomizedViewTypePath parentCustomizedViewTypePath, Guid viewTypePathUuid)
        {
            IEnumerable<CustomizedViewTypePath> customizedViewTypePaths = null;
            if (parentCustomizedViewTypePath == null)
            {
                customizedViewTypePaths = customizedViewType.CustomizedViewTypePaths.Where(p => p.ParentCustomizedViewTypePath == null);
            }
            else
            {
                customizedViewTypePaths = parentCustomizedViewTypePath.CustomizedViewTypePaths;
            }

            CustomizedViewTypePath customizedViewTypePath = customizedViewTypePaths.Where(p => p.PathUuid == viewTypePathUuid).FirstOrDefault();
            if (customizedViewTypePath == null)
            {
                customizedViewTypePath = new CustomizedViewTypePath();
                customizedViewTypePath.CustomizedPathUuid = Guid.NewGuid();
                customizedViewTypePath.PathUuid = viewTypePathUuid;
                if (parentCustomizedViewTypePath !=null)
                {
                    parentCustomizedViewTypePath.AddItemToCustomizedViewTypePaths(customizedViewTypePath);
                }
                else
                {
                    customizedViewType.AddItemToCustomizedViewTypePaths(customizedViewTypePath);
                }

                session.SaveOrUpdate(customizedViewTypePath);
            }
            return customizedViewTypePath;
        }

        protected override void CopyToEntity(RiaSession session, CustomizedViewAttribute targetEntity, CustomizedViewTypePropertyViewData sourceViewData)
        {
            // A dotted uuid string such as "u1.u2" is resolved one level at a time: u1 among the
            // top-level paths, then u2 among u1's children, creating any missing level. The leaf's
            // id replaces CustomizedViewTypePathId, so the reassignment below points the attribute
            // at that leaf. A segment that is not a valid Guid makes Guid.Parse throw a
            // FormatException; earlier levels may already have been saved by then.
            if (!String.IsNullOrWhiteSpace(sourceViewData.ViewTypeUuidPath))
            {
                CustomizedViewTypePath orCreateCustomizedViewTypePath = null;
                var pathUuids = sourceViewData.ViewTypeUuidPath.Split('.');
                for (int i = pathUuids.GetLowerBound(0); i <= pathUuids.GetUpperBound(0); i++)
                {
                    
                    orCreateCustomizedViewTypePath = GetOrCreateCustomizedViewTypePath(session, targetEntity.CustomizedViewType, orCreateCustomizedViewTypePath, Guid.Parse(pathUuids[i]));
                }
                
                if (orCreateCustomizedViewTypePath != null)
                {
                    sourceViewData.CustomizedViewTypePathId = EntityService.GetEntityId(session, orCreateCustomizedViewTypePath);
                }
            }

            targetEntity.DisplayName = sourceViewData.DisplayName;
            targetEntity.AttributeUuid = sourceViewData.AttributeUuid;
            targetEntity.CustomizedAttributeUuid = sourceViewData.CustomizedAttributeUuid;
            targetEntity.AttributeKind = sourceViewData.AttributeKind;
            targetEntity.Position = sourceViewData.Position;
            // The stereotype property type is looked up again from its id on every write.
            targetEntity.StereoTypePropertyType = EntityService.QueryEntity<IPropertyType>(session, sourceViewData.StereoTypePropertyTypeId);
            targetEntity.SortIndex = sourceViewData.SortIndex;
            targetEntity.SortOrder = sourceViewData.SortOrder;
            targetEntity.DateTimeFormat = sourceViewData.DateTimeFormat;
            targetEntity.CalculatedPropertyFullTypeName = sourceViewData.CalculatedPropertyFullTypeName;

            // The current path id is captured before any reassignment so it can be compared with
            // the incoming id.
            var orgSelectedValueListCustomizedViewTypePath = targetEntity.CustomizedViewTypePath == null ? null : EntityService.GetEntityId(session, targetEntity.CustomizedViewTypePath);
            // A null id detaches the path, and an id for a different entity (ignoring version)
            // loads that path. An id for the same entity updates the existing path's uuids in
            // place only when == also holds. Otherwise a MultiUserException of kind
            // EntityVersionConflict is thrown and the attribute is not saved.
            if (sourceViewData.CustomizedViewTypePathId == null)
            {
                targetEntity.CustomizedViewTypePath = null;
            }
            else if (!sourceViewData.CustomizedViewTypePathId.EqualsIgnoreVersion(orgSelectedValueListCustomizedViewTypePath))
            {
                targetEntity.CustomizedViewTypePath = EntityService.QueryEntity<CustomizedViewTypePath>(session, sourceViewData.CustomizedViewTypePathId);
            }
            else
            {
                if (orgSelectedValueListCustomizedViewTypePath == sourceViewData.CustomizedViewTypePathId)
                {
                    targetEntity.CustomizedViewTypePath.CustomizedPathUuid = sourceViewData.CustomizedViewTypePathCustomizedPathUuid;
                    targetEntity.CustomizedViewTypePath.PathUuid = sourceViewData.CustomizedViewTypePathUuid;
                    session.SaveOrUpdate(targetEntity.CustomizedViewTypePath);
                }
                else
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            // The attribute is saved last, after any path it now refers to has been created or
            // updated.
            session.SaveOrUpdate(targetEntity);
        }

        protected override CustomizedViewAttribute CreateEntity(RiaSession session, object parentEntity)
        {
            CustomizedViewAttribute entity = null;
            // Attributes are created only under a view type, either directly or through a wrapper
            // that is unwrapped and retried. Any other parent yields null, and parentEntity must
            // not be null because the wrapper check calls GetType on it.
            if (parentEntity is CustomizedViewType)
            {
                CustomizedViewType viewType = (CustomizedViewType)parentEntity;

                entity = new CustomizedViewAttribute();
                viewType.AddItemToCustomizedViewAttributes(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Adds exactly one key per hop, which keeps the list aligned with the hops. The property
        /// or method key is filled only when the context type is known and has a navigation
        /// property or method of that name. Otherwise the key carries just the navigation property
        /// name.
        /// </summary>
        private void AddLocalizationKeyForNavigationPath(Type contextType, ViewTypePath viewTypePath, List<LocalizationKeyInfo> localizationKeys)
        {
            if (contextType == null)
            {
                localizationKeys.Add(new LocalizationKeyInfo(null, viewTypePath.NavigationProperty, null));
                return;
            }

            var navigationPropertyOrMethod = contextType.GetNavigationPropertyOrMethod(viewTypePath.NavigationProperty);
            if (navigationPropertyOrMethod == null)
            {
                localizationKeys.Add(new LocalizationKeyInfo(null, viewTypePath.NavigationProperty, null));
                return;
            }
            var propertyOrMethodLocalizationKey = navigationPropertyOrMethod.ToPropertyOrMethodLocalizationKey();
            localizationKeys.Add(new LocalizationKeyInfo(propertyOrMethodLocalizationKey, viewTypePath.NavigationProperty, null));

        }
    }
}
