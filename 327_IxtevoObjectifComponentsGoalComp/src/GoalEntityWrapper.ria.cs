/*
 * Read-only view of one revision of a GoalDescriptiveLink, built around an IDomainElementRevision
 * and the RiaSession it was read in. Id, Version, Name, the stereotype and the property collection
 * are all forwarded to the wrapped revision. The Goal property walks up to the revision's parent
 * and returns it as a GoalRevision. The constructor requires both a session and an instance, and
 * neither can be replaced afterwards because their setters are private.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink))]
    public class GoalDescriptiveLinkRevision : AbstractDomainEntityWrapperRevision
    {
        #region protected properties
        /// <summary>
        /// Held so that the Goal property can load the parent in the same session and pass that
        /// session on to the GoalRevision it builds.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        #endregion

        /// <summary>
        /// Hands out the wrapped revision itself, not this wrapper.
        /// </summary>
        public override object GetInstance() { return Instance; }

        #region public properties

        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Id and Version report 0 when there is no Instance. Name and the members below read
        /// Instance without that guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance == null ? 0 : Instance.Id; } }

        [DomainElementInstanceProperty]
        public long Version { get { return Instance == null ? 0 : Instance.Version; } }

        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        #endregion

        #region constructors
        /// <summary>
        /// The two null checks run in order, so a call with both arguments null reports the
        /// session.
        /// </summary>
        public GoalDescriptiveLinkRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            else if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Nothing is cached here. Every read builds a new GoalRevision and may run a new query.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision Goal
        {
            get
            {
                // Use possibly already queried entity or query new entity and
                // create instance of given wrapper revision type
                IElementRevision entity = Instance?.Parent;
                // A revision without a parent, or a null Instance, gives null.
                if (entity == null)
                {
                    return null;
                }

                IDomainElementRevision je = entity as IDomainElementRevision;

                // When the parent is only an IElementRevision, the full domain revision is loaded
                // by the parent's Id at the parent's ContextRevisionPointId.
                if (je == null)
                    je = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

                // A parent that cannot be loaded, or one whose SubtypeName is not Goal, yields
                // null rather than an exception.
                if (je != null && je.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    return new GoalRevision(RiaSession, je);
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
