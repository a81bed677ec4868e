/*
 * Presents a generic domain element as a dashboard chart. Identity and lifecycle state come
 * straight from the wrapped Instance. Chart settings such as the item type name, labels flag,
 * position, project, configuration and group are stored as named entries in the element's
 * DomainElementProperties. Each setter looks its entry up by name, creates it if absent or
 * overwrites it only when the value differs, then raises EntityUpdated and touches Instance.
 * Lifecycle hooks dispatch to static delegate chains shared by every DashBoardChart and registered
 * through the Add/Remove methods, and the owning dashboard is found through the element's parent
 * by matching its SubtypeName string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	[DomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	[RemovableEntity(RemovableEntityKind.RemovableEntity)]
	public class DashBoardChart : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session handed to every static hook and to the DashBoard wrapper built by the DashBoard
		/// getter; it is assigned only in the constructors.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// Wrapped element; every chart value is read from and written to it, so the wrapper itself
		/// holds no chart state.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the wrapped element, not this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		#region Instance properties forwarded to Instance
		
		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 when no element is wrapped; Name and the setting properties read Instance
			// directly instead.
			get { return Instance is null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance is null ? 0 : Instance.Version; }
		}

		#endregion
		
		#region Lifecycle methods
		
		/// <summary>
		/// Runs each registered validator in order and joins the non-empty messages with newlines.
		/// For example, validators returning "Name missing", "" and "Bad position" give "Name
		/// missing", a newline, then "Bad position". An empty result means valid, which is also the
		/// result when no validator is registered.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod is { } func)
			{
				var resultString = string.Empty;
				// GetInvocationList splits the combined delegate so every validator's message is
				// collected; invoking the chain directly would return only the last validator's
				// result.
				foreach (var del in func.GetInvocationList().Cast<Func<RiaSession, DashBoardChart, string>>())
				{
					var message = del.Invoke(RiaSession, this);
					if (!string.IsNullOrEmpty(message))
						resultString += (string.IsNullOrEmpty(resultString) ? "" : Environment.NewLine) + message;
				}
				return resultString;
			}
			return string.Empty;
		}

		/// <summary>
		/// Static, so validators registered here apply to every DashBoardChart instance, not to one
		/// chart.
		/// </summary>
		private static Func<RiaSession, DashBoardChart, string> _validationMethod;
        
		public static Func<RiaSession, DashBoardChart, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, DashBoardChart, string> validationMethod)
		{
			// Delegate.Combine with a null chain just returns the new handler, so the first
			// registration needs no special case.
			ValidationMethod = (Func<RiaSession, DashBoardChart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, DashBoardChart, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing the only handler leaves
			// the chain null, which Validate treats as having no validators.
			ValidationMethod = (Func<RiaSession, DashBoardChart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated(string propertyName)
		{
			// Passes the changed property name to all update handlers; the setting setters below
			// call this after storing the new value and before touching Instance.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		private static Action<RiaSession, DashBoardChart, string> _updatedMethod;
        
        public static Action<RiaSession, DashBoardChart, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<RiaSession, DashBoardChart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, DashBoardChart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, DashBoardChart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, DashBoardChart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			// Runs every saved handler with this wrapper; does nothing when none is registered.
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		private static Action<RiaSession, DashBoardChart> _savedMethod;
        
        public static Action<RiaSession, DashBoardChart> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, DashBoardChart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, DashBoardChart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public override void EntityDeleted()
		{
			// Runs every deleted handler with this wrapper; does nothing when none is registered.
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		private static Action<RiaSession, DashBoardChart> _deletedMethod;
        
        public static Action<RiaSession, DashBoardChart> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, DashBoardChart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, DashBoardChart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Property forwarding
		
		[DomainElementInstanceProperty]
		public string Name
		{
			// Plain pass-through to the wrapped element, with no EntityUpdated call or Touch,
			// unlike the setting properties below.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		/// <summary>
		/// Creates a fresh element and tags its SubtypeName with this wrapper's full type name, the
		/// same kind of string the DashBoard getter compares a parent against.
		/// </summary>
		public DashBoardChart(RiaSession session)
		{
		    if (session is null)
		        throw new ArgumentNullException("session");

			this.RiaSession = session;
			this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart";
		}
		/// <summary>
		/// Wraps an existing element after passing it through EntityService.UnproxyEntity; its
		/// SubtypeName is left as the element already has it.
		/// </summary>
		public DashBoardChart(RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
		    if (session is null)
		        throw new ArgumentNullException("session");

            if (instance is null)
                throw new ArgumentNullException("instance");

			this.RiaSession = session;
			this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		#region Instance properties forwarded to DomainElementProperties in Instance

		/// <summary>
		/// Stored as a string entry named DashBoardItemTypeName; the lookup matches the name
		/// exactly and takes the first match.
		/// </summary>
		[DomainElementProperty]
		public string DashBoardItemTypeName
		{
			get
			{
				// A missing entry and a null stored string both read as the empty string.
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
				if (prop is not null && prop.ValueAsString is {  } value)
					result = value;
				return result;
			}
			
            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
			    // The first write creates the entry and always raises EntityUpdated. For example,
			    // setting "" on a chart without the entry still fires the update and Touch, even
			    // though reads already returned "".
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "DashBoardItemTypeName";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
					// The value is stored before handlers run, so a handler reading this property
					// sees the new value.
					EntityUpdated("DashBoardItemTypeName");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
					EntityUpdated("DashBoardItemTypeName");
                    Instance.Touch();
                }
			}
		}
		#endregion

		#region Associations forwarded to Instance

		/// <summary>
		/// Owner association: only a parent whose SubtypeName names DashBoard counts, and any other
		/// parent reads as null.
		/// </summary>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
		public virtual DashBoard DashBoard
		{
			get
			{
			    if (Instance is null)
			        return null;

                var parent = Instance.GetParentAs<IDomainElement>();
                if (parent is not null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
                    return new DashBoard(RiaSession, parent);

                return null;
			}

            set
            {
                if (Instance is null)
                   return;

                // Null detaches the chart; otherwise the parent is replaced only when it differs
                // from the target dashboard's wrapped element.
                if (value is null)
                    Instance.Parent = null;
                else if (Instance.Parent is null || !Object.Equals(Instance.Parent, value.Instance))
                    Instance.Parent = value.Instance;
            }
		}

		/// <summary>
		/// Referenced element of the wrapped element, exposed unwrapped as IElement.
		/// </summary>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
		public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ContextElement
		{
			get
			{
			    if (Instance is null)
			        return null;

                return Instance.GetReferencedElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
			}

            set
			{
                if (Instance is null)
                   return;

                if (value is null)
					Instance.ReferencedElement = null;
                else if (Instance.ReferencedElement is null || !Object.Equals(Instance.ReferencedElement, value))
					Instance.ReferencedElement = value;
			}
		}

		#endregion

		#region EntityLifecycleUpdated

		/// <summary>
		/// Static hook chain for lifecycle changes, shared by all charts like the other hooks.
		/// </summary>
		private static Action<RiaSession, DashBoardChart> _entityLifecycleUpdatedMethod;
        
        public static Action<RiaSession, DashBoardChart> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardChart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardChart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardChart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			// Does nothing when no lifecycle handler is registered.
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}
		
		#endregion
		#region Attribute forwarding
		
		/// <summary>
		/// Stored as a nullable bool entry named ShowChartLabels; a missing entry or a null value
		/// reads as false.
		/// </summary>
		[DomainElementProperty]
		public bool ShowChartLabels
		{
			get
			{
				var result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowChartLabels");
				if (prop is not null)
				{
					if (prop.ValueAsBool is {  } value)
						result = value;
				}
				return result;
			}

            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowChartLabels");
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "ShowChartLabels";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
					EntityUpdated("ShowChartLabels");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
					EntityUpdated("ShowChartLabels");
                    Instance.Touch();
                }
			}
		}
		#endregion
		#region Attribute forwarding
		
		/// <summary>
		/// Stored as a nullable long entry named Position; a missing entry or a null value reads as
		/// 0.
		/// </summary>
		[DomainElementProperty]
		public long Position
		{
			get
			{
				var result = 0L;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
				if (prop is not null)
				{
					if (prop.ValueAsLong is {  } value)
						result = value;
				}
				return result;
			}

            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
			    // Writing 0 to a chart without the entry still creates it and fires the update,
			    // although reads returned 0 before.
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "Position";
                    prop.DomainElement = Instance;
                    prop.ValueAsLong = value;
					EntityUpdated("Position");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsLong != value)
                {
                    prop.ValueAsLong = value;
					EntityUpdated("Position");
                    Instance.Touch();
                }
			}
		}
		#endregion
		#region Attribute forwarding
		
		/// <summary>
		/// String entry named ProjectName, using the same read-default and change-detection rules
		/// as DashBoardItemTypeName.
		/// </summary>
		[DomainElementProperty]
		public string ProjectName
		{
			get
			{
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
				if (prop is not null && prop.ValueAsString is {  } value)
					result = value;
				return result;
			}
			
            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "ProjectName";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
					EntityUpdated("ProjectName");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
					EntityUpdated("ProjectName");
                    Instance.Touch();
                }
			}
		}
		#endregion
		#region Attribute forwarding
		
		/// <summary>
		/// Carries a ReadOnly query access restriction, while the class itself is marked ReadWrite;
		/// storage follows the same string entry pattern.
		/// </summary>
		[DomainElementProperty]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public string ChartConfiguration
		{
			get
			{
				// A missing entry and a null stored string both read as the empty string, as for
				// the other string settings.
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ChartConfiguration");
				if (prop is not null && prop.ValueAsString is {  } value)
					result = value;
				return result;
			}
			
            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ChartConfiguration");
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "ChartConfiguration";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
					EntityUpdated("ChartConfiguration");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
					EntityUpdated("ChartConfiguration");
                    Instance.Touch();
                }
			}
		}
		#endregion
		#region Attribute forwarding
		
		/// <summary>
		/// String entry named GroupId; a missing entry reads as "", and a write only raises an
		/// update when the stored string changes.
		/// </summary>
		[DomainElementProperty]
		public string GroupId
		{
			get
			{
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
				if (prop is not null && prop.ValueAsString is {  } value)
					result = value;
				return result;
			}
			
            set
			{
			    var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
			    if (prop is null)
			    {
			        prop = new IDomainElementProperty();
                    prop.PropertyName = "GroupId";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
					EntityUpdated("GroupId");
                    Instance.Touch();
			    }
			    else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
					EntityUpdated("GroupId");
                    Instance.Touch();
                }
			}
		}
		#endregion

		/// <summary>
		/// Same dispatch as EntityUpdated, but through a null-conditional call; with no handlers
		/// registered it does nothing.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
