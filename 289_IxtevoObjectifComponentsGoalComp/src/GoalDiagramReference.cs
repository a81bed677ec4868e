/*
 * Wraps a dependency record and exposes its name, owning package, client package and target goal
 * diagram as typed properties. Getters read straight through to the wrapped record. Setters clear
 * the link on null and otherwise write only when the new value differs from the current one.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// Wrapper class for IDomainDependencies with subtype GoalDiagramReference
    /// </summary>
    public class GoalDiagramReference : Entity<IDomainDependency>
    {
        /// <summary>
        /// The second constructor stamps this text into SubtypeName, and the package lookups select
        /// records by comparing against the same text, so changing it makes existing records
        /// invisible to them.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference";

        #region Constructor
        /// <summary>
        /// Wraps an existing record as given, without checking that its SubtypeName marks it as
        /// this type.
        /// </summary>
        public GoalDiagramReference(RiaSession session, IDomainDependency domainDependency) : base(session, domainDependency)
        {
        }

        /// <summary>
        /// Wraps a new, empty dependency record tagged as this type.
        /// </summary>
        public GoalDiagramReference(RiaSession session) : base(session, new IDomainDependency { SubtypeName = FullName })
        {
        }
        
        #endregion

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get { return Instance.GetParentAs<IPackage>(); }
            set
            {
                if (value == null) { Instance.Parent = null; return; }
                // Assigns only when the parent differs, so setting the same package again leaves
                // the record untouched.
                if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IPackage ClientPackage
        {
            get { return Instance.GetClientElementAs<IPackage>(); }
            set
            {
                if (value == null) { Instance.ClientElement = null; return; }
                if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value)) Instance.ClientElement = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
        public virtual GoalDiagram GoalDiagram
        {
            get
            {
                IAbstractDiagram diagram = Instance.GetServerElementAs<IAbstractDiagram>();
                // A server element that is missing or is a diagram of another subtype both return
                // null; each read builds a fresh wrapper around the diagram.
                return diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" ? new GoalDiagram(RiaSession, diagram) : null;
            }
            set
            {
                if (value == null) { Instance.ServerElement = null; return; }
                // Compares against the wrapped diagram rather than the wrapper, because
                // ServerElement holds the raw diagram record.
                if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance)) Instance.ServerElement = value.Instance;
            }
        }
    }
}
