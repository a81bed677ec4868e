/*
 * Presents a stored revision of a domain element as a read-only dashboard-view revision. Identity
 * and element data are read straight from the wrapped revision, and the named values are looked up
 * in its property list. The context element and the owning dashboard revision are resolved through
 * the session on each property read, and nothing is cached. The extension methods fetch revisions
 * from a live DashBoardView wrapper and wrap only those whose SubtypeName equals the DashBoardView
 * wrapper type name.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(DashBoardView))]
    public class DashBoardViewRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so ContextElement and DashBoard can query related revisions in the same
        /// session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Never null once constructed, because the constructor rejects null and the setter is
        /// private, so the members that read Instance directly do not fail on it here.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
        /// <summary>
        /// Hands out the wrapped revision itself rather than this wrapper.
        /// </summary>
        public override object GetInstance() { return this.Instance; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        /// <summary>
        /// Both arguments are required, and either one being null throws ArgumentNullException
        /// before any state is set.
        /// </summary>
        public DashBoardViewRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
        public string DashBoardItemTypeName { get { string result = ""; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName"); if (property != null && property.ValueAsString != null) result = property.ValueAsString; return result; } }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
        public long Position { get { long result = 0; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position"); if (property != null) { if (property.ValueAsLong != null) result = property.ValueAsLong.Value; } return result; } }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
        public string GroupId { get { string result = ""; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId"); if (property != null && property.ValueAsString != null) result = property.ValueAsString; return result; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
        public virtual IElementRevision ContextElement
        {
            get
            {
                // Returns null when the revision references nothing.
                var referencedItem = Instance?.ReferencedElement;
                if (referencedItem == null)
                    return null;

                // When the reference is already an element revision it is returned as is, with no
                // query.
                if (referencedItem is IElementRevision elementRevision)
                    return elementRevision;

                // Otherwise the element is queried by its Id at the reference's
                // ContextRevisionPointId, so the result comes from that revision context and not
                // from the latest state.
                return EntityService.QueryEntity<IElementRevision>(RiaSession, referencedItem.Id, referencedItem.ContextRevisionPointId);
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision")]
        public virtual DashBoardRevision DashBoard
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;

                // The parent is used directly when it already is a domain element revision, and it
                // is queried by Id and ContextRevisionPointId only when it is not.
                IDomainElementRevision domainOwner = owner as IDomainElementRevision;
                if (domainOwner == null)
                    domainOwner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);

                // Only an owner whose SubtypeName exactly matches the DashBoard wrapper type
                // becomes a DashBoardRevision, and any other owner yields null; each read builds a
                // new wrapper.
                if (domainOwner != null && domainOwner.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
                    return new DashBoardRevision(RiaSession, domainOwner);

                return null;
            }
        }
    }

    public static class DashBoardViewRevisionExtension
    {
        /// <summary>
        /// Null arguments raise ArgumentException rather than ArgumentNullException, and a
        /// revisionPointId of 0 is rejected as not set.
        /// </summary>
        public static DashBoardViewRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Gives null both when no revision exists at that point and when the revision found is
            // of another subtype.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView")
                return new DashBoardViewRevision(session, revision);

            return null;
        }
        /// <summary>
        /// An equal start and end time is accepted, and only start greater than end throws.
        /// </summary>
        public static IList<DashBoardViewRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            var result = new List<DashBoardViewRevision>();
            // A wrapper with no instance yields an empty list instead of an error.
            if (wrapper.Instance == null)
                return result;

            // Keeps only revisions of the DashBoardView subtype, in the order the source returns
            // them, and wraps each one with the given session.
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView");
            foreach (var revision in revisions)
            {
                result.Add(new DashBoardViewRevision(session, revision));
            }

            return result;
        }
    }
}
