using System;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using System.Windows.Resources;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.RiaFramework.RiaDiagramEnums;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Model class for entity .
	///</summary>
	[SemanticEntityName("ProjectGroupProfileRshp")]
	[GuaranteedAcceessKind(AccessKind.All)]
	public  class ProjectGroupProfileRshp : IDependsRelationship
	{
	    /// <summary>
	/// Facade method for setting validate method. All additional validations, defined by facade, will be invoked during validate process.
	/// </summary>
	private static Func<ProjectGroupProfileRshp, ISession, string> _validationMethod;

	/// <summary>
	/// Facade method for setting deleted method.
	/// </summary>
	private static Action<ISession, ProjectGroupProfileRshp> _deletedMethod;

	/// <summary>
	/// Facade method for setting updated method.
	/// </summary>
	private static Action<ISession, ProjectGroupProfileRshp, string> _updatedMethod;

	/// <summary>
	/// Facade method for setting saved method.
	/// </summary>
	private static Action<ISession, ProjectGroupProfileRshp> _savedMethod;

		/// <summary>
	/// Access method to validation method, used by facade to add item to method
	/// </summary>
	public static Func<ProjectGroupProfileRshp, ISession, string> ValidationMethod
	{ 
		get { return _validationMethod; }
		private set 
		{
			// The delegate field is swapped in one atomic write, so readers see either the old
			// chain or the new one and never a partly built one.
			Interlocked.Exchange<Func<ProjectGroupProfileRshp, ISession, string>>(ref _validationMethod, value);
		}
	}
	
	/// <summary>
	/// Add validation method, used by facade or customer code.
	/// </summary>
	/// <param name="validationMethod">method to add related to validation</param>
	public static void AddValidationMethod(Func<ProjectGroupProfileRshp, ISession, string> validationMethod) 
	{
		// Delegates are combined, so adding the same method twice makes it run twice, and adding
		// null leaves the chain as it was.
		ValidationMethod += validationMethod;
	}

	/// <summary>
	/// Remove validation method, used by facade or customer code.
	/// </summary>
	/// <param name="validationMethod">method to remove related to validation</param>
	public static void RemoveValidationMethod(Func<ProjectGroupProfileRshp, ISession, string> validationMethod) 
	{
		// Removes the last matching occurrence only. If the chain becomes empty the property
		// returns to null, and the null checks below then skip the hooks.
		ValidationMethod -= validationMethod;
	}
			/// <summary>
		/// Any custom code that should be executed after the instance is loaded should be added here.
		/// </summary>
		/// <returns></returns>
		protected override void OnLoad() 
		{
			base.OnLoad();

			
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is saved should be added here.
		/// </summary>
		/// <returns></returns>
		protected override void OnSave() 
		{
			// The base save runs first, so saved hooks see the state the base class prepared.
			base.OnSave();
			if (SavedMethod != null)
			{
				// Hooks get the session the entity was saved with, and it may be null if no
				// session has attached yet.
				SavedMethod(_session, this);
			}
			
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is updated should be added here.
		/// </summary>
		/// <returns></returns>
		protected override void OnUpdate() 
		{
			base.OnUpdate();
			
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is deleted should be added here.
		/// </summary>
		/// <returns></returns>
		protected override void OnDelete() 
		{
			// Deleted hooks run before the base delete, so they still see the relationship as it
			// was.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			
		
			// The base delete comes last, after the hooks have had their chance.
			base.OnDelete();
		}
		
		/// <summary>
		/// Validate is invoked when the isntance is saved, updated, or deleted.
		/// Throw an exception, such as <code>throw new NHibernate.Classic.ValidationFailure("Message")</code>, to indicate failure.
		/// </summary>
		public override void Validate() 
		{
			// The base validation runs first, so a failure there throws before any custom
			// validator runs.
			base.Validate();
			if (ValidationMethod != null)
			{
				string validationMessage = string.Empty;
				// Each validator is called on its own rather than through the combined delegate,
				// because the combined delegate would return only the last result.
				foreach (Func<ProjectGroupProfileRshp, ISession, string> eachValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ProjectGroupProfileRshp, ISession, string>>())
				{
					// Validators that return null or an empty string add nothing to the message,
					// so returning empty means the check passed.
					validationMessage = validationMessage + (string.IsNullOrEmpty(validationMessage) ? string.Empty : System.Environment.NewLine) + eachValidationMethod(this, this._session);
				}
				// Any non-empty text from any validator vetoes the operation by throwing.
				if (!string.IsNullOrEmpty(validationMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(validationMessage);
				}
			}
		}
		
		/// <summary> Gets or sets the profile
		/// </summary>
				[Subsets(typeof(IDependsRelationship), "ServerElement")]
			public virtual Profile TargetProfile
		{
			get {
				// The stored element may be an uninitialised proxy whose runtime type is not
				// Profile. Without the swap below, the "as" cast could return null.
				var temp = this.InternalGetServerElement();
				if (temp is INHibernateProxy && this._session != null)
				{
					// The real instance is reloaded from the session by Id and then unproxied, so
					// the cast sees the concrete type.
					temp = this._session.Get<Profile>(temp.Id);
					if (temp != null) 
					{ 
						temp = (Profile)this._session.GetSessionImplementation().PersistenceContext.Unproxy(temp); 
					}
				}
				// With no session the raw element is returned, so this can be null when the
				// element is an unloaded proxy.
				return temp as Profile; 
			}
			set 
			{
				// The value is assigned only when it differs, so setting the same element again
				// does not write the base property again.
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

		/// <summary>
	/// Facade method for setting deleted method.
	/// </summary>
	public static Action<ISession, ProjectGroupProfileRshp> DeletedMethod
	{ 
		get { return _deletedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProjectGroupProfileRshp>>(ref _deletedMethod, value);
		}
	}
	
	/// <summary>
	/// Add deleted method, used by facade or customer code.
	/// </summary>
	/// <param name="deletedMethod">method to add related to deleted</param>
	public static void AddDeletedMethod(Action<ISession, ProjectGroupProfileRshp> deletedMethod) 
	{
		DeletedMethod += deletedMethod;
	}

	/// <summary>
	/// Remove deleted method, used by facade or customer code.
	/// </summary>
	/// <param name="deletedMethod">method to remove related to deleted</param>
	public static void RemoveDeletedMethod(Action<ISession, ProjectGroupProfileRshp> deletedMethod) 
	{
		DeletedMethod -= deletedMethod;
	}
		/// <summary>
	/// Facade method for setting updated method.
	/// </summary>
	public static Action<ISession, ProjectGroupProfileRshp, string> UpdatedMethod
	{ 
		get { return _updatedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProjectGroupProfileRshp, string>>(ref _updatedMethod, value);
		}
	}
	
	/// <summary>
	/// Add updated method, used by facade or customer code.
	/// </summary>
	/// <param name="updatedMethod">method to add related to updated</param>
	public static void AddUpdatedMethod(Action<ISession, ProjectGroupProfileRshp, string> updatedMethod) 
	{
		UpdatedMethod += updatedMethod;
	}

	/// <summary>
	/// Remove updated method, used by facade or customer code.
	/// </summary>
	/// <param name="updatedMethod">method to remove related to updated</param>
	public static void RemoveUpdatedMethod(Action<ISession, ProjectGroupProfileRshp, string> updatedMethod) 
	{
		UpdatedMethod -= updatedMethod;
	}
		/// <summary>
	/// Facade method for setting saved method.
	/// </summary>
	public static Action<ISession, ProjectGroupProfileRshp> SavedMethod
	{ 
		get { return _savedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProjectGroupProfileRshp>>(ref _savedMethod, value);
		}
	}
			/// <summary> Gets or sets the parentProjectGroup
		/// </summary>
				[Subsets(typeof(IElement), "Owner")]
			public virtual ProjectGroup ParentProjectGroup
		{
			get {
				// This follows the same proxy-resolution rule as TargetProfile, here for the
				// owner.
				var temp = this.InternalGetOwner();
				if (temp is INHibernateProxy && this._session != null)
				{
					temp = this._session.Get<ProjectGroup>(temp.Id);
					if (temp != null) 
					{ 
						temp = (ProjectGroup)this._session.GetSessionImplementation().PersistenceContext.Unproxy(temp); 
					}
				}
				return temp as ProjectGroup; 
			}
			set 
			{
				// The owner is written only when it changes.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>
	/// Add saved method, used by facade or customer code.
	/// </summary>
	/// <param name="savedMethod">method to add related to saved</param>
	public static void AddSavedMethod(Action<ISession, ProjectGroupProfileRshp> savedMethod) 
	{
		SavedMethod += savedMethod;
	}

		/// <summary> Gets or sets the projectGroup
		/// </summary>
				[Subsets(typeof(IDependsRelationship), "ClientElement")]
			public virtual ProjectGroup ProjectGroup
		{
			get {
				// This follows the same proxy-resolution rule, applied to the client element.
				var temp = this.InternalGetClientElement();
				if (temp is INHibernateProxy && this._session != null)
				{
					temp = this._session.Get<ProjectGroup>(temp.Id);
					if (temp != null) 
					{ 
						temp = (ProjectGroup)this._session.GetSessionImplementation().PersistenceContext.Unproxy(temp); 
					}
				}
				return temp as ProjectGroup; 
			}
			set 
			{
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}

		/// <summary>
	/// Remove saved method, used by facade or customer code.
	/// </summary>
	/// <param name="savedMethod">method to remove related to saved</param>
	public static void RemoveSavedMethod(Action<ISession, ProjectGroupProfileRshp> savedMethod) 
	{
		SavedMethod -= savedMethod;
	}

		
	/// <summary>
	/// This method invokes all the UpdatedMethod for the property name passed.
	/// It is invokes from all the related property of the modified property.
	/// </summary>
	/// <param name="propertyName">variable Name</param>
	public override void InvokeUpdatedMethods(string propertyName)
	{
		// This type's update hooks run before the base class's hooks for the same property name.
		if (UpdatedMethod != null)
		{
			UpdatedMethod(_session, this, propertyName);
		}
		base.InvokeUpdatedMethods(propertyName);
	}
	}

}
