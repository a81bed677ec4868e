/*
 * Presents a revision of a domain element as a UserBoard. Id, version, name, stereotype and
 * properties are read straight from the wrapped IDomainElementRevision. Child elements with the
 * UserBoardTileGroup subtype are wrapped as UserBoardTileGroupRevision, and the parent is resolved
 * as a DatabaseUserRevision. The session and element given to the constructor are kept for the
 * object's life. The session is passed on to every child wrapper and owner lookup, so related
 * revisions are read through the same session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard))]
    public class UserBoardRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Gibt die eindeutige ID aller UserBoard zurück.
        /// </summary>
        /// <value>
        /// Die eindeutige ID
        /// </value>
        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        public override object GetInstance()
        {
            return Instance;

        }

        /// <value>
        /// Name des Elements.
        /// </value>
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required. Instance is set only here, so the members that read
        /// Instance.Name, StereoType and AllProperties without a null check rely on this guard.
        /// </summary>
        public UserBoardRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }


        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision")]
        public virtual System.Collections.Generic.IList<UserBoardTileGroupRevision> UserBoardTileGroups
        {
            get
            {
                // A new list and new wrappers are built on each read. Nothing is cached, and
                // adding to or removing from the returned list leaves the underlying revision
                // unchanged.
                System.Collections.Generic.IList<UserBoardTileGroupRevision> result = new System.Collections.Generic.List<UserBoardTileGroupRevision>();
                if (this.Instance == null)
                    return result;

                // Children are matched by exact SubtypeName text and kept in DomainElements order;
                // elements of any other subtype are skipped.
                foreach (IDomainElementRevision instance in from p in this.Instance.DomainElements
                              where p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup"
                              select p)
                {
                    result.Add(new UserBoardTileGroupRevision(RiaSession, instance));

                }

                return result;
            }
        }


        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual DatabaseUserRevision DatabaseUser
        {

            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;

                // A parent that already is a DatabaseUserRevision is returned as is. Any other
                // parent is looked up by its Id at its own ContextRevisionPointId, so the owner is
                // read at the revision point the parent reference carries.
                if (owner is DatabaseUserRevision ExactType)
                    return ExactType;

                return EntityService.QueryEntity<DatabaseUserRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);

            }
        }
    }
}
#pragma warning restore 1591
