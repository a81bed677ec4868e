using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    /// <summary>
    /// Basisklasse für Sichtenfabrik für 'SystemTaskConfigurationsPaneData'.
    /// </summary>
    public class SystemTaskConfigurationsPaneDataService :
        EntityViewDataServiceBase<SystemTaskConfigurationsPaneData, object>
    {
        /// <summary>
        /// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
        /// Hier können Eigenschaften des View Data Objekts mit Werten der aktuellen Sitzung oder der Entität befüllt werden.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemTaskConfigurationsPaneData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // nextDepth is not used; the configurations are mapped with the unreduced depth.
            var nextDepth = Math.Max(0, depth - 1);
            // This initial empty list is overwritten at once by the query result.
            IEnumerable<ObjectifTaskConfiguration> objectifTaskConfigurations = new List<ObjectifTaskConfiguration>();
            
            // An unrestricted criteria loads every stored task configuration, regardless of
            // project or organization.
            objectifTaskConfigurations = session.GetNHibernateSession().CreateCriteria(typeof(ObjectifTaskConfiguration)).List<ObjectifTaskConfiguration>();

            // The filter passed in is applied only when the view data collection is built, not in
            // the database query.
            resultViewData.ObjectifTaskConfigurations = ViewDataServiceFactory.QueryViewDataCollection<ObjectifTaskConfigurationViewData>(session, objectifTaskConfigurations, depth, filter);
        }
    }
}
