/*
 * Backs a dialog for editing a block diagram lane. It loads a BlockDiagramLaneDialogData into
 * bindable properties, re-runs the full Validate pass whenever most of them change, and writes the
 * editable subset back in CopyToViewData. The Element and DialogSettings child view models are
 * created through ViewModelFactory on load, parented to this model and reported through
 * GetChildren. PackageHasChanged is state shared by the PackageId setter and CopyFromViewData: it
 * turns true on a package switch and is cleared only at the end of a load. InitOwner links the
 * dialog to the view model that opened it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(BlockDiagramLaneDialogData))]
	public class BlockDiagramLaneDialogModel : ValidatingViewModel
	{
		private string _packageName;
		/// <summary>
		/// The setter is internal and, unlike the editable properties, does not call Validate; it
		/// only raises a change notification when the text differs.
		/// </summary>
		public string PackageName
		{
			get
			{
				return _packageName;
			}
			internal set
			{
				if (_packageName != value)
				{
					_packageName = value;
					FirePropertyChanged("PackageName");
				}
			}
		}

		private OrientationKind _orientation;
		/// <summary>
		/// An unchanged value returns early, so neither Validate nor the notification runs. A new
		/// value is stored first so that Validate sees it.
		/// </summary>
		public OrientationKind Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				if (_orientation != value)
				{
					var oldValue = _orientation;
					_orientation = value;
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
				return _start;
			}
			set
			{
				if (_start != value)
				{
					var oldValue = _start;
					_start = value;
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
				return _width;
			}
			set
			{
				if (_width != value)
				{
					var oldValue = _width;
					_width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}

		private EntityId _packageId;
		/// <summary>
		/// This setter has no early return: every assignment stores the value and re-runs Validate,
		/// even when the same id is set again.
		/// </summary>
		public EntityId PackageId
		{
			get
			{
				return _packageId;
			}
			set
			{
				EntityId oldValue = _packageId;
				_packageId = value;
				// PackageHasChanged only ever goes from false to true here. Setting the id back to
				// its earlier value leaves it true until the next CopyFromViewData.
				if (!EntityId.AreEqualIgnoreVersion(oldValue, value))
				{
					PackageHasChanged = true;
				}
				Validate();

				// A notification is raised when a null id becomes non-null, or when the old id is
				// not EqualsIgnoreVersion to the new one. An id that EqualsIgnoreVersion matches
				// raises nothing, and neither does null to null.
				if (oldValue == null && _packageId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId))
				{
					FirePropertyChanged("PackageId");
				}
			}
		}

		public BlockDiagramLaneDialogModel()
		{
		}

		/// <summary>
		/// Runs every per-property check in a fixed order, each writing its result through
		/// SetValidationError. Among these checks only ValidateName can record a non-null error.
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
			ValidateElement();
			ValidateIsReadOnly();
			ValidatePackageHasChanged();
			ValidateRemoveAllNodes();
			ValidateLaneHasNoveReferences();
			ValidateDiagram();
			ValidateDialogSettings();
		}

		private void ValidatePackageName()
		{
			string error = null;





			SetValidationError("PackageName", error);
		}

		private void ValidateOrientation()
		{
			string error = null;





			SetValidationError("Orientation", error);
		}

		private void ValidateStart()
		{
			string error = null;





			SetValidationError("Start", error);
		}

		private void ValidateWidth()
		{
			string error = null;





			SetValidationError("Width", error);
		}

		private void ValidatePackageId()
		{
			string error = null;





			SetValidationError("PackageId", error);
		}

		/// <summary>
		/// Assigning through the public setters means each changed value triggers Validate and a
		/// change notification. PackageHasChanged is reset after PackageId so that a load never
		/// counts as a package switch. For example, if data.PackageId differs from the current id,
		/// the PackageId setter sets the flag to true and the last line clears it.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (BlockDiagramLaneDialogData)viewData;
			Description = data.Description;
			PackageName = data.PackageName;
			Orientation = data.Orientation;
			Start = data.Start;
			Width = data.Width;
			Name = data.Name;
			PackageId = data.PackageId;
			TabPositionSettings = data.TabPositionSettings;
			RemoveAllNodes = data.RemoveAllNodes;
			LaneHasNoveReferences = data.LaneHasNoveReferences;
			// Null child data leaves the property null rather than creating a child; GetOrCreate
			// receives this model as the owner.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
			PackageHasChanged = false;
		}

		/// <summary>
		/// PackageName, LaneHasNoveReferences, PackageHasChanged and Diagram are not copied back
		/// into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (BlockDiagramLaneDialogData)viewData;
			data.Description = Description;
			data.Orientation = Orientation;
			data.Start = Start;
			data.Width = Width;
			data.Name = Name;
			data.PackageId = PackageId;
			data.TabPositionSettings = TabPositionSettings;
			data.Element = Element != null ? Element.GetViewData<Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
			data.RemoveAllNodes = RemoveAllNodes;
		}

		/// <summary>
		/// Yields at most two ids, the model's own EntityId first and then PackageId, skipping
		/// whichever is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
if (EntityId != null)
{
    yield return EntityId;
}
if (PackageId != null)
{
    yield return PackageId;
}
		}

		private ElementViewModel _element;
		public ElementViewModel Element
		{
			get
			{
				return _element;
			}
			set
			{
				if (_element != value)
				{
					_element = value;
					// The new child is parented before Validate and the notification run, so
					// listeners see it already attached to this model.
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		private void ValidateElement()
		{
			string error = null;





			SetValidationError("Element", error);
		}

		/// <summary>
		/// The two child fields are appended after the base children whether or not they are set.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var childViewModels = base.GetChildren();
			childViewModels.Add(_element);
			childViewModels.Add(_dialogSettings);
			return childViewModels;
		}

		/// <summary>
		/// Writes straight to the backing fields, so unlike the Element and DialogSettings setters
		/// no Validate or notification runs. Every child, including those handed to the base, is
		/// then parented to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				_element = (ElementViewModel)childViewModel;
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					var oldValue = _description;
					_description = value;
					Validate();
					FirePropertyChanged("Description");
				}
			}
		}

		private void ValidateDescription()
		{
			string error = null;





			SetValidationError("Description", error);
		}

		private string _name;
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
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private void ValidateName()
		{
			string error = null;
			// This is the only check here that can fail: a null or empty name yields the localized
			// NameIsEmpty message, and any other string records null.
			if (string.IsNullOrEmpty(_name))
			{
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", error);
		}

		private string _tabPositionSettings;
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
					var oldValue = _tabPositionSettings;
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

		private bool _isReadOnly;
		/// <summary>
		/// Changing IsReadOnly raises a notification but does not re-run Validate. Neither
		/// CopyFromViewData nor CopyToViewData touches it.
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

		/// <summary>
		/// Takes the owner's EntityId as OwnerEntityId, then makes the owner this model's parent.
		/// ownerViewModel must not be null, since its EntityId is read first.
		/// </summary>
		internal void InitOwner(ViewModel ownerViewModel)
		{
			OwnerEntityId = ownerViewModel.EntityId;
			SetParentViewModel(ownerViewModel);
		}

		private void ValidateIsReadOnly()
		{
			string error = null;





			SetValidationError("IsReadOnly", error);
		}

		/// <summary>
		/// Set to true by the PackageId setter and back to false only by CopyFromViewData.
		/// </summary>
		public bool PackageHasChanged { get; private set; }

		private bool _removeAllNodes;
		public bool RemoveAllNodes
		{
			get
			{
				return _removeAllNodes;
			}
			set
			{
				if (_removeAllNodes != value)
				{
					var oldValue = _removeAllNodes;
					_removeAllNodes = value;
					Validate();
					FirePropertyChanged("RemoveAllNodes");
				}
			}
		}

		private void ValidatePackageHasChanged()
		{
			string error = null;





			SetValidationError("PackageHasChanged", error);
		}

		private void ValidateRemoveAllNodes()
		{
			string error = null;





			SetValidationError("RemoveAllNodes", error);
		}

		private bool _laneHasNoveReferences;
		public bool LaneHasNoveReferences
		{
			get
			{
				return _laneHasNoveReferences;
			}
			set
			{
				if (_laneHasNoveReferences != value)
				{
					var oldValue = _laneHasNoveReferences;
					_laneHasNoveReferences = value;
					Validate();
					FirePropertyChanged("LaneHasNoveReferences");
				}
			}
		}

		private void ValidateLaneHasNoveReferences()
		{
			string error = null;





			SetValidationError("LaneHasNoveReferences", error);
		}

		/// <summary>
		/// A plain auto-property: assigning it neither validates nor notifies, although Validate
		/// includes a Diagram check.
		/// </summary>
		public DiagramViewModel Diagram { get; set; }

		private void ValidateDiagram()
		{
			string error = null;





			SetValidationError("Diagram", error);
		}

		private DialogSettingsViewModel _dialogSettings;
		/// <summary>
		/// Follows the same pattern as Element: a new non-null child is parented to this model
		/// before validation and notification.
		/// </summary>
		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				if (_dialogSettings != value)
				{
_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}

		private void ValidateDialogSettings()
		{
			string error = null;





			SetValidationError("DialogSettings", error);
		}
	}
}
