/*
 * Presents a revision of a diagram edge as a package import link, wrapping an
 * IAbstractDiagramEdgeRevision together with the RiaSession it was read in. Simple members such as
 * Id, Name, StereoType and AllProperties read straight from the wrapped instance. Each navigation
 * property follows the same path: it reads a reference from the instance, tries to cast it to the
 * wanted revision interface, and otherwise asks EntityService for that entity by Id and
 * ContextRevisionPointId through the stored session. For node, diagram and shared-part targets, it
 * then checks SubtypeName and wraps a match in a new package revision wrapper, so each call
 * returns a fresh object or null.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink))]
    public class PackageImportLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so the navigation getters can pass it to EntityService.QueryEntity when a
        /// referenced element has to be fetched.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set once by the constructor, which rejects null, so it is non-null for the life of the
        /// object.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 instead of throwing when Instance is null; Version below follows the
                // same rule.
                return Instance != null ? Instance.Id : 0;
            }
        }
        
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0;
            }
        }
        
        /// <summary>
        /// Hands back the wrapped edge revision itself, not this wrapper.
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
                // Unlike Id and Version, this has no null check and relies on the constructor
                // having rejected a null instance; StereoType and AllProperties below do the same.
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
        
        public PackageImportLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are checked before either is stored, so a failed call leaves no
            // partly built object.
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
        
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevision PackageImport
        {
            get
            {
                // The semantic element of the edge is what this link represents; a null reference
                // gives null without any query.
                IElementRevision ValueRef = ( this.Instance?.SemanticElement);
                if ((ValueRef == null))
                {
                    return null;
                }
                // If the semantic element already is an ImportRevision, it is returned as is, with
                // no query and no wrapper.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevision InitialValue = (((object)(ValueRef)) as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevision);
                if ((InitialValue != null))
                {
                    return InitialValue;
                }
                // Otherwise the import is fetched in the same revision context as the reference,
                // using its Id and ContextRevisionPointId; no SubtypeName check is made here, so
                // the result is whatever the query returns.
                return EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1065")]
        [Subsets(typeof(IAbstractDiagramEdgeRevision), "TopmostSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision")]
        public virtual global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision TopmostImportSharedPart
        {
            get
            {
                // Reads the topmost shared part of the edge; null here ends the lookup with null.
                IAbstractSharedEdgePartRevision ValueRef = ( this.Instance?.TopmostSharedPart);
                if ((ValueRef == null))
                {
                    return null;
                }
                IAbstractSharedEdgePartRevision InitialValue = ValueRef;
                if (((InitialValue == null) == (true)))
                {
                    InitialValue = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
                }
                // Only a part whose SubtypeName equals the PackageImportSharedPart name exactly,
                // compared as a case-sensitive string, is wrapped; a shared part of any other
                // subtype gives null rather than an exception.
                if (((InitialValue != null) 
                            && (InitialValue.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")))
                {
                    return new global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision(this.RiaSession, InitialValue);
                }
                return null;
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1065")]
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision PackageDiagram
        {
            get
            {
                // The owner of the edge is taken from Parent, which is expected to be the diagram
                // the link is drawn on.
                IElementRevision ValueRef = ( this.Instance?.Parent);
                if ((ValueRef == null))
                {
                    return null;
                }
                // If the parent object does not implement IAbstractDiagramRevision, it is loaded
                // by Id in its revision context instead.
                IAbstractDiagramRevision InitialValue = (((object)(ValueRef)) as IAbstractDiagramRevision);
                if ((InitialValue == null))
                {
                    InitialValue = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
                }
                // For example, a parent diagram whose SubtypeName names another diagram kind fails
                // this test, and the property returns null even though a parent exists.
                if (((InitialValue != null) 
                            && (InitialValue.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")))
                {
                    // A new PackageDiagramRevision is built on every read, so two reads give two
                    // distinct wrappers over the same diagram revision.
                    return new global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision(this.RiaSession, InitialValue);
                }
                return null;
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1065")]
        public virtual global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision CommonPackageNode
        {
            get
            {
                // Resolves the node that the edge reports as its common element, using the same
                // cast, query and subtype steps as SourceNode and TargetNode.
                IDiagramElementRevision ValueRef = ( this.Instance?.CommonElement);
                if ((ValueRef == null))
                {
                    return null;
                }
                IAbstractDiagramNodeRevision InitialValue = (((object)(ValueRef)) as IAbstractDiagramNodeRevision);
                if ((InitialValue == null))
                {
                    // Reached only when the common element is not already a node revision; the
                    // query may still return null, which then falls through to the null result.
                    InitialValue = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
                }
                if (((InitialValue != null) 
                            && (InitialValue.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")))
                {
                    return new global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision(this.RiaSession, InitialValue);
                }
                return null;
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1065")]
        public virtual global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision SourceNode
        {
            get
            {
                // Source end of the link; the resolution below matches CommonPackageNode step for
                // step.
                IDiagramElementRevision ValueRef = ( this.Instance?.Source);
                if ((ValueRef == null))
                {
                    return null;
                }
                IAbstractDiagramNodeRevision InitialValue = (((object)(ValueRef)) as IAbstractDiagramNodeRevision);
                if ((InitialValue == null))
                {
                    InitialValue = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
                }
                // An end attached to a node whose SubtypeName is not PackageNode yields null, so
                // callers must handle null even when the edge has a source.
                if (((InitialValue != null) 
                            && (InitialValue.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")))
                {
                    return new global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision(this.RiaSession, InitialValue);
                }
                return null;
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1065")]
        public virtual global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision TargetNode
        {
            get
            {
                // Target end of the link, resolved the same way as SourceNode.
                IDiagramElementRevision ValueRef = ( this.Instance?.Target);
                if ((ValueRef == null))
                {
                    return null;
                }
                IAbstractDiagramNodeRevision InitialValue = (((object)(ValueRef)) as IAbstractDiagramNodeRevision);
                if ((InitialValue == null))
                {
                    InitialValue = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, ValueRef.Id, ValueRef.ContextRevisionPointId);
                }
                // The same exact PackageNode subtype test applies, so a target of any other node
                // subtype gives null.
                if (((InitialValue != null) 
                            && (InitialValue.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")))
                {
                    return new global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision(this.RiaSession, InitialValue);
                }
                return null;
            }
        }
    }
}
