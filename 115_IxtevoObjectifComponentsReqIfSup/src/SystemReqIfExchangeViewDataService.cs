/*
 * Maps ReqIF exchanges to system exchange view data and back, in the same way as the relation
 * group service but without an element-state view or child counts. Reading fills the stereotype
 * hierarchy, name, stereotype and owning package, or only the owner from the parent when there is
 * no exchange. Creating attaches a new exchange to a package or element, unwrapping domain
 * wrappers first. The static LoadExtendingEntities lists a package's exchanges as extra children
 * of a system package view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SystemReqIfExchangeViewDataService: EntityViewDataServiceBase<SystemReqIfExchangeViewData, ReqIfExchange>
    {
        protected override void CopyFromEntity(RiaSession session, SystemReqIfExchangeViewData resultViewData, object parentEntity, ReqIfExchange sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The hierarchy comes from the wrapper's StereoType, while the id and name below
                // are read from Instance.StereoType.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype on the instance, the stereotype id and name keep the view
                // data's existing values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                
                // Returning keeps the parent fallback from replacing the package owner id.
                return;
            }

            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ReqIfExchange targetEntity, SystemReqIfExchangeViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The name is copied and the stereotype is resolved by id before the exchange is
            // saved.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override ReqIfExchange CreateEntity(RiaSession session, object parentEntity)
        {
            ReqIfExchange result = null;
            // IPackage is checked before IElement, so a parent implementing both is linked through
            // Package.
            IPackage package = parentEntity as IPackage;
            if (package != null)
            {
                result = new ReqIfExchange(session);
                result.Package = package;
            }
            else
            {
                IElement parentElement = parentEntity as IElement;
                if (parentElement != null)
                {
                    result = new ReqIfExchange(session);
                    // An element parent is set on the instance, not on Package.
                    result.Instance.Parent = parentElement;
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // The wrapped instance goes back through these checks. A null parent is not
                    // allowed, because GetType is called on it.
                    result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
        
        /// <summary>
        /// Only a SystemPackageViewData parent at the "AdditionalChildren" extension point with an
        /// IPackage entity produces items; any other request yields an empty sequence, evaluated
        /// lazily.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // Each exchange that passes GetItems with the name "ReqIfExchanges" and the filter
                // is tagged with SystemReqIfExchangeViewData.
                foreach (ReqIfExchange childEntity in GetItems<ReqIfExchange>(session, ((IPackage)parentEntity).GetReqIfExchanges(session), "ReqIfExchanges", filter))
                {
                    yield return new KeyValuePair<object, Type>(childEntity, typeof(SystemReqIfExchangeViewData));
                }
            }
        }
    }
}
