// ReSharper disable RedundantUsingDirective
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
// ReSharper restore RedundantUsingDirective

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Revision of the GoalConflictRelationship entity wrapper.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GoalConflictRelationship))]
    public class GoalConflictRelationshipRevision : AbstractDomainEntityWrapperRevision
   {
        /// <summary>
        /// Session used to reload referenced revisions and passed to every wrapper this
        /// relationship creates.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only in the constructor, which throws on null.
        /// </summary>
        public IDomainDependencyRevision Instance {get; private set; }

        /// <summary>
        /// Id and Version return 0 when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
                get 
                {
                        return Instance == null ? 0 : Instance.Id;
                }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
                get 
                {
                        return Instance == null ? 0 : Instance.Version;
                }
        }

        /// <summary>
        /// Returns the underlying dependency revision, unwrapped, to the framework base class.
        /// </summary>
        public override object GetInstance()
        {
                return Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties read Instance directly and pass its values through
        /// without wrapping.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
                get
                {
                     return Instance.Name; 
                }
        }

        [Subsets(typeof(IElementRevision),"StereoType")]
        public IStereoTypeRevision StereoType
        {
                get
                {
                     return Instance.StereoType; 
                }
        }

        [Subsets(typeof(IElementRevision),"AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
                get
                {
                     return Instance.AllProperties; 
                }
        }
        /// <summary>
        /// A null session or instance throws ArgumentNullException; session is checked first, so
        /// when both are null the exception names session.
        /// </summary>
        public GoalConflictRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;
            this.Instance = instance;
        }


        /// <summary>
        /// Lists the goal-conflict links that draw this relationship on diagrams. A new list is
        /// built on each read and is empty, not null, when nothing matches. Example:
        /// DiagramElements holding two GoalConflictLink edges, one edge of another subtype and one
        /// element that is not an edge gives a list of two new GoalConflictLinkRevision objects in
        /// source order.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictLinkRevision")]
        public virtual IList<GoalConflictLinkRevision> GoalConflictLinks
        {
                get 
                {
                                        // Used only in the Debug.Assert message.
                                        const string diagramElementsRelationName = "DiagramElements";
                    IList<GoalConflictLinkRevision> list = new List<GoalConflictLinkRevision> ();            
                    if (Instance == null)
                    {
                        return list;
                    }
                else
                {
                    var children = Instance.DiagramElements;
                    // Debug.Assert is compiled only into debug builds; in other builds a null
                    // DiagramElements goes straight to OfType, which throws ArgumentNullException
                    // on a null source.
                    System.Diagnostics.Debug.Assert(children != null, "Expected that the model element " + Instance + " has the relation " + diagramElementsRelationName);
                    // Keeps only edges whose subtype name is exactly the goal-conflict link entity;
                    // other diagram elements, including other edge kinds, are skipped silently.
                    foreach (var childInstance in from p in children.OfType<IAbstractDiagramEdgeRevision>()
                                                           where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink"
                                                           select p)
                    {
                        list.Add(new GoalConflictLinkRevision(RiaSession, childInstance));
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Resolves the element that owns this relationship through Instance.Parent and wraps it
        /// only when its subtype is Goal. A missing parent gives null with no debug failure. An
        /// owner of another subtype, or one that cannot be loaded as a domain element, triggers
        /// Debug.Fail in debug builds and gives null in release builds.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision Goal
        {
                get 
                {
                                        const string ownerRelationName = "Owner";
                    if (Instance == null)
                    {
                        return null;
                    }

                    var p = Instance.Parent;
                    if (p == null)
                    {
                        return null;
                    }
                    // A parent that does not already have the domain element revision type is
                    // reloaded as one using its Id and ContextRevisionPointId.
                    var owner = p as IDomainElementRevision;
                    if (owner == null)
                    {
                        owner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((owner != null) && (owner.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
                    {
                        return new GoalRevision(RiaSession, owner);
                    }
                    System.Diagnostics.Debug.Fail("Expected that the model element " + Instance + " has the relation " + ownerRelationName + ", possibly because of not loaded");
                    return null;
                }
        }

       /// <summary>
       /// Get from the relation ClientElement of the revision instance, which has the stereotype 'Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal'.
       /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision SourceGoal
        {
                // Reads the dependency's ClientElement under the same rules as Goal: null when it
                // is absent, a new GoalRevision when its subtype is Goal, and otherwise Debug.Fail
                // followed by null.
                get 
                {
                     const string relationName = "ClientElement";
                    if (Instance == null)
                    {
                        return null;
                    }
                    var p = Instance.ClientElement;
                    if (p == null)
                    {
                        return null;
                    }

                    var element = p as IDomainElementRevision;
                    if (element == null)
                    {
                        element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((element != null) && (element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
                    {
                        return new GoalRevision(RiaSession, element);
                    }                    
                    System.Diagnostics.Debug.Fail("Expected that the model element " + Instance + " has the relation " +
                                                  relationName + ", possibly because of not loaded");                  
                    
                    return null;
                }
        }

       /// <summary>
       /// Get from the relation ServerElement of the revision instance, which has the stereotype 'Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal'.
       /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision TargetGoal
        {
                // Applies the same resolution as SourceGoal to ServerElement. Example: for a
                // conflict between goals A and B, with A as client and B as server, SourceGoal
                // wraps A and TargetGoal wraps B.
                get 
                {
                     const string relationName = "ServerElement";
                    if (Instance == null)
                    {
                        return null;
                    }
                    var p = Instance.ServerElement;
                    if (p == null)
                    {
                        return null;
                    }

                    var element = p as IDomainElementRevision;
                    if (element == null)
                    {
                        element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((element != null) && (element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
                    {
                        return new GoalRevision(RiaSession, element);
                    }                    
                    System.Diagnostics.Debug.Fail("Expected that the model element " + Instance + " has the relation " +
                                                  relationName + ", possibly because of not loaded");                  
                    
                    return null;
                }
        }

        /// <summary>
        /// The property is tagged as a domain element property in RTF large-text format, so the
        /// returned text is RTF and not plain text.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
                get 
                {
                                        const string propertyName = "Description";
                    // Starting from an empty string means the result is not null: a missing
                    // Description property and a Description whose ValueAsRtf is null both give an
                    // empty string. If several entries share the Description name, FirstOrDefault
                    // takes the first one. Instance is read here without a null check.
                    var val = "";
                var propVal = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == propertyName);
                if (propVal != null && propVal.ValueAsRtf != null)
                {
                    val = propVal.ValueAsRtf;
                }
                return val;
                }
        }
    }
}
