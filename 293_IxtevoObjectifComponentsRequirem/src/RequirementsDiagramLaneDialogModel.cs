/*
 * Holds the editable state of a requirements diagram lane dialog and keeps it in step with a
 * RequirementsDiagramLaneDialogData record. CopyFromViewData loads every field through the
 * property setters, and CopyToViewData writes them back. Each setter that changes a value reruns
 * the whole Validate pass and then raises a change event. Only Name carries a real rule, so the
 * dialog's error state depends on the name being non-blank. PackageId is compared ignoring version
 * and can set PackageHasChanged, which a load then resets. Element and DialogSettings are child
 * view models parented to this dialog.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaDiagram;

// Generated class, it may be changed, but changes will be reverted to the generated version.
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModelAttribute(typeof(RequirementsDiagramLaneDialogData))]
	public class RequirementsDiagramLaneDialogModel : ValidatingViewModel
	{
		private string _description;
		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				// Setters skip both Validate and the change event when the new value equals the
				// stored one, so reassigning the same text raises nothing.
				if (this._description != value)
				{
					var oldValue = this._description;
					this._description = value;
					Validate();
					FirePropertyChanged("Description");
				}
			}
		}
		private string _packageName;
		public string PackageName
		{
			get
			{
				return this._packageName;
			}
			set
			{
				if (this._packageName != value)
				{
					var oldValue = this._packageName;
					this._packageName = value;
					Validate();
					FirePropertyChanged("PackageName");
				}
			}
		}
		private OrientationKind _orientation;
		public OrientationKind Orientation
		{
			get
			{
				return this._orientation;
			}
			set
			{
				if (this._orientation != value)
				{
					var oldValue = this._orientation;
					this._orientation = value;
					Validate();
					FirePropertyChanged("Orientation");
				}
			}
		}
		private double _start;
		public double Start
		{
			get
			{
				return this._start;
			}
			set
			{
				if (this._start != value)
				{
					var oldValue = this._start;
					this._start = value;
					Validate();
					FirePropertyChanged("Start");
				}
			}
		}
		private double _width;
		public double Width
		{
			get
			{
				return this._width;
			}
			set
			{
				if (this._width != value)
				{
					var oldValue = this._width;
					this._width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}
		private string _name;
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this._name != value)
				{
					var oldValue = this._name;
					this._name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		private EntityId _packageId;
		public EntityId PackageId
		{
			get
			{
				return this._packageId;
			}
			set
			{
				// Unlike the other setters, this one runs its body on every assignment, even for
				// the same id. Equality is judged ignoring version, so an id that differs only in
				// version neither flags a package change nor raises PackageId.
				var oldValue = this._packageId;
				this._packageId = value;
				// PackageHasChanged is only ever set to true here; once set, it stays true until
				// CopyFromViewData clears it.
				if (!EntityId.AreEqualIgnoreVersion(oldValue, value))
				{
					PackageHasChanged = true;
				}
				Validate();
				// Raises the event when an id appears where there was none, or when a non-null old
				// id differs from the new one ignoring version; a change from null to null raises
				// nothing.
				if (oldValue == null && this._packageId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._packageId))
				{
					FirePropertyChanged("PackageId");
				}
			}
		}
		private string _tabPositionSettings;
		public string TabPositionSettings
		{
			get
			{
				return this._tabPositionSettings;
			}
			set
			{
				if (this._tabPositionSettings != value)
				{
					var oldValue = this._tabPositionSettings;
					this._tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}
		private bool _removeAllNodes;
		public bool RemoveAllNodes
		{
			get
			{
				return this._removeAllNodes;
			}
			set
			{
				if (this._removeAllNodes != value)
				{
					var oldValue = this._removeAllNodes;
					this._removeAllNodes = value;
					Validate();
					FirePropertyChanged("RemoveAllNodes");
				}
			}
		}
		private bool _laneHasNoveReferences;
		public bool LaneHasNoveReferences
		{
			get
			{
				return this._laneHasNoveReferences;
			}
			set
			{
				if (this._laneHasNoveReferences != value)
				{
					var oldValue = this._laneHasNoveReferences;
					this._laneHasNoveReferences = value;
					Validate();
					FirePropertyChanged("LaneHasNoveReferences");
				}
			}
		}
		private ElementViewModel _element;
		public ElementViewModel Element
		{
			get
			{
				return this._element;
			}
			set
			{
				if (this._element != value)
				{
					var oldValue = this._element;
					this._element = value;
					// A new element is made a child of this dialog before validation runs; a null
					// element is stored without any parent call.
					if (this._element != null)
					{
						this._element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}
		/// <summary>
		/// Creates an instance of the <see cref="RequirementsDiagramLaneDialogModel"/> class.
		/// </summary>
		public RequirementsDiagramLaneDialogModel()
			: base()
		{
		}
		/// <summary>
		/// Runs every field's check in turn. All checks except ValidateName pass a null message,
		/// which clears any earlier error for that field, so the only error this model can report
		/// is an empty Name.
		/// </summary>
		protected override void Validate()
		{
			ValidateDescription();
			ValidatePackageName();
			ValidateOrientation();
			ValidateStart();
			ValidateWidth();
			ValidateName();
			ValidatePackageId();
			ValidateTabPositionSettings();
			ValidateRemoveAllNodes();
			ValidateLaneHasNoveReferences();
			ValidateElement();
			ValidateDiagram();
			ValidateIsReadOnly();
			ValidatePackageHasChanged();
			ValidateDialogSettings();
		}
		private void ValidateDescription()
		{
			string errorMessage = null;
			SetValidationError("Description", errorMessage);
		}
		private void ValidatePackageName()
		{
			string errorMessage = null;
			SetValidationError("PackageName", errorMessage);
		}
		private void ValidateOrientation()
		{
			string errorMessage = null;
			SetValidationError("Orientation", errorMessage);
		}
		private void ValidateStart()
		{
			string errorMessage = null;
			SetValidationError("Start", errorMessage);
		}
		private void ValidateWidth()
		{
			string errorMessage = null;
			SetValidationError("Width", errorMessage);
		}
		private void ValidateName()
		{
			string errorMessage = null;
			// Null, empty and whitespace-only names all fail. For example, setting Name to two
			// spaces makes IsNullOrWhiteSpace true and records the localized empty-name message
			// under Name.
			if (string.IsNullOrWhiteSpace(this._name))
			{
				errorMessage = CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", errorMessage);
		}
		private void ValidatePackageId()
		{
			string errorMessage = null;
			SetValidationError("PackageId", errorMessage);
		}
		private void ValidateTabPositionSettings()
		{
			string errorMessage = null;
			SetValidationError("TabPositionSettings", errorMessage);
		}
		private void ValidateRemoveAllNodes()
		{
			string errorMessage = null;
			SetValidationError("RemoveAllNodes", errorMessage);
		}
		private void ValidateLaneHasNoveReferences()
		{
			string errorMessage = null;
			SetValidationError("LaneHasNoveReferences", errorMessage);
		}
		private void ValidateElement()
		{
			string errorMessage = null;
			SetValidationError("Element", errorMessage);
		}
		/// <summary>
		/// Adds the Element and DialogSettings children after the base children, so the framework
		/// reaches them when it walks the view-model tree.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.Add(this._element);
			result.Add(this._dialogSettings);
			return result;
		}
		/// <summary>
		/// Stores a framework-supplied child straight into its field, bypassing the property
		/// setter, so neither Validate nor a change event runs. Every child, including those
		/// handled by the base class, is then parented to this dialog.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				this._element = (ElementViewModel)childViewModel;
			}
			else if (propertyName == "DialogSettings")
			{
				this._dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Every value goes through its property setter, so each field that changes reruns Validate
		/// and raises its event during the load.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RequirementsDiagramLaneDialogData viewDataToCopyFrom = (RequirementsDiagramLaneDialogData)viewData;
			this.Description = viewDataToCopyFrom.Description;
			this.PackageName = viewDataToCopyFrom.PackageName;
			this.Orientation = viewDataToCopyFrom.Orientation;
			this.Start = viewDataToCopyFrom.Start;
			this.Width = viewDataToCopyFrom.Width;
			this.Name = viewDataToCopyFrom.Name;
			this.PackageId = viewDataToCopyFrom.PackageId;
			this.TabPositionSettings = viewDataToCopyFrom.TabPositionSettings;
			this.RemoveAllNodes = viewDataToCopyFrom.RemoveAllNodes;
			this.LaneHasNoveReferences = viewDataToCopyFrom.LaneHasNoveReferences;
			// Child view data is turned into view models through ViewModelFactory.GetOrCreate with
			// this dialog as parent; absent data leaves the child null.
			this.Element = viewDataToCopyFrom.Element == null ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, viewDataToCopyFrom.Element);
			this.DialogSettings = viewDataToCopyFrom.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, viewDataToCopyFrom.DialogSettings);
			// Must stay after the PackageId assignment: that setter may have flagged a change, and
			// clearing the flag here makes a freshly loaded package count as unchanged.
			this.PackageHasChanged = false;
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsDiagramLaneDialogData viewDataToCopyTo = (RequirementsDiagramLaneDialogData)viewData;
			viewDataToCopyTo.Description = this.Description;
			viewDataToCopyTo.PackageName = this.PackageName;
			viewDataToCopyTo.Orientation = this.Orientation;
			viewDataToCopyTo.Start = this.Start;
			viewDataToCopyTo.Width = this.Width;
			viewDataToCopyTo.Name = this.Name;
			// LaneHasNoveReferences is read from the data but not written
			// back here, so edits to it do not reach the outgoing data.
			viewDataToCopyTo.PackageId = this.PackageId;
			viewDataToCopyTo.TabPositionSettings = this.TabPositionSettings;
			viewDataToCopyTo.Element = this.Element == null ? null : this.Element.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>();
			viewDataToCopyTo.DialogSettings = this.DialogSettings == null ? null : this.DialogSettings.GetViewData<CoreComponent.CoreViewDatas.DialogSettingsViewData>();
			viewDataToCopyTo.RemoveAllNodes = this.RemoveAllNodes;
		}
		/// <summary>
		/// Yields this dialog's own id and then its package id, skipping either one when null, so
		/// nothing is observed when both are unset.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.PackageId != null)
			{
				yield return this.PackageId;
			}
		}
		public DiagramViewModel Diagram { get; set; }
		/// <summary>
		/// Records the owner's entity id and makes the owner the parent; the region dialog calls
		/// this before adding a lane to its collection.
		/// </summary>
		internal void InitOwner(ViewModel ownerViewModel)
		{
			OwnerEntityId = ownerViewModel.EntityId;
			SetParentViewModel(ownerViewModel);
		}
		private bool _isReadOnly;
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			// Changes to IsReadOnly raise an event but, unlike the data fields, do not rerun
			// Validate.
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		/// <summary>
		/// Only the PackageId setter sets this to true, and only CopyFromViewData sets it back to
		/// false.
		/// </summary>
		public bool PackageHasChanged { get; private set; }
		private void ValidateDiagram()
		{
			string errorMessage = null;
			SetValidationError("Diagram", errorMessage);
		}
		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}
		private void ValidatePackageHasChanged()
		{
			string errorMessage = null;
			SetValidationError("PackageHasChanged", errorMessage);
		}
		private DialogSettingsViewModel _dialogSettings;
		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return this._dialogSettings;
			}
			set
			{
				if (this._dialogSettings != value)
				{
					var oldValue = this._dialogSettings;
					this._dialogSettings = value;
					// As with Element, a new settings child is parented to this dialog before
					// validation runs.
					if (this._dialogSettings != null)
					{
						this._dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}
		private void ValidateDialogSettings()
		{
			string errorMessage = null;
			SetValidationError("DialogSettings", errorMessage);
		}
	}
}
