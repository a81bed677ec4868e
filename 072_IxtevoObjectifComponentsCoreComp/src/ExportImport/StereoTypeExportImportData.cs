using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    /// <summary>
    /// Data class for one stereo type in the JSON export and import, with the user defined
    /// properties that apply to elements styled with it.
    /// </summary>
    internal class StereoTypeExportImportData
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy for this stereo type.
        /// </summary>
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy for the source stereo type of a relationship style.
        /// </summary>
        public string RshipSourceStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy for the target stereo type of a relationship style.
        /// </summary>
        public string RshipTargetStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets a list of stereo type hierarchies of the parent elements
        /// which this style is permitted to be applied to.
        /// </summary>
        public IEnumerable<string> ParentElementStereoTypeHierarchies { get; set; }

        /// <summary>
        /// Gets or sets a value indicating which user defined properties apply to elements
        /// styled with this stereo type.
        /// </summary>
        public IList<UserDefinedPropertyExportImportData> Properties { get; set; }

        /// <summary>
        /// Newtonsoft.Json calls this by naming convention, so a null or empty source hierarchy is
        /// left out of the JSON instead of being written as null or "".
        /// </summary>
        public bool ShouldSerializeRshipSourceStereoTypeHierarchy()
        {
            return !string.IsNullOrEmpty(RshipSourceStereoTypeHierarchy);
        }

        public bool ShouldSerializeRshipTargetStereoTypeHierarchy()
        {
            return !string.IsNullOrEmpty(RshipTargetStereoTypeHierarchy);
        }

        /// <summary>
        /// An empty list is left out just like a null one, so on import the property may come back
        /// as null rather than an empty list.
        /// </summary>
        public bool ShouldSerializeParentElementStereoTypeHierarchies()
        {
            return ParentElementStereoTypeHierarchies != null && ParentElementStereoTypeHierarchies.Any();
        }
    }
}
