/*
 * Plain data holder for one importable artefact property, filled by ArtefactMetaInfoServiceBase
 * with its name, default value and the values it can be mapped to.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    public class ArtefactPropertyInfo
    {
        public string ArtefactPropertyName { get; set; }
        public string ArtefactPropertyUnit { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Holds stereotype objects, state names or enum value names; the base service's fallback
        /// entries leave it null.
        /// </summary>
        public IList<object> ExistingPropertyValuesForMapping { get; set; }
        public EntityId ParentStereotypeId { get; set; }
    }
}
