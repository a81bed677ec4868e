/*
 * Wraps one diagram-node revision so that a note can be read as it stood at a revision point;
 * every member is read-only. Id, Version, Name, StereoType and AllProperties pass straight through
 * to the wrapped revision, while Note and IsNoteContentVisible are looked up by name among its
 * diagram element properties and fall back to defaults. The owner associations all follow one
 * pattern: take the parent, resolve it to an IDiagramElementRevision either by cast or by a
 * session query at the parent's revision context, then return a wrapper only if its subtype name
 * matches. Because the subtype names compared are all distinct, a resolved owner satisfies at most
 * one of these properties and the rest return null. The session and instance are checked and
 * stored by the constructor and only assigned there, so every getter works against that same pair.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(NoteNode))]
    public class NoteNodeRevision : AbstractDomainEntityWrapperRevision
    {
        #region Properties
        /// <summary>
        /// Gets or sets the current riaSession.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets or sets the NoteNode revision instance.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }
        #endregion

        #region EntityWrapper
        /// <summary>DomainEntity id</summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 instead of throwing when Instance is null; Version uses the same fallback.
            get { return Instance?.Id ?? 0; }
        }

        /// <summary>DomainEntity Version</summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance?.Version ?? 0; }
        }
        /// <summary>
        /// Returns revision Part instance.
        /// </summary>
        /// <returns>Returns current part instance.</returns>
        public override object GetInstance()
        {
            // Exposes the raw revision object behind this wrapper, typed as object to satisfy the
            // override; it is the same reference held in Instance.
            return Instance;
        }

        /// <summary>
        /// Readonly. Gets the object name
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Unlike Id and Version, Name dereferences Instance without a null check and
                // depends on the constructor having rejected a null instance.
                return Instance.Name;
            }
        }

        /// <summary>
        /// Gets the StereoType instance
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            // Passes the wrapped revision's stereotype through unchanged; no wrapper is created
            // around it.
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// Gets the AllProperties instance
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            // Returns the wrapped revision's read-only property collection directly, so callers
            // see the same collection object on every call.
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Part constructor.
        /// </summary>
        /// <param name="session">Current Riasession</param>
        /// <param name="instance">Part revision instance</param>
        public NoteNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
            {
                // The literal strings match the parameter names, so the exception reports the
                // argument that was null.
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // Both fields are assigned only after both checks pass; a null argument throws before
            // anything is stored.
            RiaSession = session;
            Instance = instance;
        }
        #endregion

        #region Binding_Properties
        /// <summary>
        /// Gets the text of NoteNode.
        /// </summary>
        [DomainElementProperty]
        public string Note
        {
            get
            {
                // Starts from an empty string so callers never get null: a note with no "Note"
                // property, or one whose ValueAsString is null, both read as "".
                string value = "";
                // FirstOrDefault takes the first property named "Note"; if the list holds
                // duplicates, later ones are ignored.
                var property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Note");
                if (property != null && property.ValueAsString != null)
                {
                    value = property.ValueAsString;
                }
                return value;
            }
        }
        #endregion

        #region Associations
        /// <summary>
        /// The attribute names the revision wrapper type as a string, and that same string is what
        /// the getter below passes to GetWrapperInstance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        virtual public IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                // A note with no parent, or a wrapper without an instance, yields null rather than
                // an exception.
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                // If the parent already implements IDiagramElementRevision it is used as is, which
                // saves a session query.
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    // Otherwise the owner is fetched by its id and the parent's
                    // ContextRevisionPointId, so it is read at the same revision context as the
                    // parent rather than at the current state.
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // The null-conditional makes a query that returned null fall through to the null
                // return. The comparison is against the non-revision entity type name, while the
                // wrapper requested below is the revision type.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    // The wrapper type is resolved by its full name through the session, so the
                    // name must match the revision type exactly.
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Has no Subsets attribute, unlike the owner properties around it.
        /// </summary>
        virtual public IList<ExplainsLinkRevision> ExplainsLinks
        {
            get
            {
                // A new list is built on every access, so adding to or removing from the returned
                // list changes nothing in the model.
                IList<ExplainsLinkRevision> sources = new List<ExplainsLinkRevision>();
                // With no instance the caller gets an empty list, not null.
                if (Instance == null)
                {
                    return sources;
                }
                // Only incoming simple edges are scanned, and only those whose subtype name is
                // exactly the ExplainsLink type name are kept; other edge kinds are skipped.
                foreach (var item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    // Each edge is wrapped with this object's session, so the link revisions share
                    // it.
                    sources.Add(new ExplainsLinkRevision(RiaSession, item));
                }
                return sources;
            }
        }
        /// <summary>
        /// Same owner resolution as UseCaseDiagram, matching the PackageDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        virtual public IDomainEntityWrapper PackageDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    // Queried at the parent's revision context, as in the properties above.
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the BlockDiagram subtype; InternalBlockDiagram below is
        /// a separate subtype and does not match here.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        virtual public IDomainEntityWrapper BlockDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // An InternalBlockDiagram owner fails this exact comparison and leaves this
                // property null.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the InternalBlockDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        virtual public IDomainEntityWrapper InternalBlockDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // Exact string equality, so only the InternalBlockDiagram subtype passes.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the ClassDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        virtual public IDomainEntityWrapper ClassDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // A class-diagram owner yields a ClassDiagramRevision wrapper; any other subtype
                // yields null.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the GoalDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        virtual public IDomainEntityWrapper GoalDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // The compared subtype uses the GoalEntityWrapper namespace while the wrapper
                // requested below uses GoalEntityWrapperRevisions; both strings are matched
                // verbatim.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the SystemContextDiagram subtype from the goal
        /// component.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        virtual public IDomainEntityWrapper SystemContextDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // Compared with the same GoalEntityWrapper namespace form as GoalDiagram.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the ActivityDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        virtual public IDomainEntityWrapper ActivityDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // Only an ActivityDiagram owner passes; its revision wrapper is requested by full
                // name.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the ProcessStateMachineDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
        virtual public IDomainEntityWrapper ProcessStateMachineDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // A process state machine diagram owner yields its revision wrapper; every other
                // subtype returns null.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        /// <summary>
        /// Same owner resolution, matching the RequirementsDiagram subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        virtual public IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // might be set as part of a previous query
                IDiagramElementRevision ownerAsDiagramElement = null;
                if (owner is IDiagramElementRevision castResult1)
                {
                    ownerAsDiagramElement = castResult1;
                }
                else
                {
                    ownerAsDiagramElement = RiaSession.QueryEntity<IDiagramElementRevision>(owner.Id, owner.ContextRevisionPointId);
                }

                // The subtype namespace is RequirementEntityWrappers while the revision wrapper's
                // is RequirementEntityWrapperRevisions; each string must stay exactly as written.
                if (ownerAsDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", ownerAsDiagramElement);
                }
                return null;
            }
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Gets the IsNoteContentVisible.
        /// </summary>
        [DomainElementProperty]
        public bool IsNoteContentVisible
        {
            get
            {
                // Defaults to false, so a missing property or one with no boolean value reads as
                // hidden content.
                bool value = false;
                // Looked up by name on every access, taking the first match; nothing is cached
                // between calls.
                var property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "IsNoteContentVisible");
                if (property != null)
                {
                    // ValueAsBool is nullable, so a property that exists but stores no boolean
                    // keeps the false default rather than throwing on Value.
                    if (property.ValueAsBool.HasValue)
                    {
                        value = property.ValueAsBool.Value;
                    }
                }
                return value;
            }
        }
        #endregion
    }
}
