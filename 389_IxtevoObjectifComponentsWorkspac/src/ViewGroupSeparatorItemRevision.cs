/*
 * Wraps one revision of a domain element whose subtype is the view group separator item, and adds
 * ways to fetch such revisions from a ViewGroupSeparatorItem wrapper. The wrapper holds the
 * session and the element revision it was built from. Its read-only properties pass through to
 * that revision, and ViewGroup uses the session to load the parent when the parent is not already
 * a ViewGroupRevision. The extension methods ask the wrapper's instance for revisions, either at
 * one revision point or over a time range. They keep only revisions whose SubtypeName equals the
 * ViewGroupSeparatorItem full type name and wrap each in a new ViewGroupSeparatorItemRevision with
 * the same session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using System.Resources;
using System.Windows;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ViewGroupSeparatorItem))]
    public class ViewGroupSeparatorItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so ViewGroup can query the parent revision through EntityService in the same
        /// session the wrapper was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which rejects null, so members that read it without a check
        /// rely on that rule.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }
        
		[DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance == null)
                    return 0;
                return Instance.Id;
            }
        }
        
		[DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance == null)
                    return 0;
                return Instance.Version;
            }
        }

        /// <summary>
        /// Hands back the wrapped element revision itself rather than this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
	            return Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
	            return Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
	            return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException before any state is
        /// set.
        /// </summary>
        public ViewGroupSeparatorItemRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// This returns the View Group that the currently wrapped element is inside of.
        /// Returns null if the current element has no parent. The cached parent instance
        /// is used when it is a View Group, otherwise the parent is queried.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ViewGroupRevision ViewGroup
        {
            get
            {
                // A null instance or an instance with no parent yields null instead of a query.
                if (Instance?.Parent == null) return null;

                // When the parent object already is a ViewGroupRevision it is returned as is, so
                // no query is made.
                if (Instance.Parent is ViewGroupRevision cachedParent) return cachedParent;

                // Otherwise the view group is loaded by the parent's Id at the parent's
                // ContextRevisionPointId, through the session stored at construction.
                return EntityService.QueryEntity<ViewGroupRevision>(RiaSession, Instance.Parent.Id, Instance.Parent.ContextRevisionPointId);
            }
        }
    }

    public static class ViewGroupSeparatorItemRevisionExtension
    {
	    /// <summary>
        /// This method returns the corresponding instance of ViewGroupSeparatorItemRevision of ViewGroupSeparatorItem wrapper with a specific RevisionPointId. 
        /// Returns null if it does not exist.
        /// </summary>        
        public static ViewGroupSeparatorItemRevision GetRevisionByRevisionPointId(this ViewGroupSeparatorItem wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments throw ArgumentException, not ArgumentNullException as the wrapper
            // constructor does.
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Zero counts as an unset revision point and is rejected; any other value, negatives
            // included, is passed on.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision found at that point is wrapped only when its SubtypeName is exactly this
            // full type name; a revision of another subtype, or none at all, gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem")
            {
                return new ViewGroupSeparatorItemRevision(session, revision);            
            }

            return null;
        }

        /// <summary>
        /// This method returns a List of ViewGroupSeparatorItemRevision of ViewGroupSeparatorItem wrapper revised between a range of two dates. 
        /// </summary>
	    public static IList<ViewGroupSeparatorItemRevision> GetRevisionsByRevisionTime(this ViewGroupSeparatorItem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	    {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

	        // Equal start and end times pass this check; only a reversed range throws.
	        if (startRevisionTime > endRevisionTime)
		        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

	        IList<ViewGroupSeparatorItemRevision> viewGroupSeparatorItemRevisions = new List<ViewGroupSeparatorItemRevision>();
		    // With no wrapped instance the empty list is returned without calling the revision
		    // lookup.
		    if (wrapper.Instance == null) return viewGroupSeparatorItemRevisions;

		    // Revisions in the range whose SubtypeName differs from the separator item's full type
		    // name are dropped, and the rest keep the order the lookup returned.
		    var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime,
			    endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem");

		    foreach (var domainElementRevision in revisions)
		    {
			    // Each match gets its own new wrapper sharing the caller's session.
			    viewGroupSeparatorItemRevisions.Add(new ViewGroupSeparatorItemRevision(session, domainElementRevision));
		    }
		    return viewGroupSeparatorItemRevisions;
	    }
    }
}
