using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices.DataObjects
{
    /// <summary>
    /// The FormInfo is a helper class to convert form entities.
    /// </summary>
    class FormInfo
    {
        public Form Form { get; set; }

        /// <summary>
        /// Stereotype whose context applies to Form; either property may be null.
        /// </summary>
        public IStereoType EntityContextStereoType { get; set; }
    }
}
