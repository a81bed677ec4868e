/*
 * Keeps a serializable map from component relative path to component version, filled through
 * AddComponent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    public class ComponentRegistries
    {
        [DataMember]
        public Dictionary<string, string> Components { get; set; }

        #region ctor

        public ComponentRegistries()
        {
            Components = new Dictionary<string, string>();
        }

        #endregion

        #region public api

        public void AddComponent(string componentRelativePath, string componentVersion)
        {
            // The indexer overwrites, so adding the same path twice keeps the last version instead
            // of throwing; a null path throws.
            Components[componentRelativePath] = componentVersion;
        }

        #endregion
    }
}
