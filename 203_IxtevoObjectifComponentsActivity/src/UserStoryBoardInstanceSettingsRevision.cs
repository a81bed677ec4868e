/*
 * Read-only wrapper that exposes a domain element revision as a revision of a user's story board
 * instance settings. Each property passes through to the wrapped IDomainElementRevision, and
 * GetInstance returns that revision. Construction fails unless both a session and a revision are
 * given.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// Domain entity wrapper for a revision of UserStoryBoardInstanceSettings (a user's story board
    /// settings); every value is read from the wrapped element revision.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(UserStoryBoardInstanceSettings))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class UserStoryBoardInstanceSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Id and Version return 0 when Instance is null, which the constructor never allows.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }

        public override object GetInstance()
        {
            // The wrapped revision itself is returned, not this wrapper.
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            // Name, StereoType and AllProperties read Instance without null checks; they depend on
            // the constructor guard.
            get { return this.Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return this.Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        public UserStoryBoardInstanceSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before either is stored, so a half-built wrapper is never
            // left behind.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }
    }
}
