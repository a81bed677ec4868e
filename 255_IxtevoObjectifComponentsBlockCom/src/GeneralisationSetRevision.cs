/*
 * Presents one domain element revision as a read-only, typed view of a generalisation set, holding
 * the session and wrapped revision given to its constructor. Scalar getters look up a named entry
 * in the instance's DomainElementProperties on each read and fall back to a default when that
 * entry is absent or empty. Collection and owner getters walk the instance's diagram elements,
 * clients and parent, keeping only items whose subtype name equals a fixed full type name. Each
 * kept item is wrapped in a new revision object that shares the same session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    
    
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GeneralisationSet))]
    public class GeneralisationSetRevision : AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Shared with every wrapper built below and passed to EntityService when the parent must
        /// be fetched.
        /// </summary>
        protected RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// Set only by the constructor, which rejects null; every getter reads through it on
        /// demand.
        /// </summary>
        public IDomainElementRevision Instance {
            get;
            private set;
        }
        
        [DomainElementInstanceProperty()]
        public Int64 Id {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return 0;
            }
        }
        
        [DomainElementInstanceProperty()]
        public Int64 Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return 0;
            }
        }
        
        public override object GetInstance() {
            return this.Instance;
        }
        
        [DomainElementInstanceProperty()]
        public string Name {
            get {
                return this.Instance.Name;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// A null session or instance throws ArgumentNullException before either property is
        /// assigned.
        /// </summary>
        public GeneralisationSetRevision(RiaSession session, IDomainElementRevision instance) {
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        [DomainElementProperty()]
        public bool IsCoverageComplete {
            get {
                bool value = false;
                // Takes the first property named exactly IsCoverageComplete; when it is absent or
                // its ValueAsBool is null the result stays false, so an unset flag and an explicit
                // false look the same. For example, a stored true gives true, and a stored null
                // gives false.
                IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => (p.PropertyName == "IsCoverageComplete"));
                if ((prop != null)) {
                    if (prop.ValueAsBool.HasValue) {
                        value = prop.ValueAsBool.Value;
                    }
                }
                return value;
            }
        }
        
        [DomainElementProperty()]
        public bool IsOverlapping {
            get {
                bool value = false;
                // Uses the same lookup and default as IsCoverageComplete, keyed on the name
                // IsOverlapping.
                IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => (p.PropertyName == "IsOverlapping"));
                if ((prop != null)) {
                    if (prop.ValueAsBool.HasValue) {
                        value = prop.ValueAsBool.Value;
                    }
                }
                return value;
            }
        }
        
        [DomainElementProperty()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description {
            get {
                // Starts from an empty string so callers never get null: a missing Description
                // entry and a null RTF value both return "", and otherwise the stored RTF text is
                // returned unchanged.
                string value = "";
                IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => (p.PropertyName == "Description"));
                if (((prop != null) 
                            && (prop.ValueAsRtf != null))) {
                    value = prop.ValueAsRtf;
                }
                return value;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationSetNodeRevision")]
        public virtual System.Collections.Generic.IList<GeneralisationSetNodeRevision> GeneralisationSetNodes {
            get {
                // Built anew on each read, so edits to the returned list are not written back, and
                // no matches gives an empty list.
                IList<GeneralisationSetNodeRevision> list = new List<GeneralisationSetNodeRevision>();
                if ((this.Instance == null)) {
                    return list;
                }
                // OfType drops diagram elements that are not node revisions before the subtype
                // test, so edges or other element kinds are skipped rather than causing a cast
                // failure.
                foreach (IAbstractDiagramNodeRevision e in (from p in this.Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                            where (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")
                            select p)) {
                    list.Add(new GeneralisationSetNodeRevision(this.RiaSession, e));
                }
                return list;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual BlockRevision Block {
            get {
                // Resolves the owning block from Parent, using it as is when it already implements
                // IDomainElementRevision and otherwise reloading it by Id at its
                // ContextRevisionPointId; a parent with any other subtype name, or a null lookup
                // result, yields null.
                IElementRevision element = this.Instance?.Parent;
                if ((element == null)) {
                    return null;
                }
                IDomainElementRevision revision = (element as IDomainElementRevision);
                if ((revision == null)) {
                    revision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (((revision != null) 
                            && (revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))) {
                    return new BlockRevision(this.RiaSession, revision);
                }
                return null;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipRevision> SubBlocks {
            get {
                // Collects GeneralisationRelationship dependencies from the instance's Clients; as
                // with the nodes, OfType skips clients that are not dependency revisions, and each
                // read returns a new list.
                IList<GeneralisationRelationshipRevision> list = new List<GeneralisationRelationshipRevision>();
                if ((this.Instance == null)) {
                    return list;
                }
                foreach (IDomainDependencyRevision e in (from p in this.Instance.Clients.OfType<IDomainDependencyRevision>()
                            where (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")
                            select p)) {
                    list.Add(new GeneralisationRelationshipRevision(this.RiaSession, e));
                }
                return list;
            }
        }
    }
}
