namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Backstage = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
    using RiaServices = Ixtevo.RiaFramework.RiaServices;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;


    /// <summary>
    /// Service für die Erzeugung von LicenseManagementViewData-Instanzen.
    /// </summary>
    public class LicenseManagementViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.LicenseManagementViewData, Object>
    {
        /// <summary>
        /// Füllt ein LicenseManagementViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.LicenseManagementViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
                                // The source list here is always empty, so the view data always
                                // receives an empty user collection whatever the filter.
                                IEnumerable<Entities.DatabaseUser> items_DatabaseUsersWithNamedUserLicense = new List<Entities.DatabaseUser>();
            resultViewData.DatabaseUsersWithNamedUserLicense = ViewDataServiceFactory.QueryViewDataCollection<Backstage.DatabaseUserViewData>(session, items_DatabaseUsersWithNamedUserLicense, depth, filter);
                  
        }
    }
    /// <summary>
    /// Service für die Erzeugung von CalculatedFunctionalScopesCollectionViewData-Instanzen.
    /// </summary>
    public class CalculatedFunctionalScopesCollectionViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.CalculatedFunctionalScopesCollectionViewData, Object>
    {
        /// <summary>
        /// Füllt ein CalculatedFunctionalScopesCollectionViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.CalculatedFunctionalScopesCollectionViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
                                // Always an empty list, so the resulting collection never holds
                                // any scopes.
                                IEnumerable<Entities.FunctionalScope> items_CalculatedFunctionalScopes = new List<Entities.FunctionalScope>();
            resultViewData.CalculatedFunctionalScopes = ViewDataServiceFactory.QueryViewDataCollection<Backstage.CalculatedFunctionalScopeConfigViewData>(session, items_CalculatedFunctionalScopes, depth, filter);
                  
        }
    }
    /// <summary>
    /// Service für die Erzeugung von CalculatedFunctionalScopeConfigViewData-Instanzen.
    /// </summary>
    public class CalculatedFunctionalScopeConfigViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.CalculatedFunctionalScopeConfigViewData, Entities.FunctionalScope>
    {
        /// <summary>
        /// Kopiert die Daten eines FunctionalScope Entity-Objektes in ein CalculatedFunctionalScopeConfigViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.CalculatedFunctionalScopeConfigViewData resultViewData, object parentEntity, Entities.FunctionalScope sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
                                // Always empty, and it is assigned after both branches, so the
                                // included configs are an empty collection even for a new record.
                                IEnumerable<Entities.FunctionalScope> items_IncludedCalculatedFunctionalScopeConfigs = new List<Entities.FunctionalScope>();
            if (sourceEntity != null)
            {
                
                // Grandchild counts are only fetched when a single level of copying remains.
                // Otherwise null is handed to the collection query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                

                
                
                                resultViewData.Name = sourceEntity.Name;
                                
                                var items_FunctionalScopeStereotypeConfigurations = GetItems(session, sourceEntity.FunctionalScopeStereotypeConfigurations, "FunctionalScopeStereotypeConfigurations", filter);
                                // The entity's stereotype configurations appear on the view data
                                // under a different name, CalculatedStereotypeConfigurations. The
                                // same pairing is used when saving back.
                                resultViewData.CalculatedStereotypeConfigurations = ViewDataServiceFactory.QueryViewDataCollection<Backstage.FunctionalScopeConfigurationStereoTypeViewData>(session, items_FunctionalScopeStereotypeConfigurations, depth, filter, grandChildCounts);
                                                
                // Without an owner, OwnerEntityId is left unchanged.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                
                
            }
            else if (parentEntity != null)
            {
                // For a new record the parent's id is kept, so the blank view data knows where it
                // belongs.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            resultViewData.IncludedCalculatedFunctionalScopeConfigs = ViewDataServiceFactory.QueryViewDataCollection<Backstage.CalculatedFunctionalScopeConfigViewData>(session, items_IncludedCalculatedFunctionalScopeConfigs, depth, filter);
                  
        }

        
        /// <summary>
        /// Kopiert die Daten eines CalculatedFunctionalScopeConfigViewData-Objektes in ein FunctionalScope Entity-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="targetEntity">Das Entity, in das die Daten kopiert werden.</param>
        /// <param name="sourceViewData">Das ViewData, dessen Daten kopiert werden.</param>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Entities.FunctionalScope targetEntity, Backstage.CalculatedFunctionalScopeConfigViewData sourceViewData)
        {
            
                        targetEntity.Name = sourceViewData.Name;
                    

            // The scope is saved first, so it exists in the session before its owned stereotype
            // configurations are synced to it.
            session.SaveOrUpdate(targetEntity);

            

            
                        // Items edited under CalculatedStereotypeConfigurations are stored in
                        // FunctionalScopeStereotypeConfigurations. Renaming either side breaks the
                        // round trip.
                        ViewDataServiceFactory.SaveOwnedEntityList<Entities.FunctionalScopeStereotypeConfiguration, Backstage.FunctionalScopeConfigurationStereoTypeViewData>(session, targetEntity, targetEntity.FunctionalScopeStereotypeConfigurations, sourceViewData.CalculatedStereotypeConfigurations);

                
        }

                /// <summary>
        /// Creates a new entity instance inside the RIA session context.
        /// </summary>
        /// <param name="session">The source session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>The result entity.</returns>
        protected override Entities.FunctionalScope CreateEntity(RiaServices.RiaSession session, object parentEntity)
        {
            // Null is returned when the parent is neither a package, an element nor a wrapper.
            Entities.FunctionalScope result = null;

            // IPackage is checked before IElement, so a parent that is both gets ParentPackage set
            // and is not added to owned elements.
            if (parentEntity is Entities.IPackage)
            {
                Entities.IPackage ipackage = (Entities.IPackage)parentEntity;
                result = new Entities.FunctionalScope();
                result.ParentPackage = (Entities.IPackage)ipackage;
            }
            else if (parentEntity is Entities.IElement)
            {
                var elem = (Entities.IElement)parentEntity;
                result = new Entities.FunctionalScope();
                elem.AddItemToOwnedElements(result);
            }
            else if (typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and retries with the wrapped instance, one call per wrapper
                // layer.
                result = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
    /// <summary>
    /// Service für die Erzeugung von LicenseReportDataPointViewData-Instanzen.
    /// </summary>
    public class LicenseReportDataPointViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.LicenseReportDataPointViewData, Object>
    {
        /// <summary>
        /// Füllt ein LicenseReportDataPointViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.LicenseReportDataPointViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            
        }
    }
    /// <summary>
    /// Service für die Erzeugung von LicenseReportViewData-Instanzen.
    /// </summary>
    public class LicenseReportViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.LicenseReportViewData, Object>
    {
        /// <summary>
        /// Füllt ein LicenseReportViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.LicenseReportViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
                                IEnumerable<Object> items_ReportDataPoints = new List<Object>();
            // Built from an always empty list, so ReportDataPoints is always an empty collection.
            resultViewData.ReportDataPoints = ViewDataServiceFactory.QueryViewDataCollection<Backstage.LicenseReportDataPointViewData>(session, items_ReportDataPoints, depth, filter);
                  
        }
    }
    /// <summary>
    /// Service für die Erzeugung von DatabaseUserAccessTokenDialogData-Instanzen.
    /// </summary>
    public class DatabaseUserAccessTokenDialogDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.DatabaseUserAccessTokenDialogData, Entities.AccessToken>
    {
        /// <summary>
        /// Kopiert die Daten eines AccessToken Entity-Objektes in ein DatabaseUserAccessTokenDialogData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.DatabaseUserAccessTokenDialogData resultViewData, object parentEntity, Entities.AccessToken sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Only expiration and name go to the view data. The token itself is never copied out,
            // so the dialog does not show an existing token.
            if (sourceEntity != null)
            {
                                resultViewData.ExpirationDateTime = sourceEntity.ExpirationDateTime;
                resultViewData.Name = sourceEntity.Name;
                                

                if (sourceEntity.DatabaseUser != null)
                {
                    // The owner of a token is its DatabaseUser, not a generic Owner property.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
                
                
            }
            else if (parentEntity != null)
            {
                // A new token's view data keeps the parent's id, so the dialog knows which user it
                // belongs to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        
        /// <summary>
        /// Kopiert die Daten eines DatabaseUserAccessTokenDialogData-Objektes in ein AccessToken Entity-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="targetEntity">Das Entity, in das die Daten kopiert werden.</param>
        /// <param name="sourceViewData">Das ViewData, dessen Daten kopiert werden.</param>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Entities.AccessToken targetEntity, Backstage.DatabaseUserAccessTokenDialogData sourceViewData)
        {
            
                        // A null or empty Token keeps the existing hash. This lets name or expiry
                        // be edited without resetting the token. Only a non-empty value replaces
                        // it, and it goes through UpdatePasswordHash instead of being assigned to
                        // a field.
                        if (!string.IsNullOrEmpty(sourceViewData.Token))
            {
                targetEntity.UpdatePasswordHash(sourceViewData.Token);
            }
            // Expiry and name are always overwritten, even when no new token was supplied.
            targetEntity.ExpirationDateTime = sourceViewData.ExpirationDateTime;
            targetEntity.Name = sourceViewData.Name;
                    

            // Tokens own no child lists, so nothing needs to be synced after the save.
            session.SaveOrUpdate(targetEntity);

            

                
        }

        /// <summary>
        /// Creates a new entity instance inside the RIA session context.
        /// </summary>
        /// <param name="session">The source session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>The result entity.</returns>
        protected override Entities.AccessToken CreateEntity(RiaServices.RiaSession session, object parentEntity)
        {
            Entities.AccessToken result = null;

            // Only a DatabaseUser, directly or inside a wrapper, can own a token. Any other parent
            // yields null.
            if (parentEntity is Entities.DatabaseUser)
            {
                Entities.DatabaseUser databaseUser = (Entities.DatabaseUser)parentEntity;
                result = new Entities.AccessToken();
                // The token is registered through the user's personal token collection rather than
                // by setting a back reference here.
                databaseUser.AddItemToPersonalAccessTokens(result);
            }
            else if (typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and retries with the wrapped instance.
                result = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
