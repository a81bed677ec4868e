/*
 * Models a dependency relationship whose server side is a package or a type and whose client side
 * is a package, and adds a kind, validation and lifecycle hooks on top of the base relationship.
 * Four static multicast delegates, shared by every instance, let outside code attach callbacks.
 * OnSave fires the saved chain, OnDelete fires the deleted chain before unlinking,
 * InvokeUpdatedMethods fires the updated chain, and Validate runs the validators before the
 * built-in constraint checks. The four role properties read and write just two base slots,
 * ServerElement and ClientElement, so each same-side pair shows one stored value through different
 * types.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("Import")]
	public class Import : global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship
	{

		/// <summary>
		/// Validator chain shared by all Import instances; each validator returns a message, and
		/// one with nothing to report returns an empty string.
		/// </summary>
		private static Func<Import, ISession, string> _validationMethod;
		private global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind _kind;

			public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind Kind
			{
				get
				{
					return _kind;
				}
				set
				{
					_kind = value;
				}
			}

		private static Action<ISession, Import> _deletedMethod;
		private static Action<ISession, Import, string> _updatedMethod;
		private static Action<ISession, Import> _savedMethod;

		#region Event Handling

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// Base save logic runs first, and the saved callbacks run after it.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
	      if (SavedMethod != null)
	      {
	        SavedMethod(_session, this);
	      }
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// Deleted callbacks run while both ends are still attached, before MultiLinkMerger and the
		/// base deletion act on the relationship.
		/// </summary>
		protected override void OnDelete()
		{
		    if (DeletedMethod != null)
		    {
		      DeletedMethod(_session, this);
		    }
			MultiLinkMerger.RemoveObsoleteUniquePartsOfRelationship(_session, this);
			base.OnDelete();
		}

		/// <summary>
		/// Base validation runs first. Then each validator in the chain is called in registration
		/// order, and its text is appended with a newline once something has been collected:
		/// validators returning "A" and "B" give "A" + NewLine + "B", thrown as one
		/// ValidationFailure. Constraint checks run only if that text is empty and the entity is
		/// not marked deleted.
		/// </summary>
		public override void Validate()
		{
			base.Validate();

	      if (ValidationMethod != null)
	      {
	        var result = string.Empty;
	        foreach (Func<Import, ISession, string> validator in ValidationMethod.GetInvocationList().Cast<Func<Import, ISession, string>>())
	          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validator(this, _session);
	        if (!string.IsNullOrEmpty(result))
	          throw new NHibernate.Classic.ValidationFailure(result);
	      }

      if (!IsEntityDeleted)
        CheckContraints();
		}

    private void CheckContraints()
    {
      CheckRelationshipToItself();
      CheckRelationshipAlreadyExists();
    }

    /// <summary>
    /// Compares the two ends by Id; for example, an exported package with Id 7 and an importing
    /// package with Id 7 is rejected.
    /// </summary>
    private void CheckRelationshipToItself()
    {
      if ((ExportedPackage != null && ExportedPackage.Id == PackageImportingPackage.Id) ||
        (ExportedType != null && ExportedType.Id == TypeImportingPackage.Id))
      {
        throw new NHibernate.Classic.ValidationFailure("_MESSAGE_|Entity_PackageImport_Validation_RelationshipToItselfNotAllowed");
      }
    }

    private void CheckRelationshipAlreadyExists()
    {
    }

		#endregion

		public static Func<Import, ISession, string> ValidationMethod
		{
		  get
		  {
		    return _validationMethod;
		  }
		  private set
		  {
			 System.Threading.Interlocked.Exchange(ref _validationMethod, value);
		  }
		}

    /// <summary>
    /// Reads the shared ServerElement slot. If the stored value is an NHibernate proxy and a
    /// session is attached, it reloads the object by Id and unproxies it, so the `as IPackage` test
    /// runs against the real object and not the proxy class. Returns null when the server element
    /// is not a package. The setter writes only when the value differs.
    /// </summary>
    [Subsets(typeof(IDependsRelationship), "ServerElement")]
    public virtual IPackage ExportedPackage
    {
      get
      {
        var result = InternalGetServerElement();
        if (result is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          result = _session.Get<IPackage>(result.Id);
          if (result != null)
            result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result) as IPackage;
        }

        return result as IPackage;
      }
      set
      {
        if (ServerElement == null || !ServerElement.Equals(value))
          ServerElement = value;
      }
    }

    /// <summary>
    /// Shares ServerElement with ExportedPackage, so setting either one replaces the value the
    /// other reads.
    /// </summary>
    [Subsets(typeof(IDependsRelationship), "ServerElement")]
    public virtual IType ExportedType
    {
      get
      {
        var result = InternalGetServerElement();
        if (result is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          result = _session.Get<IType>(result.Id);
          if (result != null)
            result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result) as IType;
        }

        return result as IType;
      }
      set
      {
        if (ServerElement == null || !ServerElement.Equals(value))
          ServerElement = value;
      }
    }

    /// <summary>
    /// Shares ClientElement with TypeImportingPackage; both return the same stored object, and
    /// setting one overwrites the other.
    /// </summary>
    [Subsets(typeof(IDependsRelationship), "ClientElement")]
    public virtual IPackage PackageImportingPackage
    {
      get
      {
        var result = InternalGetClientElement();
        if (result is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          result = _session.Get<IPackage>(result.Id);
          if (result != null)
            result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result) as IPackage;
        }

        return result as IPackage;
      }
      set
      {
        if (ClientElement == null || !ClientElement.Equals(value))
          ClientElement = value;
      }
    }

    [Subsets(typeof(IDependsRelationship), "ClientElement")]
    public virtual IPackage TypeImportingPackage
    {
      get
      {
        var result = InternalGetClientElement();
        if (result is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          result = _session.Get<IPackage>(result.Id);
          if (result != null)
            result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result) as IPackage;
        }

        return result as IPackage;
      }
      set
      {
        if (ClientElement == null || !ClientElement.Equals(value))
          ClientElement = value;
      }
    }

    /// <summary>
    /// Appends to the shared chain, so a delegate added twice runs twice. The Remove method drops
    /// the last matching entry, and the chain becomes null once it is empty.
    /// </summary>
    public static void AddValidationMethod(Func<Import, ISession, string> validationMethod)
    {
      ValidationMethod = ValidationMethod + validationMethod;
    }

    public static void RemoveValidationMethod(Func<Import, ISession, string> validationMethod)
    {
      ValidationMethod = ValidationMethod - validationMethod;
    }
		/// <summary>
		/// The private setter means the chain changes only through the Add/Remove methods; each new
		/// chain is stored with Interlocked.Exchange.
		/// </summary>
		public static Action<ISession, Import> DeletedMethod { get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, Import> deletedMethod)
		{
			DeletedMethod = DeletedMethod + deletedMethod;
		}


		public static void RemoveDeletedMethod(Action<ISession, Import> deletedMethod)
		{
			DeletedMethod = DeletedMethod - deletedMethod;
		}


		public static Action<ISession, Import, string> UpdatedMethod  { get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, Import, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod + updatedMethod;
		}


		public static void RemoveUpdatedMethod(Action<ISession, Import, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod - updatedMethod;
		}


		public static Action<ISession, Import> SavedMethod { get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Updated callbacks receive the changed property name and run before the base update
		/// handling.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
		  if (UpdatedMethod != null)
		  {
			UpdatedMethod(_session, this, propertyName);
		  }
		  base.InvokeUpdatedMethods(propertyName);
		}

		public static void AddSavedMethod(Action<ISession, Import> savedMethod)
		{
			SavedMethod = SavedMethod + savedMethod;
		}


		public static void RemoveSavedMethod(Action<ISession, Import> savedMethod)
		{
			SavedMethod = SavedMethod - savedMethod;
		}

	}
}
