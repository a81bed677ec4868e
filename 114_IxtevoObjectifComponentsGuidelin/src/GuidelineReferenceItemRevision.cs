using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    #region GuidelineReferenceItem
    /// <summary>
    /// 
    /// <para>AbstractDomainEntityWrapper of DomainElement 'GuidelineReferenceItem' (ID: 1832465).</para>
    /// 
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem))]
    public  class  GuidelineReferenceItemRevision 
    : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Self reference to RiaSession to be used for entity manipulations.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Real DomainElement type: DependsRelationship
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        /// <summary>
        /// 
        /// <para>Element.Id(); $element->Id()</para>
        /// 
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { 
        // A missing instance reads as Id 0 rather than throwing, so callers can probe the wrapper
        // without a null check.
        if ((this.Instance != null))
        {
        // Id comes straight from the wrapped dependency revision; the wrapper keeps no copy of its
        // own.
        return (this.Instance).Id;
        }
        else
        {
        return 0;
        }
        } }

        /// <summary>
        /// 
        /// <para>Element.Version(); $element->Version()</para>
        /// 
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { 
        // Like Id, Version falls back to 0 when there is no instance, so 0 doubles as "no
        // version".
        if ((this.Instance != null))
        {
        return (this.Instance).Version;
        }
        else
        {
        return 0;
        }
        } }
        /// <summary>
        /// 
        /// <para>AbstractDomainWrapper.GetInstance();</para>
        /// 
        /// </summary>
        public override object GetInstance() { 
        // Hands back the wrapped dependency revision itself, the same object that Id, Name and the
        // navigation properties read from.
        return this.Instance;
        }

/// <summary>
	///
	/// <para>Element.Name(); $element->Name()</para>
	///
	/// </summary>
	[DomainElementInstanceProperty]
	public string Name { get { 
	// Unlike Id and Version, this has no null guard and throws if Instance is null.
	return (this.Instance).Name;
	} }

    /// <summary>
    /// 
    /// <para>Element.StereoType(); $element->StereoType()</para>
    /// 
    /// </summary>
    [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType { get { 
	// Also unguarded: it reads the stereotype of the wrapped revision directly and throws if
	// Instance is null.
	return (this.Instance).StereoType;
	} }

    /// <summary>
    /// 
    /// <para>Element.AllProperties(); $element->AllProperties()</para>
    /// 
    /// </summary>
    [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties { get { 
	// Unguarded as well; returns the read-only collection that the instance exposes.
	return (this.Instance).AllProperties;
	} }
    /// <summary>
    /// 
    /// <para>AbstractDomainEntityWrapperRevision(RiaSession session, IDomainEntityRevision instance)</para><para>Constructor initializes the DomainEntityWrapper for Entity Revision navigation. RiaSession and instance must not be null for successful creation of the wrapper.</para>
    /// 
    /// </summary>
    /// <param name="session">RiaSession (must not be null)</param>
    /// <param name="instance">IDomainEntityRevision (must not be null)</param>
    /// <exception cref="ArgumentNullException"/>
    public GuidelineReferenceItemRevision(RiaSession session, IDomainDependencyRevision instance)
    {
        // Both checks run before any field is set, so a half-built wrapper never exists.
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (instance == null)
        {
            throw new ArgumentNullException("instance");
        }

        // The session is kept for the later lookups in ParentChapter, Chapter and Element, which
        // pass it to EntityService.
        this.RiaSession = session;
        this.Instance = instance;
    }

	/// <summary>
	/// 
	/// <para>ParentChapter is relationship instance(s) of role 'Owner' (based on its general type) in relationship type 'GuidelineChapterHasItsItems' (ID: 1876608) based on the cardinality.</para><para>The relationship GuidelineChapterHasItsItems() goes from DomainElement 'GuidelineChapter' (ID: 1832420) to DomainElement 'GuidelineReferenceItem' (ID: 1832465)</para><para>LocalizedNameOnRelationship: Owner</para>
	/// 
	/// </summary>
	[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision")]
	public virtual GuidelineChapterRevision ParentChapter { get { 
	// The null-conditional yields null when Instance is missing, so this path returns null instead
	// of throwing.
	var dependent  = this.Instance?.Parent ;
	if (dependent == null) return null;
	// If the parent is not already a domain element revision, it is fetched again by id at its own
	// context revision point so the version stays consistent.
	var domainDependant = dependent as IDomainElementRevision;
	if (domainDependant == null)
	{
	// The query may also return null; that case is handled by the check below.
	domainDependant = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, dependent.Id, dependent.ContextRevisionPointId);
	}
        // The result is wrapped only when the subtype name matches GuidelineChapter exactly; any
        // other subtype gives null, not an exception.
        return (domainDependant == null || domainDependant.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ?  null
	: new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision(RiaSession, domainDependant));
	} }

	/// <summary>
	/// 
	/// <para>Chapter is relationship instance(s) of role 'ClientElement' (based on its general type) in relationship type 'GuidelineChapterHasItsItems' (ID: 1876608) based on the cardinality.</para><para>The GuidelineChapterHasItsItems relationship goes from DomainElement 'GuidelineChapter' (ID: 1832420) to the DomainElement 'GuidelineReferenceItem' (ID: 1832465)</para><para>GuidelineChapterHasItsItems is relationship instance(s) <a href="GuidelineChapter___GuidelineWrapperModel-MetaInfo/GuidelineChapterRevision-Centric-Direction.jpg">
	/// <img src="GuidelineChapter___GuidelineWrapperModel-MetaInfo/GuidelineChapterRevision-Centric-Direction.jpg" width="152" height="152"/></a>LocalizedNameOnRelationship: Chapter</para>
	/// 
	/// </summary>
	[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision")]
	public virtual GuidelineChapterRevision Chapter { get { 
	// Unlike ParentChapter, Instance is dereferenced without a null guard, so a missing instance
	// throws here.
	var dependent  = ((this.Instance)).ClientElement ;
	if (dependent == null) return null;
	var domainDependant = dependent as IDomainElementRevision;
	if (domainDependant == null)
	{
	// The lookup uses the client's own ContextRevisionPointId, so the chapter is read at the same
	// point in history as the link.
	domainDependant = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, dependent.Id, dependent.ContextRevisionPointId);
	}
        // The same exact-subtype rule applies: a client of any other kind is treated as no
        // chapter.
        return (domainDependant == null || domainDependant.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ?  null
	: new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision(RiaSession, domainDependant));
	} }

	/// <summary>
	/// 
	/// <para>Element is relationship instance(s) of role 'ServerElement' (based on its general type) in relationship type 'GuidelineChapterHasItsItems' (ID: 1876608) based on the cardinality.</para><para>The GuidelineChapterHasItsItems relationship goes from DomainElement 'GuidelineChapter' (ID: 1832420) to the DomainElement 'GuidelineReferenceItem' (ID: 1832465)</para><para>GuidelineChapterHasItsItems is relationship instance(s) <a href="GuidelineChapter___GuidelineWrapperModel-MetaInfo/GuidelineReferenceItemRevision-Centric-Direction.jpg">
	/// <img src="GuidelineChapter___GuidelineWrapperModel-MetaInfo/GuidelineReferenceItemRevision-Centric-Direction.jpg" width="152" height="152"/></a>LocalizedNameOnRelationship: Element</para>
	/// 
	/// </summary>
	[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ServerElement")]
	public virtual IElementRevision Element { get { 
	// The server side is returned as a plain element revision, not a typed wrapper, because it can
	// be any element.
	var entity  = ((this.Instance)).ServerElement ;
	if (entity == null) return null;
	if (entity is IElementRevision domainElement)
	{
        return domainElement;
	}

	// This is reached only when the server element is not already an element revision; a failed
	// lookup passes through as null.
	return EntityService.QueryEntity<IElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
	} }
    }
    #endregion //GuidelineReferenceItem
}
