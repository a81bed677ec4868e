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
    /// The revision entity wrapper for <see cref="WorkspaceEntityWrappers.ViewGroupLinkItem"/> instances.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(ENT.IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(WorkspaceEntityWrappers.ViewGroupLinkItem))]
    public class ViewGroupLinkItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        ///  Gets the current RIA session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the <see cref="WorkspaceEntityWrappers.ViewGroupLinkItem"/> instance.
        /// </summary>
        public ENT.IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Gets the ID of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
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
        /// Gets the name of <see cref="WorkspaceEntityWrappers.ViewGroupLinkItem"/> instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name {
            get {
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
        /// Gets all properties of the <see cref="WorkspaceEntityWrappers.ViewGroupLinkItem"/> instance. This includes both inherited and owned properties.
        /// </summary>
        [Subsets(typeof(ENT.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<ENT.IPropertyRevision> AllProperties {
            get {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        ///   Initializes a new instance of <see cref="ViewGroupLinkItemRevision" />.
        /// </summary>
        public ViewGroupLinkItemRevision(RiaSession session, ENT.IDomainElementRevision instance) 
        {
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

                // Like Icon, this takes the first property named "Icon", here from
                // DomainElementProperties because this item is a plain element, not a dependency.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Icon");

                if (prop != null && prop.ValueAsByteArray != null)
                {
                    iconByteArray = prop.ValueAsByteArray;
                }

			    return iconByteArray;
            }
        }
        
        /// <summary>
        /// Gets the Link field of the instance.
        /// </summary>
        [DomainElementProperty]
        public string Link {
            get 
            {
            	// Link defaults to an empty string, never null, when the property is missing or
            	// has no string value.
            	String link = "";

                // The property name must match "Link" exactly; a renamed property silently yields
                // the empty default.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Link");

                if (prop != null && prop.ValueAsString != null)
                {
                    link = prop.ValueAsString;
                }

			    return link;
            }
        }
        
        /// <summary>
        /// Gets Owner of this ViewGroupLinkItem.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ENT.ViewGroupRevision ParentViewGroup
        {
            get
            {
                // A link item is a plain element, so its owner comes straight from Instance.Parent
                // with no relationship cast.
                IElementRevision target = this.Instance?.Parent;

                if (target == null)
                    return null;

                ENT.ViewGroupRevision result = target as ENT.ViewGroupRevision;

                if (result != null) return result;

                // Fetches the owner in the target's own revision point when Parent is not already
                // a ViewGroupRevision.
                return EntityService.QueryEntity<ENT.ViewGroupRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
            }
        }
    }

    /// <summary>
    /// Provides extension functionality for querying the revisions of <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"/> instances.
    /// </summary>
    public static class ViewGroupLinkItemRevisionExtension
    { 
        /// <summary>
        /// Queries the <see cref="ViewGroupLinkItem"/> revision for given revision point Id.
        /// </summary>
        /// <param name="wrapper">Given <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"/>.</param>
        /// <param name="revisionPointId">Given revision point Id.</param>
        /// <returns><see cref="ViewGroupLinkItemRevision"/> for given revision point Id. Null if it doesn't exist in that revision point.</returns>
        public static ViewGroupLinkItemRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Zero means the revision point is unset and is rejected before any lookup.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // wrapper.Instance is used here without a null check, unlike the time-range overload.
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only an element whose subtype name is exactly ViewGroupLinkItem is wrapped; any
            // other subtype at that point gives null.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem")
                return new ViewGroupLinkItemRevision(session, element);
            
            return null;
        }

        /// <summary>
        /// Queries the <see cref="ViewGroupLinkItem"/> revisions for given time period.
        /// </summary>
        /// <param name="wrapper">Given <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"/>.</param>
        /// <param name="startRevisionTime">Given start revision date.</param>
        /// <param name="endRevisionTime">Given end revision date.</param>
        /// <returns><see cref="ViewGroupLinkItemRevision"/> list for given period. Empty if nothing is found.</returns>
        public static IList<ViewGroupLinkItemRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // A zero-length range, start equal to end, is accepted.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            var revisions = new List<ViewGroupLinkItemRevision>();

            // With no instance there is nothing to query, so the empty list is returned.
            if (wrapper.Instance == null)
                return revisions;

            // Elements of other subtypes returned for the range are skipped.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"))
            {
                revisions.Add(new ViewGroupLinkItemRevision(session, element));
            }

            return revisions;
        }
    }
}
#endregion
