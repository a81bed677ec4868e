/*
 * Maps requirements to the items shown under system packages and patterns, and back.
 * CopyFromEntity collects the requirement's extension children, either in full or from precomputed
 * counts depending on depth. It then copies lock state, stereotype, name and identifier, and
 * attaches the current element state and the lazy extension children. CopyToEntity writes name and
 * stereotype before saving, and CreateEntity attaches a new requirement to a package, pattern or
 * element. The static LoadExtendingEntities goes the other way, listing a package's or pattern's
 * requirements as their extra children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{

    /// <summary>
    /// A requirement as an item of the system package and pattern trees, with its lock state and
    /// identifier.
    /// </summary>
    public class SystemRequirementViewDataService : EntityViewDataServiceBase<SystemRequirementViewData, Requirement>
    {
        #region Copy-From-To Entity
        protected override void CopyFromEntity(RiaSession session, SystemRequirementViewData resultViewData,
            object parentEntity, Requirement sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter,
            ChildCounts childCounts)
        {
            // Children are filled one level shallower than this requirement; the floor of zero keeps a
            // depth of 0 from going negative (depth 3 gives 2, depth 0 gives 0).
            Int32 childrenLevel = Math.Max(0, depth - 1);
            // Starts empty and is only read inside the later sourceEntity branch, by which point
            // one of the two loads below has replaced it.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<String, Int64> additionalChildrenCounts = null;

            if (sourceEntity != null)
            {
                // A depth above 0 loads extension children in full. At depth 0 the
                // AdditionalChildren counts are taken from childCounts, which must therefore be
                // non-null, and passed to both the loader and the lazy collection below.
                if (depth > 0)
                {
                    additionalChildren =
                        ViewDataServiceFactory.LoadExtendingEntities<SystemRequirementViewData>(session, "AdditionalChildren", sourceEntity, filter);
                }
                else
                {
                    additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                    additionalChildren =
                        ViewDataServiceFactory.LoadExtendingEntities<SystemRequirementViewData>(session, "AdditionalChildren", sourceEntity,  filter, childCounts);
                }
            }


            if (sourceEntity != null)
            {
                // Lock details are copied only when the requirement is locked; the user id may
                // stay null when the lock has no user.
                if (sourceEntity.Instance.IsElementLocked(session, out var elementLock, out var elementLockUser))
                {
                    resultViewData.ElementLockId = EntityService.GetEntityId(session, elementLock);
                    resultViewData.LockedByUserId = (elementLockUser == null)
                        ? null
                        : EntityService.GetEntityId(session, elementLockUser);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    // Left unset when the requirement has no stereotype.
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only at depth 1, for the extension children; at
                // depth 0 or 2, null is passed.
                if (depth == 1)
                {
                    EntityId myEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, myEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                // The identifier is read from the wrapper, while the name is read from the wrapped
                // instance.
                resultViewData.Identifier = sourceEntity.Identifier;
                if (sourceEntity.Instance.StereoType != null)
                {
                    // Both stereotype fields are written only when a stereotype exists; otherwise
                    // they keep whatever the view data held.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Queried from the inner Instance, with the same entity type, depth and filter as
                // this requirement.
                resultViewData.CurrentElementStateView =
                    ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren =
                    ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts,
                        additionalChildrenCounts);

                // Owner is the package if set, otherwise the pattern; a requirement under a plain
                // element leaves OwnerEntityId unset here.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);

                }
                   
            }
            else
            {
                // No stored entity means a new requirement is being prepared, so the owner comes from
                // the parent it will be created under and the state view is initialised rather
                // than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
              
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes only name and stereotype; identifier, lock and owner are not taken from the view
        /// data. StereoTypeId is resolved as sent, with no global default.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, SystemRequirementViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);

        }

        /// <summary>
        /// Parent types are tested in order (package, pattern, element, then wrapper) and the first
        /// match wins. A wrapper is unwrapped and handled by this same method, and any other parent
        /// gives null. A package parent sets Package and a pattern sets ParentAsPattern, which
        /// CopyFromEntity reads back as the owner.
        /// </summary>
        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement instance = null;
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                instance = new Requirement(session);
                instance.Package = package;
             
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                instance = new Requirement(session);
                instance.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var package = (IElement)parentEntity;
                instance = new Requirement(session);
                instance.Instance.Parent = package;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return instance;
        }

        /// <summary>
        /// Deferred as an iterator: the package or pattern is only read when the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {     
            // Only answers the "AdditionalChildren" extension point of a system package view or a
            // pattern view; any other combination yields an empty sequence. The view type is
            // matched by full name string, so renaming or moving that class silently stops
            // requirements being listed.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is IPackage))
            {
                // Requirements pass through GetItems with the filter under the property name
                // Requirements. Each is yielded paired with SystemRequirementViewData, the type it
                // is to be mapped to.
                var requirements = ((IPackage)parentEntity).GetRequirements(session);
                foreach (var child in GetItems<Requirement>(session, requirements, "Requirements", filter)) yield return new KeyValuePair<object, Type>(child, typeof(SystemRequirementViewData));
            }

            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Pattern))
            {
                // Pattern requirements are filtered the same way under the property name
                // PatternRequirements. Since a view type's full name matches at most one of the
                // two strings, only one of the two blocks can yield.
                var requirements = ((Pattern)parentEntity).GetPatternRequirements(session);
                foreach (var child in GetItems<Requirement>(session, requirements, "PatternRequirements", filter)) yield return new KeyValuePair<object, Type>(child, typeof(SystemRequirementViewData));
            }


        }

        #endregion Copy-From-To Entity
    }
}
