#region Generated Code

using WorkspaceEntityWrappers = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ENT = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    /// <summary>
    /// The revision entity wrapper for <see cref="WorkspaceEntityWrappers.ViewGroupPatternItem"/> instances.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(ENT.IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(WorkspaceEntityWrappers.ViewGroupPatternItem))]
    public class ViewGroupPatternItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        ///  Gets the current RIA session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the <see cref="WorkspaceEntityWrappers.ViewGroupPatternItem"/> instance.
        /// </summary>
        public ENT.IDomainDependencyRevision Instance { get; private set; }

        /// <summary>
        /// Gets the ID of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 rather than throwing when no instance is held, so callers can read Id
            // without a null check.
            get
            {
                long result = 0;

                if (Instance != null)
                    result = Instance.Id;

                return result;
            }
        }

        /// <summary>
        /// Gets the version of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            // Like Id, yields 0 when no instance is held.
            get
            {   
                long result = 0;

                if (Instance != null)
                    result = Instance.Version;

                return result;
            }
        }

        /// <summary>
        /// Returns the element instance.
        /// </summary>
        public override Object GetInstance()
        {
        	return Instance;
        }
        
        /// <summary>
        /// Gets the name of <see cref="WorkspaceEntityWrappers.ViewGroupPatternItem"/> instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name {
            get {
                // Unlike Id and Version, this reads Instance without a null guard.
                return Instance.Name;
            }
        }

        /// <summary>
        ///   Returns the associated stereotype.
        /// </summary>
        [Subsets(typeof(ENT.IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType {
            get {
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// Gets all properties of the <see cref="WorkspaceEntityWrappers.ViewGroupPatternItem"/> instance. This includes both inherited and owned properties.
        /// </summary>
        [Subsets(typeof(ENT.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<ENT.IPropertyRevision> AllProperties {
            get {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        ///   Initializes a new instance of <see cref="ViewGroupPatternItemRevision" />.
        /// </summary>
        public ViewGroupPatternItemRevision(RiaSession session, ENT.IDomainDependencyRevision instance) 
        {
        	// Both arguments are required; the constructor is the only place that sets RiaSession
        	// and Instance, so every later getter relies on these checks.
        	if (session == null)
        	{
        		throw new ArgumentNullException("session");
        	}

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
        
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Gets the Icon field of the instance.
        /// </summary>
        [DomainElementProperty, ByteArrayFormat("Icon")]
        public byte[] Icon {
            get 
            {
            	byte[] iconByteArray = null;

                // Looks up the stored property by the exact name "Icon"; if several share that
                // name, only the first is used.
                var prop = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Icon");

                // A missing property and a property with no byte value both give null, so callers
                // see no difference between the two.
                if (prop != null && prop.ValueAsByteArray != null)
                {
                    iconByteArray = prop.ValueAsByteArray;
                }

			    return iconByteArray;
            }
        }
        
        /// <summary>
        /// Gets Pattern of this ViewGroupPatternItem.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual ENT.PatternRevision ReferencedPattern
        {
            get
            {
                // The referenced element may already be a loaded PatternRevision; only otherwise
                // is it fetched again by Id in its own revision point.
                IElementRevision target = Instance?.ReferencedElement;

                if (target == null)
                    return null;

                ENT.PatternRevision result = target as ENT.PatternRevision;

                if (result != null) return result;

                // The query uses the target's ContextRevisionPointId, so the pattern comes from
                // the same revision point as the reference, not the latest one.
                return EntityService.QueryEntity<ENT.PatternRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets Owner of this ViewGroupPatternItem.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ENT.ViewGroupRevision ParentViewGroup
        {
            get
            {
                // Parent and ClientElement exist only on IDependsRelationshipRevision; if Instance
                // is not one, the cast gives null and the property returns null.
                IElementRevision target = (Instance as IDependsRelationshipRevision)?.Parent;

                if (target == null)
                    return null;

                ENT.ViewGroupRevision result = target as ENT.ViewGroupRevision;

                if (result != null) return result;

                // Fetches the view group as it stood in the target's revision point when the
                // target is not already a ViewGroupRevision.
                return EntityService.QueryEntity<ENT.ViewGroupRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets Client of this ViewGroupPatternItem.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual ENT.ViewGroupRevision ViewGroup
        {
            get
            {
                // ViewGroup reads ClientElement while ParentViewGroup reads Parent; both resolve
                // to a ViewGroupRevision the same way.
                IElementRevision target = (Instance as IDependsRelationshipRevision)?.ClientElement;

                if (target == null)
                    return null;

                ENT.ViewGroupRevision result = target as ENT.ViewGroupRevision;

                if (result != null) return result;

                return EntityService.QueryEntity<ENT.ViewGroupRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets Server of this ViewGroupPatternItem.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual ENT.IElementRevision PatternContextElement
        {
            get
            {
                IElementRevision target = (Instance as IDependsRelationshipRevision)?.ServerElement;

                if (target == null)
                    return null;

                
                // target is already typed IElementRevision, so this test passes for any non-null
                // target and the query below is reached only when target is null, which returned
                // earlier.
                if (target is IElementRevision) { return target; }

                return EntityService.QueryEntity<ENT.IElementRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
            }
        }
    }

    /// <summary>
    /// Provides extension functionality for querying the revisions of <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"/> instances.
    /// </summary>
    public static class ViewGroupPatternItemRevisionExtension
    { 
        /// <summary>
        /// Queries the <see cref="ViewGroupPatternItem"/> revision for given revision point Id.
        /// </summary>
        /// <param name="wrapper">Given <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"/>.</param>
        /// <param name="revisionPointId">Given revision point Id.</param>
        /// <returns><see cref="ViewGroupPatternItemRevision"/> for given revision point Id. Null if it doesn't exist in that revision point.</returns>
        public static ViewGroupPatternItemRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Zero is taken to mean the revision point was never set, so it is rejected before any
            // lookup.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // Unlike the time-range overload, this dereferences wrapper.Instance without checking
            // it for null.
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The stored element type is shared by other item kinds, so the subtype name must
            // match exactly; a revision of another subtype yields null, not a wrapper.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem")
                return new ViewGroupPatternItemRevision(session, element);
            
            return null;
        }

        /// <summary>
        /// Queries the <see cref="ViewGroupPatternItem"/> revisions for given time period.
        /// </summary>
        /// <param name="wrapper">Given <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"/>.</param>
        /// <param name="startRevisionTime">Given start revision date.</param>
        /// <param name="endRevisionTime">Given end revision date.</param>
        /// <returns><see cref="ViewGroupPatternItemRevision"/> list for given period. Empty if nothing is found.</returns>
        public static IList<ViewGroupPatternItemRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Equal start and end times are allowed; only an inverted range is rejected.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            var revisions = new List<ViewGroupPatternItemRevision>();

            // A wrapper with no instance has no history, so an empty list is returned rather than
            // an exception.
            if (wrapper.Instance == null)
                return revisions;

            // Revisions whose subtype name differs are skipped, so the list can be shorter than
            // what the query returned.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                revisions.Add(new ViewGroupPatternItemRevision(session, element));
            }

            return revisions;
        }
    }
}
#endregion
