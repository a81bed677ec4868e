using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    #region CustomElementRevision

    /// <summary> Revision access version of <see cref="CustomElement"/>. 
    /// </summary>
    [DomainEntityWrapperRevision(typeof(EntityRevisions.IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(CustomElement))]
    public class CustomElementRevision : AbstractDomainEntityWrapperRevision
    {
        #region properties
        ///<summary> RiaSession object </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary> Gets wrapped instance of the <see cref="CustomElement"/>. <para></para>
        /// </summary>
        public EntityRevisions.IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Element Id
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            // An unbound wrapper reports Id 0 instead of throwing; Name, StereoType and
            // AllProperties have no such guard and throw on a null Instance.
            get { return ((Instance!=null) ? Instance.Id : 0); }
        }

        /// <summary>
        /// Element version number
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get { return ((Instance!=null) ? Instance.Version : 0); }
        }

        /// <summary> Interface method for getting the wrapped instance of the <see cref="CustomElement"/> polymorphically using the <see cref="IDomainEntityWrapperRevision"/> interface. <para></para>
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Element Name
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get { return Instance.Name; }
        }

        /// <summary>
        /// Element stereotype
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "StereoType")]
        public EntityRevisions.IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// All element properties
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<EntityRevisions.IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Both arguments are required, so after construction Instance is never null unless a
        /// subclass changes it.
        /// </summary>
        public CustomElementRevision(RiaSession session, EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }
        #endregion

        #region properties

        /// <summary>
        /// Description of the element (RTF)
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string result = "";
                // Only the first property named "Description" is used; a missing property or a
                // null RTF value gives an empty string, never null.
                var prop = Instance.DomainElementProperties.FirstOrDefault((EntityRevisions.IDomainElementPropertyRevision p) => p.PropertyName == "Description");
                if (prop != null)
                {
                    if (prop.ValueAsRtf != null)
                        result = prop.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Name of the tag
        /// </summary>
        [DomainElementProperty]
        public string TagName
        {
            get
            {
                string result = "";
                // As with Description, a missing TagName or a null string value gives an empty
                // string.
                var prop = Instance.DomainElementProperties.FirstOrDefault((EntityRevisions.IDomainElementPropertyRevision p) => p.PropertyName == "TagName");
                if (prop != null)
                {
                    if (prop.ValueAsString != null)
                        result = prop.ValueAsString;
                }
                return result;
            }
        }
        #endregion

        #region associations

        /// <summary>
        /// Custom element is contained in the block
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual BlockRevision Block
        {
            get
            {
                // The owner may come back as a base element revision; when it is not already a
                // domain element revision, it is reloaded by Id at the owner's own revision point
                // so the result matches that point in time.
                var parent = Instance?.Parent;
                if (parent == null)
                    return null;

                var element = parent as EntityRevisions.IDomainElementRevision;
                if (element == null)
                    element = EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);

                // An owner that is not a Block, or a failed reload, gives null instead of a
                // wrongly typed wrapper.
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new BlockRevision(RiaSession, element);
                }
                return null;
            }
        }

        /// <summary>
        /// Source Code file of the custom element
        /// </summary>
        [DomainElementProperty(typeof(EntityRevisions.IDomainElementPropertyRevision))]

        public virtual EntityRevisions.FileProductRevision SourceCode
        {
            get
            {
                if (Instance == null) return null;
                EntityRevisions.FileProductRevision result;
                // A missing property, a null reference or a reference of another type all end up
                // as null.
                var propr0 = Instance.GetDomainProperty("SourceCode")?.ValueAsReference as EntityRevisions.FileProductRevision;
                if (propr0 == null)
                    result = null;
                else
                    result = propr0;

                return result;
            }
        }
        #endregion
    }
    #endregion

    #region CustomElementRevisionExtension

    /// <summary>
    /// Extension methods to the <see cref="CustomElement"/> domain entity wrapper
    /// to access revisions of the same CustomElement element.
    /// </summary>
    public static class CustomElementRevisionExtension
    {
        /// <summary>
        /// Gets revision of <see cref="CustomElement"/> domain entity wrapper by revision point. <para></para>
        /// </summary>
        /// <returns> Revision by revision point or NULL, if element does not exist at given revision point time. </returns>
        /// <param name="wrapper"> domain entity wrapper instance </param>
        /// <param name="session"> RiaSession object </param>
        /// <param name="revisionPointId"> identifier of revision point for filtering </param>
        public static CustomElementRevision GetRevisionByRevisionPointId(this CustomElement wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is treated as "no revision point" and rejected.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only the exact CustomElement subtype name is wrapped; other subtypes give null.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")
            {
                return new CustomElementRevision(session, element);
            }
            return null;
        }

        /// <summary>
        /// Gets list of revisions of <see cref="CustomElement"/> domain entity wrapper between given datetimes. <para></para>
        /// </summary>
        /// <returns>List of element revisions</returns>
        /// <param name="wrapper"> domain entity wrapper instance </param>
        /// <param name="session"> RiaSession object </param>
        /// <param name="startRevisionTime"> Start time of revision filtering range </param>
        /// <param name="endRevisionTime"> End time of revision filtering range </param>
        public static IList<CustomElementRevision> GetRevisionsByRevisionTime(this CustomElement wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<CustomElementRevision> revisions = new List<CustomElementRevision>();

            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Entries whose subtype name differs are left out, so the list may be empty.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((EntityRevisions.IDomainElementRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement"))
                revisions.Add(new CustomElementRevision(session, element));

            return revisions;
        }
    }
    #endregion

    #region CustomElementsRevisionHistoryAccess

    /// <summary>
    /// Extension methods to the <see cref="CustomElement"/> domain entity wrapper
    /// to access history revisions of the same CustomElement.
    /// </summary>
    public static class CustomElementHistoryExtension
    {
        /// <summary>
        /// Gets list of revisions of <see cref="CustomElementRevision"/> domain entity wrapper between given datetimes. <para></para>
        /// </summary>
        /// <returns>List of element revisions</returns>
        /// <param name="wrapper"> domain entity wrapper instance </param>
        /// <param name="session"> RiaSession object </param>
        /// <param name="startRevisionTime"> Start time of revision filtering range </param>
        /// <param name="endRevisionTime"> End time of revision filtering range </param>
        public static IList<CustomElementRevision> GetRevisionsByRevisionTime(this CustomElementRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            // This overload lets a revision wrapper query the history of its own element. A
            // revision wrapper made by the constructor always has an Instance, so the empty-list
            // branch below applies only if a subclass leaves Instance null.
            IList<CustomElementRevision> revisions = new List<CustomElementRevision>();

            if (wrapper.Instance == null)
            {
                return revisions;
            }

            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((EntityRevisions.IDomainElementRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement"))
                revisions.Add(new CustomElementRevision(session, element));

            return revisions;
        }
    }
    #endregion

    #region BlockDiagramRegionRevision

    /// <summary> Revision access version of <see cref="BlockDiagramRegion"/>. 
    /// Blocks' diagram region
    /// </summary>
    [DomainEntityWrapperRevision(typeof(EntityRevisions.IAbstractDiagramRegionRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockDiagramRegion))]
    public class BlockDiagramRegionRevision : AbstractDomainEntityWrapperRevision
    {
        #region properties
        ///<summary> RiaSession object </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary> Gets wrapped instance of the <see cref="BlockDiagramRegion"/>. <para></para>
        /// </summary>
        public EntityRevisions.IAbstractDiagramRegionRevision Instance { get; private set; }

        /// <summary>
        /// Element Id
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            // An unbound wrapper reports Id 0; Name, StereoType and AllProperties throw instead.
            get { return ((Instance!=null) ? Instance.Id : 0); }
        }

        /// <summary>
        /// Element version number
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get { return ((Instance!=null) ? Instance.Version : 0); }
        }

        /// <summary> Interface method for getting the wrapped instance of the <see cref="BlockDiagramRegion"/> polymorphically using the <see cref="IDomainEntityWrapperRevision"/> interface. <para></para>
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Element Name
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get { return Instance.Name; }
        }

        /// <summary>
        /// Element stereotype
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "StereoType")]
        public EntityRevisions.IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// All element properties
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<EntityRevisions.IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        #endregion

        #region constructor
        public BlockDiagramRegionRevision(RiaSession session, EntityRevisions.IAbstractDiagramRegionRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }
        #endregion

        #region associations

        /// <summary>
        /// Blocks' diagram regions contain block diagram lanes
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneRevision")]
        public virtual IList<BlockDiagramLaneRevision> BlockDiagramLanes
        {
            get
            {
                IList<BlockDiagramLaneRevision> resultList = new List<BlockDiagramLaneRevision>();
                if (Instance == null) return resultList;
                // Child diagram elements are mixed; only lane revisions of the exact
                // BlockDiagramLane subtype are wrapped. The result is a new list on each call, so
                // changes to it are not stored.
                foreach (var element in Instance.ChildDiagramElements.OfType<EntityRevisions.IAbstractDiagramLaneRevision>().Where((EntityRevisions.IAbstractDiagramLaneRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane"))
                {
                    resultList.Add(new BlockDiagramLaneRevision(RiaSession, element));
                }
                return resultList;
            }
        }

        /// <summary>
        /// Block diagram region is part of the block diagram
        /// </summary>
        [Subsets(typeof(EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual BlockDiagramRevision BlockDiagram
        {
            get
            {
                var parent = Instance?.Parent;
                if (parent == null)
                    return null;

                // When the owner is not already a diagram revision, it is reloaded at the owner's
                // revision point so the diagram matches the same moment in time.
                var element = parent as EntityRevisions.IAbstractDiagramRevision;
                if (element == null)
                    element = EntityService.QueryEntity<EntityRevisions.IAbstractDiagramRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);

                // An owner that is not a BlockDiagram, or a failed reload, gives null.
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return new BlockDiagramRevision(RiaSession, element);
                }
                return null;
            }
        }
        #endregion
    }
    #endregion
}
