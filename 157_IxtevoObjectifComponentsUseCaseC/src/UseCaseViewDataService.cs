/*
 * Builds the tree-view data for a use case and adds use cases as extra children of system packages
 * and patterns. CopyFromEntity copies the use case's name, stereotype, architecture component,
 * element state and owner, and fills AdditionalChildren from entities that other services attach
 * to its extension point. With no use case, it only sets the owner and the initial element state
 * from the parent. The static LoadExtendingEntities answers that same extension point for package
 * and pattern view data. AppendAdditionalFilter supplies a filter on the use case's derived
 * requirement relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

                  
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Extension points:
    ///  NAME: AdditionalChildren
    ///  PARENT: SystemPackageViewData
    ///  TYPE: Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage
    ///
    ///  NAME: AdditionalChildren
    ///  PARENT: PatternViewData
    ///  TYPE: Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern
    /// </summary>
    public class UseCaseViewDataService : EntityViewDataServiceBase<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData, IUseCase>
    {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int nsDefaultDepth=Math.Max(0, depth - 1);
            // Empty by default, and stays empty when sourceEntity is null.
            IEnumerable<KeyValuePair<object, Type>> allAdditionalChildrenEntities = new List<KeyValuePair<object, Type>>();
            if(sourceEntity != null)
            {
                // Extending children are loaded at every depth with only the filter, and no child
                // counts are involved.
                allAdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if(sourceEntity != null)
            {
                if(sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = (sourceEntity.StereoType.GetStereoTypeHierarchy(session));
                }
            }

            if(sourceEntity != null)
            {
                
				Ixtevo.RiaFramework.RiaServices.GrandChildCounts allGrandChildCounts=null;
                // Grandchild counts are fetched only at depth 1. At any other depth, null goes to
                // the collection below.
                if(depth == 1)
                {
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    allGrandChildCounts=this.GetGrandChildCounts (session, entityId);
                }

                resultViewData.Name=sourceEntity.Name;
                if(sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId=EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName=sourceEntity.StereoType.Name;
                }
                // ArchitectureComponentId stays unset when no component is linked.
                if(sourceEntity.ArchitectureComponent != null)
                {
                    resultViewData.ArchitectureComponentId=EntityService.GetEntityId(session, sourceEntity.ArchitectureComponent);
                }
                resultViewData.CurrentElementStateView=ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // The collection here is built eagerly, not lazily. It receives only grandchild
                // counts, which are null except at depth 1.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>( session, allAdditionalChildrenEntities, depth, filter, allGrandChildCounts ); 
                // The owner comes from the use case's own Owner, not from a package or pattern
                // link. If Owner is null, the id stays unset.
                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no use case, the parent serves as the owner, and only the initial element
                // state is built.
                if(parentEntity != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView=ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. The parent view data type
        /// is matched by its full name string, so at most one branch yields, and a call that
        /// matches neither yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" 
                && extensionPointName == "AdditionalChildren"
                && parentEntity is IPackage )
            {
                // The package's use cases pass through GetItems under collection name useCases
                // with the filter. Each is paired with UseCaseViewData as the view data to build.
                foreach(var o in GetItems<IUseCase>( session, ((IPackage)parentEntity).UseCases, "useCases", filter )) yield return new KeyValuePair<object, Type>(o, typeof(UseCaseViewData));
            }
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" 
                && extensionPointName == "AdditionalChildren"
                && parentEntity is Pattern )
            {
                // The pattern branch does the same with PatternUseCases under the collection name
                // PatternUseCases.
                foreach(var o in GetItems<IUseCase>( session, ((Pattern)parentEntity).PatternUseCases, "PatternUseCases", filter )) yield return new KeyValuePair<object, Type>(o, typeof(UseCaseViewData));
            }
        }
        /// <summary>
        /// Складывает DerivedRequirementIsUseCaseSlice предикат к фильтру
        /// Предикат отбирает в запрос только DerivedReqRshp, у источника которых стереотип Use-case-slice
        /// </summary>
        protected override IEnumerable<Filter> AppendAdditionalFilter( RiaSession session, object parentEntity, IUseCase sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter )
	    {
			// A named filter whose CollectionName and ContextType restrict it to the use case's
			// UseCaseDerivedReqRshp collection.
			var applyFilterToEntityCollection = new Filter( "DerivedRequirementIsUseCaseSliceFilter" );
			applyFilterToEntityCollection.CollectionName = "UseCaseDerivedReqRshp";
			applyFilterToEntityCollection.ContextType = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp";
			// The predicate is chosen by its name string, and no further arguments are set on the
			// condition.
			applyFilterToEntityCollection.Condition = new PredicateCondition { PredicateType = "DerivedRequirementIsUseCaseSlice" };
			// The returned sequence holds only this one filter. alreadyExistingFilter is not
			// included in it.
			yield return applyFilterToEntityCollection;
	    }

    }
}
