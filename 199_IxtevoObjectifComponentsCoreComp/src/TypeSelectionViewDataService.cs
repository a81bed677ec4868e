/*
 * Lists every type visible from a package for a type-selection view. Visible types are those owned
 * by the package itself, by any enclosing package up the owner chain, and by the packages it
 * imports, plus types imported one by one. The package ids are collected first and queried in a
 * single NHibernate criteria with Owner IN those ids. That result is then combined with the
 * directly imported types without duplicates. The owner id is set as in the other services. Types
 * is assigned even when no package is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class TypeSelectionViewDataService : EntityViewDataServiceBase<TypeSelectionViewData, IPackage>          
    {                                                                                    
        protected override void CopyFromEntity(RiaSession session,                      
            TypeSelectionViewData resultViewData,                                  
            object parentEntity,                                                    
            IPackage sourceEntity,                                               
            Type entityType, //always ITypeSelection, but maybe a derived type in the future
            int depth,
            IEnumerable<Filter> filter)
        {
            // These three collections hold the query result, the package ids to search, and the
            // types imported by TYPE_IMPORT.
            IEnumerable<IType> typesProperty = new List<IType>();
            IList<long> packageIds = new List<long>();
            IList<IType> directTypes = new List<IType>();
            
            if (sourceEntity != null)
            {
                // Walks up the Owner chain to the root. Owners that are not packages are skipped,
                // but the walk continues past them. For example, if package P is owned by element
                // E, which is owned by package Q, the ids become [Q.Id], and P.Id is appended
                // next.
                for (IElement tmpPackage = sourceEntity.Owner; tmpPackage != null; tmpPackage = tmpPackage.Owner)
                {
                    if (tmpPackage is IPackage)
                    { 
                        packageIds.Add(tmpPackage.Id);
                    }
                }
                // The package's own id goes in after its ancestors. Order has no effect on the IN
                // query.
                packageIds.Add(sourceEntity.Id);
                
                // Imports of any kind other than PACKAGE_IMPORT and TYPE_IMPORT are ignored.
                foreach (Import import in sourceEntity.PackageImports)
                {
                    if (import.Kind == ImportKind.PACKAGE_IMPORT)
                    {
                        // Only the imported package's own id is added. Its enclosing packages are
                        // not walked.
                        packageIds.Add(import.ExportedPackage.Id);
                    }
                    else if (import.Kind == ImportKind.TYPE_IMPORT)
                    {
                        directTypes.Add(import.ExportedType);
                    }
                }
            }

            // This query also runs when sourceEntity is null, in which case packageIds is empty.
            typesProperty = session.GetNHibernateSession().CreateCriteria(typeof(IType)).Add(Restrictions.In("Owner", packageIds.ToArray())).List<IType>();
            // Union already drops duplicates, so a type that is both owned by a listed package and
            // imported directly appears once. The combined sequence is lazy and is enumerated when
            // the collection is built.
            typesProperty = typesProperty.Union<IType>(directTypes).Distinct();

            if (sourceEntity != null)                                               
            {   
                 
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
    
                //OWNER PROPERTIES
                if (sourceEntity.Owner != null)                                                             
                {                                                                           
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                //CREATE CASE FOR OwnerEntityId (can also be ProjectRevision or OrganizationRevision) 
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);                   
            }

            // This is assigned outside the null check, so Types is always set from the query
            // result.
            resultViewData.Types = ViewDataServiceFactory.QueryViewDataCollection<TypeSelectionTypeViewData>(session, typesProperty, depth, filter);
        }


    }
}
