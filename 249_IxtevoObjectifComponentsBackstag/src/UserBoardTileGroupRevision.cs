/*
 * Presents a revision of a domain element as a UserBoardTileGroup, the level between
 * UserBoardRevision, which lists these groups, and UserBoardTileRevision, which this lists. Scalar
 * members read through the wrapped IDomainElementRevision. UserBoardTiles wraps the children whose
 * SubtypeName names the UserBoardTile type, and UserBoard wraps the parent only when it has the
 * UserBoard subtype. The constructor's session is passed to every wrapper and query this class
 * creates.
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
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup))]
    public class UserBoardTileGroupRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Gibt die eindeutige ID aller UserBoardTileGroup zurück.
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
        /// Throws ArgumentNullException for a null session or element, so Name, StereoType and
        /// AllProperties can read Instance without a guard.
        /// </summary>
        public UserBoardTileGroupRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }


        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileRevision")]
        public virtual System.Collections.Generic.IList<UserBoardTileRevision> UserBoardTiles
        {
            get
            {
                // Rebuilt on every read: each call returns a fresh list of fresh
                // UserBoardTileRevision wrappers. The list keeps DomainElements order and holds
                // only children whose SubtypeName matches the UserBoardTile type name exactly.
                System.Collections.Generic.IList<UserBoardTileRevision> result = new System.Collections.Generic.List<UserBoardTileRevision>();
                if (this.Instance == null)
                    return result;

                foreach (IDomainElementRevision instance in from p in this.Instance.DomainElements
                              where p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile"
                              select p)
                {
                    result.Add(new UserBoardTileRevision(RiaSession, instance));

                }

                return result;
            }
        }


        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision")]
        public virtual UserBoardRevision UserBoard
        {

            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;

                // Unlike UserBoardRevision.DatabaseUser, the parent is not checked for a wrapper
                // type. Any IDomainElementRevision parent is used directly, and other parents are
                // loaded by Id at their ContextRevisionPointId.
                var elementRevision = owner as IDomainElementRevision;

                if (elementRevision == null)
                {
                    elementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }

                // The parent becomes a UserBoard only when its SubtypeName equals the UserBoard
                // type name. A parent of any other subtype, or a lookup that yields null, gives
                // null, and each match returns a new UserBoardRevision.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard")
                    return new UserBoardRevision(RiaSession, elementRevision);

                return null;

            }
        }
    }
}
#pragma warning restore 1591
