/*
 * Holds one software product's persisted settings (upgrade GUID, path, icons, flavour texts,
 * license data, installer images) and its releases, and lets other code hook into its lifecycle.
 * Static delegate slots for validation, save, delete and update are built up with the Add/Remove
 * methods and shared by every instance. OnSave, OnDelete, Validate and InvokeUpdatedMethods run
 * those slots with the current _session. Ownership is read through Owner and OwnedElements, with
 * NHibernate proxies resolved before the typed result is returned. The release list itself changes
 * only through the Internal methods; the public Add/Remove methods work by changing the release's
 * SoftwareProduct reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Proxy;
using NHibernate;
using NHibernate.Classic;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityNameAttribute("SoftwareProduct")]
			public class SoftwareProduct: IElement
	{
	
		#region "Fields"
	/// <summary>
	/// Backing list for Releases. It may hold NHibernate proxies, which the Releases getter
	/// unwraps, and it is written only by InternalAddItemToReleases and
	/// InternalRemoveItemFromReleases.
	/// </summary>
	private System.Collections.Generic.IList<Release> _releases = new System.Collections.Generic.List<Release>();
	private System.Guid _upgradeCode;
	private string _path;
	private bool _isRelativePath;
	/// <summary>
	/// One validator chain for the whole type, not per instance; it is filled by
	/// AddValidationMethod and read by Validate.
	/// </summary>
	private static Func<SoftwareProduct, ISession, string> _validationMethod;
	private bool _allowMajorStartAtZero;
	private bool _revisionsEnabled;
	private byte[] _clientAppIcon;
	private byte[] _serverAppIcon;
	private byte[] _clientAppFlavourIcon;
	private string _clientAppFlavour;
	private byte[] _licenseFile ;
	private long? _licenseFirmCode ;
	private string _webClientAppFlavour;
	private static Action<ISession, SoftwareProduct> _deletedMethod;
	private static Action<ISession, SoftwareProduct, string> _updatedMethod;
	private static Action<ISession, SoftwareProduct> _savedMethod;
	private string _androidAppFlavour;
	private byte[] _signCertificate;
	private byte[] _licenseFileEN ;

	
	private byte[] _wixDialogBackground ;


	private byte[] _wixTopBanner ;

	#endregion

	public SoftwareProduct()
	{
	}

	#region "Properties"
	public virtual System.Guid UpgradeCode
	{
		get
		{
			return _upgradeCode;
		}
		set
		{
			_upgradeCode = value;
		
		}
		
	}
	public virtual string Path
	{
		get
		{
			return _path;
		}
		set
		{
			_path = value;
		
		}
		
	}
	public virtual bool IsRelativePath
	{
		get
		{
			return _isRelativePath;
		}
		set
		{
			_isRelativePath = value;
		
		}
		
	}
	
	public static Func<SoftwareProduct, ISession, string> ValidationMethod
	{
		get
		{
			return _validationMethod;
		}
		private set
		{
			// The shared delegate reference is replaced with an atomic swap, so readers never see
			// a half-written value.
			System.Threading.Interlocked.Exchange(ref _validationMethod, value);
		}
	}


		#endregion

		#region "Event handling and notification helper methods"
	protected override void OnLoad()
	{
		base.OnLoad();
	}
	protected override void OnSave()
	{
		base.OnSave();
		// Save hooks run after the base save logic and receive the session captured by the
		// lifecycle callbacks.
		if (SavedMethod != null)
		{
			SavedMethod(_session, this);
		}

	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
 
	}
	protected override void OnDelete()
	{
		// Delete hooks run before base.OnDelete, so handlers still see the product as it was
		// before the base delete logic.
		if (DeletedMethod != null)
		{
			DeletedMethod(_session, this);
		}
		base.OnDelete();
	}
	public override void Validate()
	{
		base.Validate();
		if (ValidationMethod != null)
		{
			string msg = string.Empty;

			// Each validator is called on its own through the invocation list, because invoking
			// the combined delegate would return only the last validator's message.
			foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<SoftwareProduct, ISession, string>>())
			{
				string message = method(this, _session);
				// Empty messages add no blank lines. For example, "A", "" and "B" build "A", then
				// "A" again, then "A", a newline and "B".
				msg += (string.IsNullOrEmpty(msg) || string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + message;
			}

			// A single non-empty message is enough to reject the entity, and every message is
			// reported together.
			if (!string.IsNullOrEmpty(msg))
			{
				throw new NHibernate.Classic.ValidationFailure(msg);
			}
		}
	}


		#endregion
#region "Subsets"

		[SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<SoftwareProduct> ExtendingSoftwareProducts
		{
			get
			{
				IList<SoftwareProduct> result = new List<SoftwareProduct>();

				// If OwnedElements is null, the result is an empty collection. Owned elements of
				// other types are skipped. The result is a new snapshot, so changing it does not
				// change ownership.
				if (OwnedElements != null)
				{
                foreach (var item in OwnedElements)
                {
                    var casted = item as SoftwareProduct;
                    if (casted != null)
                    {
                        result.Add(casted);
                    }
                }
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<SoftwareProduct>(result);
		}
    }

		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual SoftwareProduct ExtendedSoftwareProduct
		{
			get
			{
				IElement element = InternalGetOwner();
				// An owner loaded lazily may be a proxy of a base type, which the `as` cast would
				// reject. The owner is therefore reloaded by Id and unproxied first. Without a
				// session, the cast is done on the proxy itself.
				if ((element is INHibernateProxy) && _session != null)
				{
					element = _session.Get<SoftwareProduct>(element.Id);
					if (element != null)
					{
						element = (SoftwareProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
					}
				}
				return element as SoftwareProduct;
}
			set
			{
				// Owner is assigned only when it actually changes. ExtendedSoftwareProduct and
				// Package share this single Owner, so setting one replaces the other.
				if ((Owner == null) || (!Owner.Equals(value)))
				{
					Owner = value;
				}
			}
		}

		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				IElement element = InternalGetOwner();
				// Follows the same proxy resolution as ExtendedSoftwareProduct, but loads and
				// casts the owner as IPackage.
				if ((element is INHibernateProxy) && _session != null)
				{
					element = _session.Get<IPackage>(element.Id);
					if (element != null)
					{
						element = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
					}
				}
				return element as IPackage;
			}
			set
			{
				if ((Owner == null) || (!Owner.Equals(value)))
				{
					Owner = value;
				}
			}
		}

#endregion
#region "Property"

	public virtual bool AllowMajorStartAtZero
	{
		get
		{
			return _allowMajorStartAtZero;
		}
		set
		{
			_allowMajorStartAtZero= value;
		
		}
		
	}
#endregion
#region "ValidationMethod manipulator"
public static void AddValidationMethod(Func<SoftwareProduct, ISession, string> validationMethod)
{
	// Combining with a null chain yields the new delegate alone. Adding the same method twice
	// makes it run twice.
	ValidationMethod = (Func<SoftwareProduct, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
}
public static void RemoveValidationMethod(Func<SoftwareProduct, ISession, string> validationMethod )
{
	// Delegate.Remove drops the last matching entry. When the last validator is removed, the chain
	// becomes null and Validate skips the hook.
	ValidationMethod = (Func<SoftwareProduct, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
}

#endregion

	public virtual bool RevisionsEnabled
	{
		get
		{
			return _revisionsEnabled;
		}
		set
		{
			_revisionsEnabled= value;
		
		}
		
	}
	/// <summary>
	///  An icon used when running program in client mode
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] ClientAppIcon
	{
		get
		{
			return _clientAppIcon;
		}
		set
		{
			_clientAppIcon = value;
		
		}
		
	}
	/// <summary>
	///  An icon used when running program in server mode
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] ServerAppIcon
	{
		get
		{
			return _serverAppIcon;
		}
		set
		{
			_serverAppIcon = value;
		
		}
		
	}
	/// <summary>
	///  An icon used in client mode, when application is running for specific flavour
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] ClientAppFlavourIcon
	{
		get
		{
			return _clientAppFlavourIcon;
		}
		set
		{
			_clientAppFlavourIcon = value;
		
		}
		
	}
	[LargeTextFormatAttribute("Undefined")]
	public virtual string ClientAppFlavour
	{
		get
		{
			return _clientAppFlavour;
		}
		set
		{
			_clientAppFlavour= value;
		
		}
		
	}
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] LicenseFile 	{
		get
		{
			return _licenseFile ;
		}
		set
		{
			_licenseFile = value;
		}
	}

	public virtual long? LicenseFirmCode 	{
		get
		{
			return _licenseFirmCode ;
		}
		set
		{
			_licenseFirmCode = value;
		}
	}
	[LargeTextFormatAttribute("Undefined")]
	public virtual string WebClientAppFlavour
	{
		get
		{
			return _webClientAppFlavour;
		}
		set
		{
			_webClientAppFlavour= value;
		
		}
		
	}

/// <summary>
/// Delete hook chain shared by all instances; OnDelete invokes it.
/// </summary>
public static Action<ISession, SoftwareProduct> DeletedMethod
{
	get
	{
		return _deletedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
	}
}


public static void AddDeletedMethod(Action<ISession, SoftwareProduct> deletedMethod)
{
	DeletedMethod = (Action<ISession, SoftwareProduct>)Delegate.Combine(DeletedMethod, deletedMethod);
}

public static void RemoveDeletedMethod(Action<ISession, SoftwareProduct> deletedMethod)
{
	DeletedMethod = (Action<ISession, SoftwareProduct>)Delegate.Remove(DeletedMethod, deletedMethod);
}



/// <summary>
/// Update hook chain; InvokeUpdatedMethods calls it with the name of the property that changed.
/// </summary>
public static Action<ISession, SoftwareProduct, string> UpdatedMethod
{
	get
	{
		return _updatedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
	}
}


public static void AddUpdatedMethod(Action<ISession, SoftwareProduct, string> updatedMethod)
{
	UpdatedMethod = (Action<ISession, SoftwareProduct, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
}

public static void RemoveUpdatedMethod(Action<ISession, SoftwareProduct, string> updatedMethod)
{
	UpdatedMethod = (Action<ISession, SoftwareProduct, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
}



/// <summary>
/// Save hook chain; OnSave invokes it after the base save.
/// </summary>
public static Action<ISession, SoftwareProduct> SavedMethod
{
	get
	{
		return _savedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _savedMethod, value);
	}
}


public static void AddSavedMethod(Action<ISession, SoftwareProduct> savedMethod)
{
	SavedMethod = (Action<ISession, SoftwareProduct>)Delegate.Combine(SavedMethod, savedMethod);
}
	[LargeTextFormatAttribute("Undefined")]
	public virtual string AndroidAppFlavour
	{
		get
		{
			return _androidAppFlavour;
		}
		set
		{
			_androidAppFlavour= value;
			// Unlike the plain setters above, this setter and the ones below notify update hooks
			// with the property name after storing the value.
			InvokeUpdatedMethods("AndroidAppFlavour");
		}
	}



public static void RemoveSavedMethod(Action<ISession, SoftwareProduct> savedMethod)
{
	SavedMethod = (Action<ISession, SoftwareProduct>)Delegate.Remove(SavedMethod, savedMethod);
}
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] SignCertificate
	{
		get
		{
			return _signCertificate;
		}
		set
		{
			_signCertificate = value;
			InvokeUpdatedMethods("SignCertificate");
		}
	}
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] LicenseFileEN 	{
		get
		{
			return _licenseFileEN ;
		}
		set
		{
			_licenseFileEN = value;
			InvokeUpdatedMethods("LicenseFileEN");
		}
	}
	/// <summary>
	///  Image displayed in MSI's welcome dialog
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] WixDialogBackground
	{
		get
		{
			return _wixDialogBackground;
		}
		set
		{
			_wixDialogBackground= value;
			InvokeUpdatedMethods("WixDialogBackground");
		}
	}
	/// <summary>
	///  Image displayed in MSI's header on installation dialogs
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] WixTopBanner
	{
		get
		{
			return _wixTopBanner;
		}
		set
		{
			_wixTopBanner= value;
			InvokeUpdatedMethods("WixTopBanner");
		}
	}

public override void InvokeUpdatedMethods(string propertyName)
{
	// The type's own update hooks run before the base notification.
	if (UpdatedMethod != null)
	{
		UpdatedMethod(_session, this, propertyName);
	}
	base.InvokeUpdatedMethods(propertyName);
}
	#region "ObjectSets"
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Release> Releases
		{
			get
			{
				System.Collections.Generic.IList<Release> valueList = new System.Collections.Generic.List<Release>();
				// Each proxy is initialized if needed, which can load it from the session, and is
				// replaced by its real implementation. Callers therefore get concrete Release
				// objects in a new read-only list.
				for (int i = 0; i < _releases.Count; i++)
				{
					Release item = _releases[i];
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (Release)initializer.GetImplementation();
					}
					valueList.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<Release>(valueList);
			}
		}

		public virtual void AddItemToReleases(Release item)
		{
			// The list is not touched here. Only the release's back-reference is set, and nothing
			// happens when it already points at this product.
			if (item.SoftwareProduct != this)
			{
		    item.SoftwareProduct = this;
			}
		}

			/// <summary>
			/// Appends with no duplicate check, so callers must make sure the release is not
			/// already present.
			/// </summary>
			protected internal virtual void InternalAddItemToReleases(Release item)
		{
			_releases.Add(item);
		}

		public virtual void RemoveItemFromReleases(Release item)
		{
			// Removal is ignored while the product itself is deleted.
			if (IsEntityDeleted)
			{
                return;
			}
			// A deleted release is dropped straight from the list, and its reference is left as it
			// is.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromReleases(item);
                return;
            }
			// Otherwise the back-reference is cleared, but only if it still points at this
			// product.
			if (item.SoftwareProduct == this)
			{
			    item.SoftwareProduct = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromReleases(Release item)
	{
		// The list is left intact while the product is being deleted.
		if (!IsEntityDeleted)
		{
			_releases.Remove(item);
		}
	}
	#endregion
	}
}
