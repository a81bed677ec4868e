using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    /// <summary>
    /// This class provides extension methods for UserRevisionWrapper to access QueryComponent related wrapper.
    /// The methods are implemented in this nom-generated file because the generator (currently) cannot handle multiple
    /// files with the same content base type. Apart from that, TdServices should not refer to the generated wrapper class files.
    /// Instead, the EntityWrapper mechanism is used for the access.
    /// </summary>    
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtensionAttribute(typeof(UserRevision))]
    public static class QueryEntityWrappersRevisionsUserExt
    {
        #region Membership - UserRevision

        #region QueryInstanceSettings QueryInstanceSettings

        /// <summary>
        /// Gets the collection of Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings.
        /// This a an extension method of Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision.
        /// </summary>
        /// <param name="userRevision">The instance of Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision used as the 'this' parameter when calling this extension method</param>
        /// <param name="session">The RiaSession to be used</param>
        /// <returns>The requested list.</returns>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(QueryInstanceSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static System.Collections.Generic.IList<QueryInstanceSettingsRevision> GetQueryInstanceSettings(this UserRevision userRevision, RiaSession session)
        {                    
                // A new list is built on every call, and it is empty when the user owns no
                // matching elements.
                System.Collections.Generic.IList<QueryInstanceSettingsRevision> instances = new System.Collections.Generic.List<QueryInstanceSettingsRevision>();

                // The user's domain elements hold every subtype, so filtering on the full subtype
                // name keeps only QueryInstanceSettings.
                foreach(var p in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings"))
                {

                    // Each match is wrapped with the caller's session, which the wrappers use for
                    // any later reference lookups.
                    instances.Add( new QueryInstanceSettingsRevision(session, p));

                }
                return instances;
                
        }

        #endregion

        #region QueryInstanceSettings HierarchicalQuerySettings

        /// <summary>
        /// Gets the collection of Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings.
        /// This a an extension method of Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision.
        /// </summary>
        /// <param name="userRevision">The instance of Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision used as the 'this' parameter when calling this extension method</param>
        /// <param name="session">The RiaSession to be used</param>
        /// <returns>The requested list.</returns>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(HierarchicalQuerySettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static System.Collections.Generic.IList<HierarchicalQuerySettingsRevision> GetHierarchicalQuerySettings(this UserRevision userRevision, RiaSession session)
        {                    
                // Same pattern as GetQueryInstanceSettings, but it selects
                // HierarchicalQuerySettings elements from the same DomainElements collection.
                System.Collections.Generic.IList<HierarchicalQuerySettingsRevision> instances = new System.Collections.Generic.List<HierarchicalQuerySettingsRevision>();

                // The subtype name must match exactly; a differently qualified name yields an
                // empty list.
                foreach(var p in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings"))
                {

                    instances.Add( new HierarchicalQuerySettingsRevision(session, p));

                }
                return instances;
                
        }

        #endregion

        #endregion

       

    }
}
