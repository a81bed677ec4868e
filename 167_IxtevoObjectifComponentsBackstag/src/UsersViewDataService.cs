/*
 * Builds UsersViewData for an organization from four parts: a demo-mode flag read from the
 * application settings, whether the session's database user may edit this organization's users,
 * the owner id, and UserViewData items for the enabled users, produced by the view-data factory.
 * Writing back just saves the organization, and creation nests a new organization under an
 * organization or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=UsersViewData Entity=Organization
    public class UsersViewDataService : EntityViewDataServiceBase<UsersViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, UsersViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=UsersViewData
            // AppGen EndExtensionPoint

            int grandDepth = Math.Max(0, (depth - 1));

            // AppGen CollectionAssociation=List Multiplicity=* Target=User Property=Users Target.Multiplicity=1 ReverseProp=Organization Type=UsersViewData
            IEnumerable<User> UsersViewDataTargetEntity_refItems = new List<User>();

            if (sourceEntity != null)
            {
                // Demo and administrative mode are evaluated only for an existing organization;
                // for a new one both keep their prior values.
                resultViewData.IsDemoMode = IsDemoMode();
                var db = session.GetDatabaseUser();
                resultViewData.IsAdministrativeMode = db.CanEditUsers(sourceEntity);
                // Disabled users are dropped here. Where is deferred, so the test runs when the
                // factory enumerates the users, not at this line.
                UsersViewDataTargetEntity_refItems = sourceEntity.Users.Where(cur => (cur.IsDisabled == false));
            }

            // AppGen ExtensionPoint=PropsCopyFromEntity Class=UsersViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId id = session.GetEntityId(sourceEntity);
                    GrandChildCounts UsersViewDataTargetEntity_grandCounts = GetGrandChildCounts(session, id);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            // This is assigned outside the null checks, so a view with no organization still gets
            // a Users collection, built from the empty list created above.
            resultViewData.Users = ViewDataServiceFactory.QueryViewDataCollection<UserViewData>(session, UsersViewDataTargetEntity_refItems, depth, filter);
        }

        /// <summary>
        /// Determines whether the service runs in the demo ServiceMode.
        /// </summary>
        private bool IsDemoMode()
        {
            // Any failure reading the setting falls to the catch and yields false, including a
            // missing ServiceMode key, for which AppSettingsReader.GetValue throws.
            try
            {
                AppSettingsReader settingsReader = new AppSettingsReader();
                string serviceMode = (string)settingsReader.GetValue("ServiceMode", typeof(string));

                // Matching is case-insensitive under the invariant culture: "Demo", "demo" and
                // "DEMO" give true, while an empty value or any other text gives false.
                return ((!String.IsNullOrEmpty(serviceMode)) && serviceMode.Equals("Demo", StringComparison.InvariantCultureIgnoreCase));
            }
            catch
            {
                return false;
            }
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, UsersViewData sourceViewData)
        {
            // Saves the organization only; neither the flags nor the users are copied back from
            // the view data.
            session.SaveOrUpdate(targetEntity);

            // AppGen ExtensionPoint=PropsCopyToEntity Class=UsersViewData
            // AppGen EndExtensionPoint
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            // AppGen ExtensionPoint=EntityCreation Class=UsersViewData
            // AppGen EndExtensionPoint
            Organization result = null;

            // An Organization parent gets the new organization as its child via
            // ParentOrganization. IElement and wrapper parents are handled as in the other
            // services, and anything else returns null.
            if (parentEntity is Organization)
            {
                Organization parent = (Organization)parentEntity;
                result = new Organization();
                result.ParentOrganization = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new Organization();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
