using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Domain element wrapper for element type 'Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency'
	/// </summary>
	/// <remarks>This partial class can be used to implement extra methods on the wrapper that do not get regenerated.</remarks>
	public partial class OwnsRelationship
	{
		/// <summary>
		/// Get the list of GoalOwnsLinks by navigating the diagram relationships
		/// </summary>
		/// <value>The getter is evaluated at runtime</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink")]
		public virtual global::System.Collections.Generic.IList<GoalOwnsLink> GoalOwnsLinks
		{
			get
			{
				// A new list is built on every read. Adding to or removing from it does not change
				// the stored diagram edges.
				var links = new global::System.Collections.Generic.List<GoalOwnsLink>();

				// With no wrapped instance an empty list comes back rather than null, so callers
				// can enumerate without a null check.
				if (Instance == null) return links;

				// Only diagram edges whose SubtypeName matches exactly are wrapped. Other edge
				// kinds on the same element are skipped, so the list can be empty even when
				// DiagramElements is not.
				foreach (var element in Instance.DiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink"))
				{
					// Each read creates fresh GoalOwnsLink wrappers. Two reads never return the
					// same wrapper objects, so compare by wrapped instance rather than by
					// reference.
					links.Add(new GoalOwnsLink(this.RiaSession, element));
				}
				return links;
			}
		}

		/// <summary>
		/// Get or set the Stakeholder of the parent relation
		/// </summary>
		/// <value>The getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder Stakeholder
		{
			get
			{
				if (Instance == null) return null;
				var element = Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				// A parent of any other subtype reads as null here, even though Instance.Parent is
				// set. A null from this getter does not prove the relationship has no parent.
				if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
					return new Stakeholder(this.RiaSession, element);
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					// Assigning null detaches the parent outright, whatever its subtype.
					Instance.Parent = null;
					return;
				}
				// Reassigning only when the parent differs avoids writing the same value again.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Get or set the Stakeholder of the source relation
		/// </summary>
		/// <value>The getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder SourceStakeholder
		{
			get
			{
				if (Instance == null) return null;
				var element = Instance.GetClientElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				// As with the owner, a client element that is not a Stakeholder reads as null even
				// when ClientElement is set.
				if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
					return new Stakeholder(this.RiaSession, element);
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.ClientElement = null;
					return;
				}
				// Only a different client element is written. Setting the current one again leaves
				// the instance untouched.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
				{
					Instance.ClientElement = value.Instance;
				}
			}
		}

		/// <summary>
		/// Get or set the Goal of the target relation
		/// </summary>
		/// <value>The getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Goal TargetGoal
		{
			get
			{
				if (Instance == null) return null;
				var element = Instance.GetServerElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				// The target must carry the Goal subtype name. Any other server element reads as
				// null.
				if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
					return new Goal(this.RiaSession, element);
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.ServerElement = null;
					return;
				}
				// Only a different server element is written, so setting the current target again
				// does nothing.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
				{
					Instance.ServerElement = value.Instance;
				}
			}
		}

		/// <summary>
		/// Get or set the Content relation.
		/// </summary>
		/// <value>Normally, the getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
		public string Content
		{
			get
			{
				var value = "";
				// This getter does not check Instance for null, unlike the relation getters above.
				// A missing stored property and a stored null both read as an empty string.
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Content");
				if (p != null) 
				{
					if (p.ValueAsRtf != null) value = p.ValueAsRtf;
				}
				return value;
			}
			set 
			{
				// The first write creates the named property row and links it to Instance. Later
				// writes reuse that row, so each name keeps at most one row from this setter.
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Content");
		  		if (p == null) 
		  		{
					p = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
					p.PropertyName = "Content";
			  		p.DomainDependency = Instance;
			  		p.ValueAsRtf = value;
			  		// Update hooks and Touch run only when something was stored or changed.
			  		// Writing the same text again raises nothing.
			  		EntityUpdated("Content");
					Instance.Touch();
		  		}
		  		else if (p.ValueAsRtf != value) 
		  		{
			  		p.ValueAsRtf = value;
			  		EntityUpdated("Content");
					Instance.Touch();
		  		}
			}
		}

		/// <summary>
		/// Get or set the Weight relation.
		/// </summary>
		/// <value>Normally, the getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public long Weight
		{
			get
			{
				long value = 0;
				// An absent property or a stored null both read as 0. Zero cannot be told apart
				// from "never set".
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Weight");
				if (p != null) 
				{
					if (p.ValueAsLong.HasValue) value = p.ValueAsLong.Value;
				}
				return value;
			}
			set 
			{
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Weight");
		  		// A first write of 0 still creates the row and raises the update, because creation
		  		// does not compare against the default.
		  		if (p == null) 
		  		{
					p = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
					p.PropertyName = "Weight";
			  		p.DomainDependency = Instance;
			  		p.ValueAsLong = value;
			  		EntityUpdated("Weight");
					Instance.Touch();
		  		}
		  		else if (p.ValueAsLong != value) 
		  		{
			  		p.ValueAsLong = value;
			  		EntityUpdated("Weight");
					Instance.Touch();
		  		}
			}
		}

		/// <summary>
		/// Get or set the EffectOnStakeholders relation.
		/// </summary>
		/// <value>Normally, the getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
		public string EffectOnStakeholders
		{
			get
			{
				var value = "";
				// This getter has the same empty-string default as Content, for a missing row or a
				// null value.
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "EffectOnStakeholders");
				if (p != null) 
				{
					if (p.ValueAsRtf != null) value = p.ValueAsRtf;
				}
				return value;
			}
			set 
			{
				var p = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "EffectOnStakeholders");
		  		// The row is created on first write under the exact name the getter searches for.
		  		// The two strings must stay identical.
		  		if (p == null) 
		  		{
					p = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
					p.PropertyName = "EffectOnStakeholders";
			  		p.DomainDependency = Instance;
			  		p.ValueAsRtf = value;
			  		EntityUpdated("EffectOnStakeholders");
					Instance.Touch();
		  		}
		  		else if (p.ValueAsRtf != value) 
		  		{
			  		p.ValueAsRtf = value;
			  		EntityUpdated("EffectOnStakeholders");
					Instance.Touch();
		  		}
			}
		}

		/// <summary>
		/// Get the Content relation as plain text.
		/// </summary>
		/// <value>Normally, the getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public string ContentAsPlainText
		{
			get
			{
				// This returns null when there is no instance, not the empty string that the
				// Content getter returns.
				return this.Instance?.GetDomainPropertyValueAsPlainText("Content");
			}
		}

		/// <summary>
		/// Get the EffectOnStakeholders relation as plain text.
		/// </summary>
		/// <value>Normally, the getter is evaluated at runtime.</value>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public string EffectOnStakeholdersAsPlainText
		{
			get
			{
				// This returns null when there is no instance. Otherwise the result depends on the
				// stored RTF for this name.
				return this.Instance?.GetDomainPropertyValueAsPlainText("EffectOnStakeholders");
			}
		}
	}
}
