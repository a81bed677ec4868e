/*
 * Pairs a type name with its root stereotypes; the constructor starts the list empty rather than
 * null.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects
{
    public class ArtifactParentTypeInfo
    {
        public ArtifactParentTypeInfo()
        {
            RootStereoTypes = new List<IStereoType>();
        }

        public IList<IStereoType> RootStereoTypes { get; set; }

        public string TypeName { get; set; }
    }
}
