namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using NHibernate;
	using NHibernate.Cfg;
	using NHibernate.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using EntR = Ixtevo.Objectif.Components.EntityComponent.Entities;
	using EntE = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

	/// <summary>
	/// <para>
	/// Revision class representing a Pattern
	/// </para>
	/// </summary>
	[RevisionedEntityType(typeof(EntR.Pattern))]
	public partial class PatternRevision : IElementRevision
	{
#pragma warning disable 0169
		/// <summary>
		/// No code here assigns these fields, so warning 0169 (field never used) is disabled around
		/// them. Each getter below reads the stored value as it was at this revision.
		/// </summary>
		private long _patternRevisionPointId; 
		private long _patternId; 
		private string _rationale; 
		/// <summary>
		/// Nullable foreign key to a stereotype. Null means the pattern has no context stereotype
		/// at this revision. The ContextStereoType getters pass the null on to the query service
		/// unchanged.
		/// </summary>
		protected long? _contextStereoType; 
		private EntE.PatternKind _patternKind; 
		private string _placeholderConfiguration; 
		/// <summary>
		/// Nullable id of the element to open after the pattern is applied. Null means none is set.
		/// </summary>
		protected long? _elementToEditAfterApplyPattern; 
		/// <summary>
		/// Nullable id of the form to open after the pattern is applied. Null means none is set.
		/// </summary>
		protected long? _formToEditAfterApplyPattern; 
		private bool _applyCommandIsTopLevelCommandInContextMenu; 
		private string _applyCommandContextMenuGroupName; 
		private long _applyCommandContextMenuWeight; 
		private string _applyCommandLocalizations; 
		private byte[] _applyCommandIcon; 
		private bool _applyWithoutDialog; 
#pragma warning restore 0169

		#region Simple Attribute getters

		/// <summary>
		/// <para>
		/// Simple attribute PatternRevisionPointId which corresponds to the property PatternRevisionPointId
		/// for an instance of Pattern that in the Revision context may be overwritten by a revision.
		/// </para>
		/// </summary>
		public virtual long PatternRevisionPointId
		{
			get { return _patternRevisionPointId; }
		}

		/// <summary>
		/// <para>
		/// Simple attribute PatternId which corresponds to the property PatternId
		/// for an instance of Pattern that in the Revision context may be overwritten by a revision.
		/// </para>
		/// </summary>
		public virtual long PatternId
		{
			get { return _patternId; }
		}

		/// <summary>
		/// <para>
		/// Simple attribute Rationale which corresponds to the property Rationale
		/// for an instance of Pattern that in the Revision context may be overwritten by a revision.
		/// </para>
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Rationale
		{
			get { return _rationale; }
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to IStereoTypeRevision representing the StereoType of Pattern.
		/// An instance of the entity class Pattern having an AbstractStereoType of type IContextStereoTypeMapping,
		/// may be Typified  by an instance of IStereoTypeRevision.
		/// </para>
		/// </summary>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get 
			{
				// Resolves the stored stereotype id at this object's own ContextRevisionPointId,
				// not at the point where the pattern row was saved. Navigating from one revision
				// object therefore stays at a single point in time.
				return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, this.ContextRevisionPointId); 
			}
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to IStereoTypeRevision representing the StereoType of Pattern.
		/// An instance of the entity class Pattern having an AbstractStereoType of type IContextStereoTypeMapping,
		/// may be Typified  by an instance of IStereoTypeRevision.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
		    // Same lookup as ContextStereoType, but at a revision point the caller chooses. The
		    // stored id and this object's own context point stay unchanged.
		    return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId); 
		}

		#endregion Simple Attribute getters

		#region Many to many subset relationships - Getter

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<IPackageRevision> PatternPackages
#pragma warning restore
		{
		    get
			{			
                    // Owned elements are found by matching their "Owner" column against
                    // _patternId, the pattern's entity id, not its revision-point id. Every
                    // revision of the same pattern therefore sees the same children, as they stood
                    // at the context point.
                    IList<IPackageRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<IPackageRevision> retVal = new List<IPackageRevision>();
                    // The query can return revisions whose kind is Deleted, meaning the child was
                    // removed by that point. They are dropped so callers see only elements that
                    // still exist. With no matches the result is an empty collection, never null.
                    foreach (IPackageRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        // Each returned child is stamped with this pattern's context point before
                        // it is handed out. Navigation from the child then resolves at the same
                        // point in time. This mutates the objects the query returned, and every
                        // owned-collection getter below relies on this same step.
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    // The list is wrapped so callers cannot add or remove entries. The revision
                    // objects inside can still be changed.
                    return new ReadOnlyCollection<IPackageRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternPackages which is a 0..n relationship to IPackageRevision which represents Package.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<IPackageRevision> GetPatternPackages(long contextRevisionPointId)
		{
		    // Unlike the PatternPackages property, this uses the caller's revision point both for
		    // the query and for stamping the children. This object's own ContextRevisionPointId is
		    // left untouched.
		    IList<IPackageRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<IPackageRevision> retVal = new List<IPackageRevision>();
		    foreach (IPackageRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        // The children carry the requested point, not this pattern's own context
                        // point. Later navigation from them continues at the requested point.
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<IPackageRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<ActivityRevision> PatternActivities
#pragma warning restore
		{
		    get
			{			
                    // Same owned-children pattern as PatternPackages, keyed on the "Owner" column
                    // with deleted revisions excluded.
                    IList<ActivityRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<ActivityRevision> retVal = new List<ActivityRevision>();
                    foreach (ActivityRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<ActivityRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternActivities which is a 0..n relationship to ActivityRevision which represents Activity.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<ActivityRevision> GetPatternActivities(long contextRevisionPointId)
		{
		    IList<ActivityRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<ActivityRevision> retVal = new List<ActivityRevision>();
		    foreach (ActivityRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<ActivityRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<DirectoryProductRevision> PatternDirectoryProducts
#pragma warning restore
		{
		    get
			{			
                    IList<DirectoryProductRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<DirectoryProductRevision> retVal = new List<DirectoryProductRevision>();
                    foreach (DirectoryProductRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<DirectoryProductRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternDirectoryProducts which is a 0..n relationship to DirectoryProductRevision which represents DirectoryProduct.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<DirectoryProductRevision> GetPatternDirectoryProducts(long contextRevisionPointId)
		{
		    IList<DirectoryProductRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<DirectoryProductRevision> retVal = new List<DirectoryProductRevision>();
		    foreach (DirectoryProductRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<DirectoryProductRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<FileProductRevision> PatternFileProducts
#pragma warning restore
		{
		    get
			{			
                    IList<FileProductRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<FileProductRevision> retVal = new List<FileProductRevision>();
                    foreach (FileProductRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<FileProductRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternFileProducts which is a 0..n relationship to FileProductRevision which represents FileProduct.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<FileProductRevision> GetPatternFileProducts(long contextRevisionPointId)
		{
		    IList<FileProductRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<FileProductRevision> retVal = new List<FileProductRevision>();
		    foreach (FileProductRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<FileProductRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<DocumentRevision> PatternDocuments
#pragma warning restore
		{
		    get
			{			
                    IList<DocumentRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<DocumentRevision> retVal = new List<DocumentRevision>();
                    foreach (DocumentRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<DocumentRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternDocuments which is a 0..n relationship to DocumentRevision which represents Document.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<DocumentRevision> GetPatternDocuments(long contextRevisionPointId)
		{
		    IList<DocumentRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<DocumentRevision> retVal = new List<DocumentRevision>();
		    foreach (DocumentRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<DocumentRevision>(retVal);
		}

		/// <summary>
		/// Pattern compositions are read through three columns. "Owner" gives the compositions this
		/// pattern owns. "ClientElement" gives those where it is the client
		/// (ChildPatternCompositions). "ServerElement" gives those where it is the server
		/// (ParentPatternCompositions). One composition can show up in more than one of these
		/// collections.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<PatternCompositionRevision> ChildrenPatternCompositions
#pragma warning restore
		{
		    get
			{			
                    // Keyed on "Owner", which is a different relation from
                    // ChildPatternCompositions despite the similar names.
                    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
                    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship ChildrenPatternCompositions which is a 0..n relationship to PatternCompositionRevision which represents PatternComposition.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<PatternCompositionRevision> GetChildrenPatternCompositions(long contextRevisionPointId)
		{
		    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
		    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<IClassRevision> PatternClasses
#pragma warning restore
		{
		    get
			{			
                    IList<IClassRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<IClassRevision> retVal = new List<IClassRevision>();
                    foreach (IClassRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<IClassRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternClasses which is a 0..n relationship to IClassRevision which represents Class.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<IClassRevision> GetPatternClasses(long contextRevisionPointId)
		{
		    IList<IClassRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<IClassRevision> retVal = new List<IClassRevision>();
		    foreach (IClassRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<IClassRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<IUseCaseRevision> PatternUseCases
#pragma warning restore
		{
		    get
			{			
                    IList<IUseCaseRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<IUseCaseRevision> retVal = new List<IUseCaseRevision>();
                    foreach (IUseCaseRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<IUseCaseRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternUseCases which is a 0..n relationship to IUseCaseRevision which represents UseCase.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<IUseCaseRevision> GetPatternUseCases(long contextRevisionPointId)
		{
		    IList<IUseCaseRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<IUseCaseRevision> retVal = new List<IUseCaseRevision>();
		    foreach (IUseCaseRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<IUseCaseRevision>(retVal);
		}

		/// <summary>
		/// The parent is found by the _owner id rather than by a child-column query. The result is
		/// a single package revision resolved at this object's context point.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
#pragma warning disable 1591
		public virtual IPackageRevision ParentAsPackage
#pragma warning restore
		{
			get
			{
                // Unlike the owned collections, this path applies no Deleted filter and stamps no
                // context point on the result.
                return RevisionQueryService.GetInverseMappingRelationshipRevision <IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, this.ContextRevisionPointId);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship ParentAsPackage which is a 1 relationship to IPackageRevision which represents Package.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
		{
		    // Resolves the same _owner id at the caller's revision point.
		    return RevisionQueryService.GetInverseMappingRelationshipRevision <IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
		}

		[Subsets(typeof(IElementRevision), "Servers")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<PatternCompositionRevision> ChildPatternCompositions
#pragma warning restore
		{
		    get
			{			
                    // Selects compositions whose "ClientElement" is this pattern, not its "Owner".
                    // Deleted revisions are excluded.
                    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "ClientElement", _patternId, this.ContextRevisionPointId);
                    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
                    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship ChildPatternCompositions which is a 0..n relationship to PatternCompositionRevision which represents PatternComposition.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<PatternCompositionRevision> GetChildPatternCompositions(long contextRevisionPointId)
		{
		    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "ClientElement", _patternId, contextRevisionPointId);
		    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
		    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<CustomizedViewTypeRevision> PatternCustomizedViewTypes
#pragma warning restore
		{
		    get
			{			
                    IList<CustomizedViewTypeRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<CustomizedViewTypeRevision> retVal = new List<CustomizedViewTypeRevision>();
                    foreach (CustomizedViewTypeRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<CustomizedViewTypeRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternCustomizedViewTypes which is a 0..n relationship to CustomizedViewTypeRevision which represents CustomizedViewType.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<CustomizedViewTypeRevision> GetPatternCustomizedViewTypes(long contextRevisionPointId)
		{
		    IList<CustomizedViewTypeRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<CustomizedViewTypeRevision> retVal = new List<CustomizedViewTypeRevision>();
		    foreach (CustomizedViewTypeRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<CustomizedViewTypeRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "Clients")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<PatternCompositionRevision> ParentPatternCompositions
#pragma warning restore
		{
		    get
			{			
                    // Selects compositions whose "ServerElement" is this pattern. This is the
                    // reverse direction of ChildPatternCompositions.
                    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "ServerElement", _patternId, this.ContextRevisionPointId);
                    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
                    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship ParentPatternCompositions which is a 0..n relationship to PatternCompositionRevision which represents PatternComposition.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<PatternCompositionRevision> GetParentPatternCompositions(long contextRevisionPointId)
		{
		    IList<PatternCompositionRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternCompositionRevision>(_session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", "ServerElement", _patternId, contextRevisionPointId);
		    IList<PatternCompositionRevision> retVal = new List<PatternCompositionRevision>();
		    foreach (PatternCompositionRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<PatternCompositionRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<ElementGroupRevision> PatternElementGroups
#pragma warning restore
		{
		    get
			{			
                    // Owned element groups, keyed on "Owner", with deleted revisions excluded and
                    // children stamped with this context point. The matching method taking a
                    // revision point appears further down.
                    IList<ElementGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ElementGroupRevision>(_session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<ElementGroupRevision> retVal = new List<ElementGroupRevision>();
                    foreach (ElementGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<ElementGroupRevision>(retVal);
		    }
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<QueryInstanceRevision> PatternQueryInstances
#pragma warning restore
		{
		    get
			{			
                    IList<QueryInstanceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<QueryInstanceRevision> retVal = new List<QueryInstanceRevision>();
                    foreach (QueryInstanceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<QueryInstanceRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternQueryInstances which is a 0..n relationship to QueryInstanceRevision which represents QueryInstance.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<QueryInstanceRevision> GetPatternQueryInstances(long contextRevisionPointId)
		{
		    IList<QueryInstanceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<QueryInstanceRevision> retVal = new List<QueryInstanceRevision>();
		    foreach (QueryInstanceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<QueryInstanceRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<IActorRevision> PatternActors
#pragma warning restore
		{
		    get
			{			
                    IList<IActorRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorRevision>(_session, "IActorRevision", "IActorId", "IActorRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<IActorRevision> retVal = new List<IActorRevision>();
                    foreach (IActorRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<IActorRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternActors which is a 0..n relationship to IActorRevision which represents Actor.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<IActorRevision> GetPatternActors(long contextRevisionPointId)
		{
		    IList<IActorRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorRevision>(_session, "IActorRevision", "IActorId", "IActorRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<IActorRevision> retVal = new List<IActorRevision>();
		    foreach (IActorRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<IActorRevision>(retVal);
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternElementGroups which is a 0..n relationship to ElementGroupRevision which represents ElementGroup.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<ElementGroupRevision> GetPatternElementGroups(long contextRevisionPointId)
		{
		    // Counterpart of PatternElementGroups for a caller-chosen revision point.
		    IList<ElementGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ElementGroupRevision>(_session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<ElementGroupRevision> retVal = new List<ElementGroupRevision>();
		    foreach (ElementGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<ElementGroupRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<ProjectGroupRevision> ProjectGroups
#pragma warning restore
		{
		    get
			{			
                    IList<ProjectGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<ProjectGroupRevision> retVal = new List<ProjectGroupRevision>();
                    foreach (ProjectGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<ProjectGroupRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship ProjectGroups which is a 0..n relationship to ProjectGroupRevision which represents ProjectGroup.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupRevision> GetProjectGroups(long contextRevisionPointId)
		{
		    IList<ProjectGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<ProjectGroupRevision> retVal = new List<ProjectGroupRevision>();
		    foreach (ProjectGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<ProjectGroupRevision>(retVal);
		}

		/// <summary>
		/// Stored enum value at this revision. No lookup is made.
		/// </summary>
		public virtual EntE.PatternKind PatternKind
		{
			get { return _patternKind; }
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<ViewGroupRevision> PatternViewGroups
#pragma warning restore
		{
		    get
			{			
                    IList<ViewGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<ViewGroupRevision> retVal = new List<ViewGroupRevision>();
                    foreach (ViewGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<ViewGroupRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternViewGroups which is a 0..n relationship to ViewGroupRevision which represents ViewGroup.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupRevision> GetPatternViewGroups(long contextRevisionPointId)
		{
		    IList<ViewGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<ViewGroupRevision> retVal = new List<ViewGroupRevision>();
		    foreach (ViewGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<ViewGroupRevision>(retVal);
		}

		/// <summary>
		/// Marked as large XML text. It is returned exactly as stored, with no parsing here.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string PlaceholderConfiguration
		{
			get { return _placeholderConfiguration; }
		}

		public virtual IElementRevision ElementToEditAfterApplyPattern
		{
			get 
			{
				// May be any element type, so it is resolved through the generic IElementRevision
				// lookup at this object's context point.
				return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToEditAfterApplyPattern, this.ContextRevisionPointId); 
			}
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to IElementRevision representing the ElementToEditAfterApplyPattern of Pattern.
		/// An instance of the entity class Pattern may reference an instance of IElementRevision.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual IElementRevision GetElementToEditAfterApplyPattern(long contextRevisionPointId)
		{
		    return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToEditAfterApplyPattern, contextRevisionPointId); 
		}

		public virtual FormRevision FormToEditAfterApplyPattern
		{
			get 
			{
				// Resolves the stored form id at this object's context point. Null id handling is
				// left to the query service, as for the other references.
				return RevisionQueryService.GetInverseRelationshipRevision<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "FormRevisionPointId", _formToEditAfterApplyPattern, this.ContextRevisionPointId); 
			}
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to FormRevision representing the FormToEditAfterApplyPattern of Pattern.
		/// An instance of the entity class Pattern may reference an instance of FormRevision.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual FormRevision GetFormToEditAfterApplyPattern(long contextRevisionPointId)
		{
		    return RevisionQueryService.GetInverseRelationshipRevision<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "FormRevisionPointId", _formToEditAfterApplyPattern, contextRevisionPointId); 
		}

		public virtual ReadOnlyCollection<PatternElementConfigurationRevision> PatternElementConfigurations
		{
			get 
			{
				// This relation uses the persistent-relationship query, keyed on the
				// configuration's "Pattern" column. The result is returned as the service gives
				// it: no Deleted filter and no context-point stamping happen in this class.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "Pattern", "PatternElementConfigurationRevisionPointId", _patternId, this.ContextRevisionPointId); 
			}
		}

		/// <summary>
		/// <para>
		/// Many to zero or one subset relationship PatternElementConfigurations which is a 0..n relationship to PatternElementConfigurationRevision which represents PatternElementConfiguration.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<PatternElementConfigurationRevision> GetPatternElementConfigurations(long contextRevisionPointId)
		{
		    // Same query as PatternElementConfigurations, at the caller's revision point.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "Pattern", "PatternElementConfigurationRevisionPointId", _patternId, contextRevisionPointId); 
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<HierarchicalQueryRevision> HierarchicalQueries
#pragma warning restore
		{
		    get
			{			
                    IList<HierarchicalQueryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<HierarchicalQueryRevision> retVal = new List<HierarchicalQueryRevision>();
                    foreach (HierarchicalQueryRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<HierarchicalQueryRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship HierarchicalQueries which is a 0..n relationship to HierarchicalQueryRevision which represents HierarchicalQuery.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<HierarchicalQueryRevision> GetHierarchicalQueries(long contextRevisionPointId)
		{
		    IList<HierarchicalQueryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<HierarchicalQueryRevision> retVal = new List<HierarchicalQueryRevision>();
		    foreach (HierarchicalQueryRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<HierarchicalQueryRevision>(retVal);
		}

		/// <summary>
		/// Returns the raw stored id without any query, so it costs no database round trip. Null
		/// means no stereotype is set.
		/// </summary>
		public virtual long? GetContextStereoTypeId()
		{
			return _contextStereoType;
		}

		/// <summary>
		/// Raw stored id, with no lookup. Null means no element is set.
		/// </summary>
		public virtual long? GetElementToEditAfterApplyPatternId()
		{
			return _elementToEditAfterApplyPattern;
		}

		/// <summary>
		/// Raw stored id, with no lookup. Null means no form is set.
		/// </summary>
		public virtual long? GetFormToEditAfterApplyPatternId()
		{
			return _formToEditAfterApplyPattern;
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<ModelActivityRevision> PatternModelActivities
#pragma warning restore
		{
		    get
			{			
                    IList<ModelActivityRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<ModelActivityRevision> retVal = new List<ModelActivityRevision>();
                    foreach (ModelActivityRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<ModelActivityRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship PatternModelActivities which is a 0..n relationship to ModelActivityRevision which represents ModelActivity.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityRevision> GetPatternModelActivities(long contextRevisionPointId)
		{
		    IList<ModelActivityRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<ModelActivityRevision> retVal = new List<ModelActivityRevision>();
		    foreach (ModelActivityRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<ModelActivityRevision>(retVal);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<IStateMachineRevision> PatternStateMachines
#pragma warning restore
		{
		    get
			{			
                    IList<IStateMachineRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<IStateMachineRevision> retVal = new List<IStateMachineRevision>();
                    foreach (IStateMachineRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<IStateMachineRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// May be the Owner of StateMachines.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<IStateMachineRevision> GetPatternStateMachines(long contextRevisionPointId)
		{
		    IList<IStateMachineRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<IStateMachineRevision> retVal = new List<IStateMachineRevision>();
		    foreach (IStateMachineRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<IStateMachineRevision>(retVal);
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to IStereoTypeRevision representing the StereoType of Pattern.
		/// </para>
		/// <para>
		/// This returns the revision of the entity at the current context revision point, using the given entity revision cache.
		/// </para>
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
            // Same stereotype lookup at this object's context point, but passes the caller's cache
            // to the query service. Callers resolving many revisions can share that cache.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to IElementRevision representing the ElementToEditAfterApplyPattern of Pattern.
		/// An instance of the entity class Pattern may reference an instance of IElementRevision.
		/// </para>
		/// <para>
		/// This returns the revision of the entity at the current context revision point, using the given entity revision cache.
		/// </para>
		/// </summary>
		public virtual IElementRevision GetElementToEditAfterApplyPattern(IEntityRevisionCache entityRevisionCache)
		{
            // Cached variant of ElementToEditAfterApplyPattern at this object's context point.
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _elementToEditAfterApplyPattern, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// <para>
		/// 0..1 inverse relationship navigation property to FormRevision representing the FormToEditAfterApplyPattern of Pattern.
		/// An instance of the entity class Pattern may reference an instance of FormRevision.
		/// </para>
		/// <para>
		/// This returns the revision of the entity at the current context revision point, using the given entity revision cache.
		/// </para>
		/// </summary>
		public virtual FormRevision GetFormToEditAfterApplyPattern(IEntityRevisionCache entityRevisionCache)
		{
            // Cached variant of FormToEditAfterApplyPattern at this object's context point.
            return RevisionQueryService.GetInverseRelationshipRevision<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "FormRevisionPointId", _formToEditAfterApplyPattern, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// <para>
		/// Many to zero or one subset relationship PatternElementConfigurations which is a 0..n relationship to PatternElementConfigurationRevision which represents PatternElementConfiguration.
		/// </para>
		/// <para>
		/// This returns the revisions at the current context revision point, using the given entity revision cache.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<PatternElementConfigurationRevision> GetPatternElementConfigurations(IEntityRevisionCache entityRevisionCache)
		{
		    // Cached variant of PatternElementConfigurations. Like the uncached form, it applies
		    // no Deleted filter here.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "Pattern", "PatternElementConfigurationRevisionPointId", _patternId, this.ContextRevisionPointId, entityRevisionCache); 
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
#pragma warning disable 1591
		public virtual ReadOnlyCollection<MultiReviewRevision> MultiReviews
#pragma warning restore
		{
		    get
			{			
                    IList<MultiReviewRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewRevision>(_session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", "Owner", _patternId, this.ContextRevisionPointId);
                    IList<MultiReviewRevision> retVal = new List<MultiReviewRevision>();
                    foreach (MultiReviewRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        revision.ContextRevisionPointId = this.ContextRevisionPointId;
                        retVal.Add(revision);
                    }
                    return new ReadOnlyCollection<MultiReviewRevision>(retVal);
		    }
		}

		/// <summary>
		/// <para>
		/// Many to one subset relationship MultiReviews which is a 0..n relationship to MultiReviewRevision which represents MultiReview.
		/// </para>
		/// <para>
		/// This returns the revision of the entity specified with the contextRevisionPointId.
		/// </para>
		/// </summary>
		public virtual ReadOnlyCollection<MultiReviewRevision> GetMultiReviews(long contextRevisionPointId)
		{
		    IList<MultiReviewRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewRevision>(_session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", "Owner", _patternId, contextRevisionPointId);
		    IList<MultiReviewRevision> retVal = new List<MultiReviewRevision>();
		    foreach (MultiReviewRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
		    {
                        revision.ContextRevisionPointId = contextRevisionPointId;
		                retVal.Add(revision);
		    }
		    return new ReadOnlyCollection<MultiReviewRevision>(retVal);
		}

		public virtual bool ApplyCommandIsTopLevelCommandInContextMenu
		{
			get { return _applyCommandIsTopLevelCommandInContextMenu; }
		}

		public virtual string ApplyCommandContextMenuGroupName
		{
			get { return _applyCommandContextMenuGroupName; }
		}

		/// <summary>
		/// Stored weight, returned as is. No range is enforced in this class.
		/// </summary>
		public virtual long ApplyCommandContextMenuWeight
		{
			get { return _applyCommandContextMenuWeight; }
		}

		/// <summary>
		/// Marked as large XML text and returned unparsed.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string ApplyCommandLocalizations
		{
			get { return _applyCommandLocalizations; }
		}

		/// <summary>
		/// Raw icon bytes as stored, possibly null. The returned array is the field itself, so
		/// changing it changes this object's value.
		/// </summary>
		[ByteArrayFormat("Icon")]
		public virtual byte[] ApplyCommandIcon
		{
			get { return _applyCommandIcon; }
		}

		public virtual bool ApplyWithoutDialog
		{
			get { return _applyWithoutDialog; }
		}

		#endregion Many to many subset relationships - Getter
	}
#pragma warning restore
}
