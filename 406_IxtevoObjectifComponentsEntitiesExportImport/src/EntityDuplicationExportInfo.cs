using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// What a duplication (copy through a temporary XMI file) leaves out of the export and what the
    /// import of the copy has to redo: ignored elements and properties, elements whose current
    /// state is reset, and activities whose staffing changed.
    /// </summary>
    public class EntityDuplicationExportInfo
    {
        private readonly HashSet<long> _elementsToIgnore = new HashSet<long>();
        private readonly HashSet<long> _propertiesToIgnore = new HashSet<long>();
        private readonly HashSet<long> _elementsWithResetOfCurrentState = new HashSet<long>();
        private readonly HashSet<string> _activitiesWithStaffChanges = new HashSet<string>();

        public bool SetCurrentDateForActivitiesStartedInPast { get; set; }

        /// <summary>Id of the pattern that owns the copy target, null outside patterns.</summary>
        public object TargetPatternId { get; set; }

        public void AddElementToIgnore(long elementId)
        {
            _elementsToIgnore.Add(elementId);
        }

        public void AddElementsToIgnore(IEnumerable<long> elementIds)
        {
            _elementsToIgnore.UnionWith(elementIds);
        }

        public void AddPropertiesToIgnoreByExport(IEnumerable<long> propertyIds)
        {
            _propertiesToIgnore.UnionWith(propertyIds);
        }

        public void AddElementsWithResetOfCurrentState(IEnumerable<long> elementIds)
        {
            _elementsWithResetOfCurrentState.UnionWith(elementIds);
        }

        public void AddActivityWithStaffChanges(string activityUuid)
        {
            _activitiesWithStaffChanges.Add(activityUuid);
        }

        public bool HasElementsWithResetOfCurrentState()
        {
            return _elementsWithResetOfCurrentState.Count > 0;
        }

        /// <summary>Uuids of the copied activities whose resource allocation must be recalculated.</summary>
        public HashSet<string> GetActivitiesToRecalculateResourceAllocation()
        {
            return new HashSet<string>(_activitiesWithStaffChanges);
        }

        /// <summary>True when the entity with this id is left out of the duplication export.</summary>
        public bool IsExcludedFromExport(long entityId)
        {
            return _elementsToIgnore.Contains(entityId) || _propertiesToIgnore.Contains(entityId);
        }
    }
}
