/*
 * Wraps one domain-element revision of subtype PortPart and exposes its name, stereotype,
 * properties, RTF description and typed links to related revisions. The constructor stores the
 * session and a non-null element revision. Each navigation getter follows one link on that
 * revision: its diagram elements, its referenced element or its parent. It confirms the target's
 * SubtypeName by exact full-name comparison and wraps the target with the same session. A target
 * that is not already of the needed revision interface is reloaded through EntityService by Id and
 * ContextRevisionPointId. PortPartNodes goes from the part to its diagram nodes, while
 * PortPartNodeRevision.PortPart goes from a node back to its semantic element.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PortPart))]
    public class PortPartRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only in the constructor, which refuses null. Name, StereoType, AllProperties and
        /// Description can therefore read it directly.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Reports 0 when no instance is present; Version below follows the same rule.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }
        
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                // Starts from the empty string so the getter does not return null. The value stays
                // empty when no property named "Description" exists or when that property's RTF
                // value is null.
                var toReturn = string.Empty;
                
                // FirstOrDefault takes the first property with this name, so any later property
                // with the same name is ignored.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                
                if (property != null && property.ValueAsRtf != null)
                {
                    toReturn = property.ValueAsRtf;
                }
                
                return toReturn;
            }
        }
        public
        PortPartRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;            
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartNodeRevision")]
        public virtual IList<PortPartNodeRevision> PortPartNodes
        {
            get
            {
                // A new list is built on each read and is empty, not null, when the part has no
                // matching nodes.
                IList<PortPartNodeRevision> toReturn = new List<PortPartNodeRevision>();

                if (Instance == null)
                {
                    return toReturn; 
                }
                
                // OfType drops diagram elements that are not node revisions before the subtype
                // check. Other diagram elements therefore never reach the PortPartNodeRevision
                // constructor.
                var children = Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                    .Where(p => p.SubtypeName == typeof(PortPartNode).FullName);
                
                foreach (var child in children)
                {
                    toReturn.Add(new PortPartNodeRevision(RiaSession, child)); 
                }
                
                return toReturn;
            }
        }
        
        [Subsets(typeof(IElementRevision), "ReferencedElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
        public virtual PortRevision Port
        {
            // Follows the referenced element and returns it as a PortRevision only when its
            // subtype is exactly Port. Otherwise it returns null.
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.ReferencedElement;

                    if (ownerEl != null)
                    {
                        var owner = ownerEl as IDomainElementRevision;
                        
                        if (owner == null)
                        {
                            // Reloads the referenced element in the same revision context when it
                            // is exposed only as IElementRevision. A null result gives null.
                            owner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        if (owner != null && owner.SubtypeName == typeof(Port).FullName)
                        {
                            return new PortRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        [Subsets(typeof(IElementRevision), "Owner", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual BlockAggregationRevision BlockAggregation
        {
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.Parent;

                    if (ownerEl != null)
                    {
                        // The parent is read here as a dependency revision, not as an element
                        // revision, and a match is wrapped as BlockAggregationRevision.
                        var owner = ownerEl as IDomainDependencyRevision;
                        
                        if (owner == null)
                        {
                            owner = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        if (owner != null && owner.SubtypeName == typeof(BlockAggregation).FullName)
                        {
                            return new BlockAggregationRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        /// <summary>
        /// BlockAggregation and ReferenceProperty both read Parent but need different subtype
        /// names, so at most one of them returns non-null for a given part.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual ReferencePropertyRevision ReferenceProperty
        {
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.Parent;

                    if (ownerEl != null)
                    {
                        var owner = ownerEl as IDomainElementRevision;
                        
                        if (owner == null)
                        {
                            owner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        // Exact full-name match: a parent of subtype BlockAggregation, or of any
                        // other subtype, yields null here.
                        if (owner != null && owner.SubtypeName == typeof(ReferenceProperty).FullName)
                        {
                            return new ReferencePropertyRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        
    }
}
