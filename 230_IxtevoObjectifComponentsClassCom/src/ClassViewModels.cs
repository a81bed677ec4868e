/*
 * Defines three view models, each paired through its ViewModel attribute with a view data type: a
 * dialog for a class generalization, an enumeration node with stereotype fields, and a view group
 * item for a referenced class diagram. CopyFromViewData fills the properties from view data
 * through their setters, so each changed value is validated where the setter does so and raises
 * PropertyChanged. Child view models are kept in fields and reported through GetChildren and
 * AddChild, with the parent link set on each. Entity-id properties compare with
 * EqualsIgnoreVersion, and GetObservedEntityIds lists the non-null ids each model watches.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	using System.Collections.Generic;

	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;


    /// <summary>
    /// Dialog model holding a note, a name, tab position settings, a read-only flag and one
    /// ElementViewModel child.
    /// </summary>
    [ViewModel(typeof(ClassGeneralizationDialogData))]
	public class ClassGeneralizationDialogModel : ValidatingViewModel
	{
		private string _note;
		private string _name;
		private ElementViewModel _element;
		private string _tabPositionSettings;
		private bool _isReadOnly;

		public ClassGeneralizationDialogModel()
			: base()
		{
		}

		public string Note
		{
			get
			{
				return _note;
			}
			set
			{
				// Validate runs before PropertyChanged, so listeners see the error state that
				// matches the new value.
				if (_note != value)
				{
					string oldValue = _note;
					_note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		public ElementViewModel Element
		{
			get
			{
				return _element;
			}
			set
			{
				// Compares by reference, so an equal but different ElementViewModel instance still
				// counts as a change and is re-parented.
				if (! ReferenceEquals(_element, value ))
				{
					_element = value;
					// A null Element is allowed and is stored without a parent link.
					if( _element != null )
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Runs every per-property check on each change, so the error state of all properties is
		/// refreshed together.
		/// </summary>
		protected override void Validate()
		{
			ValidateNote();
			ValidateName();
			ValidateElement();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
		}

		/// <summary>
		/// The error stays null, so this passes null to SetValidationError for Note on every run.
		/// </summary>
		private void ValidateNote()
		{
			string error = null;
			SetValidationError("Note", error);
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateElement()
		{
			string error = null;
			SetValidationError("Element", error);
		}

		/// <summary>
		/// Appends the Element child to the list built by the base class.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_element);
			return children;
		}

		/// <summary>
		/// Children named "Element" go straight into the field, without the Element setter, so no
		/// Validate or PropertyChanged runs; other names go to the base class. Every child gets
		/// this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				_element = (ElementViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassGeneralizationDialogData MyViewData = (ClassGeneralizationDialogData)viewData;
			Note = MyViewData.Note;
			Name = MyViewData.Name;
			TabPositionSettings = MyViewData.TabPositionSettings;
			// Gets or creates the ElementViewModel for the element's view data; a null element in
			// the view data clears Element.
			Element = (MyViewData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, MyViewData.Element) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ClassGeneralizationDialogData MyViewData = (ClassGeneralizationDialogData)viewData;
			MyViewData.Note = Note;
			MyViewData.Name = Name;
			// Writes back the element's view data, or null when no Element is set.
			MyViewData.Element = (Element != null) ? Element.GetViewData<ElementViewData>() : null;
			MyViewData.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// Watches only this model's own entity id, when it has one.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if (_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private void ValidateTabPositionSettings()
		{
			string error = null;
			SetValidationError("TabPositionSettings", error);
		}

		/// <summary>
		/// Unlike the other setters, this one raises PropertyChanged without calling Validate.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string error = null;
			SetValidationError("IsReadOnly", error);
		}
	}

	/// <summary>
	/// View model for an enumeration node, holding its name, position, stereotype name, id and
	/// hierarchy, and the id of an element position.
	/// </summary>
	[ViewModel(typeof(ClassNodeEnumerationViewData))]
	public class ClassNodeEnumerationViewModel : ValidatingViewModel
	{

		private string _name;
		private long _position;
		private string _stereoTypeName;
		private EntityId _elementPositionId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public long Position
		{
			get
			{
				return _position;
			}
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged("Position");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
			internal set
			{
				// The new id is stored even when no event follows, so a new version of the same
				// entity replaces the old one silently.
				var oldValue = this._elementPositionId;
				this._elementPositionId = value;
				// Raises the event when the id goes from null to a value, or when it points to
				// another entity; for example, the same entity with only a new version raises
				// nothing.
				if ((oldValue == null && value != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(value)))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				// Validate runs on every assignment, even when the id does not change.
				Validate();
				if ((oldValue == null && value != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(value)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		public ClassNodeEnumerationViewModel()
			: base()
		{
		}
		protected override void Validate()
		{
			ValidateName();
			ValidatePosition();
			ValidateStereoTypeName();
			ValidateElementPositionId();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}


		private void ValidatePosition()
		{
			string error = null;
			SetValidationError("Position", error);
		}


		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}


		private void ValidateElementPositionId()
		{
			string error = null;
			SetValidationError("ElementPositionId", error);
		}


		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}


		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassNodeEnumerationViewData MyViewData = (ClassNodeEnumerationViewData)viewData;
			Name = MyViewData.Name;
			Position = MyViewData.Position;
			StereoTypeName = MyViewData.StereoTypeName;
			ElementPositionId = MyViewData.ElementPositionId;
			StereoTypeId = MyViewData.StereoTypeId;
			StereoTypeHierarchy = MyViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// Writes back only Name and StereoTypeId; the other properties are copied in from view
		/// data but not out.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ClassNodeEnumerationViewData MyViewData = (ClassNodeEnumerationViewData)viewData;
			MyViewData.Name = Name;
			MyViewData.StereoTypeId = StereoTypeId;
		}

		/// <summary>
		/// Yields the model's own id, then ElementPositionId and StereoTypeId, skipping any that
		/// are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (ElementPositionId != null)
			{
				yield return ElementPositionId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}

	#region ViewModel View Groups

	#region View Group Item View Models

	/// <summary>
	/// View group item for a referenced class diagram; its setters are internal or private and only
	/// CopyFromViewData fills them.
	/// </summary>
	[ViewModel(typeof(ViewGroupItemReferencedClassDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ViewGroupItemReferencedClassDiagramViewModel : ViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
		/// Offers the Search and Checkout command extensions, combined as flags.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
			get { return CommandExtensionKind.Search | CommandExtensionKind.Checkout; }
		}

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				if ((oldValue == null && value != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(value)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			// Private setter: only CopyFromViewData assigns this child through the property.
			private set
			{
				if (!ReferenceEquals(_currentElementStateView, value))
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		public ViewGroupItemReferencedClassDiagramViewModel()
			: base()
		{
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}


		/// <summary>
		/// The "CurrentElementStateView" child is stored directly in the field with no
		/// PropertyChanged; every child gets this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CurrentElementStateView")
			{
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ViewGroupItemReferencedClassDiagramViewData MyViewData = (ViewGroupItemReferencedClassDiagramViewData)viewData;
			Name = MyViewData.Name;
			StereoTypeName = MyViewData.StereoTypeName;
			StereoTypeId = MyViewData.StereoTypeId;
			StereoTypeHierarchy = MyViewData.StereoTypeHierarchy;
			// Gets or creates the state child from its view data, or clears it when the view data
			// has none.
			CurrentElementStateView = (MyViewData.CurrentElementStateView != null) ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, MyViewData.CurrentElementStateView) : null;
		}

		/// <summary>
		/// Watches the model's own id and the stereotype id, skipping nulls.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}

	#endregion

	#endregion
}
