/*
 * Holds the page, margin, file and format settings for exporting a project plan as a view model
 * that binds to the dialog and syncs with ProjectPlanExportDocumentSettingsData. Page width and
 * height are stored in inches and shown in a selectable unit. The width and height setters, the
 * preset selection and the orientation flag all feed each other. Typing dimensions first loads
 * them into the editable custom preset, then switches to any fixed preset whose size matches in
 * either orientation. Selecting a preset writes its size back in the current orientation. Every
 * setter validates and fires change notifications for each property it affects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ProjectPlanExportDocumentSettingsData))]
	public class ProjectPlanExportDocumentSettingsModel : ValidatingViewModel, IViewExportSettings
	{
		#region Fields
		/// <summary>
		/// Stored in inches whatever unit is shown; the SelectedUnit properties convert on each get
		/// and set.
		/// </summary>
		private double _pageWidthInInch;
		private double _pageHeightInInch;
		private string _folderPath;
		private string _fileName;
		private double _pageMarginTopInInch;
		private double _pageMarginBottomInInch;
		private double _pageMarginLeftInInch;
		private double _pageMarginRightInInch;
		private ProjectPlanExportPageSizeUnit _selectedPageWidthUnit;
		private ProjectPlanExportPageSizeUnit _selectedPageHeightUnit;
		private ProjectPlanExportPageSizeViewModel _selectedPageSizePreset;
		private ProjectPlanExportFileFormat _selectedFileFormat;
		/// <summary>
		/// Holds the fixed DIN presets plus exactly one editable custom preset, which the lookups
		/// below find as the first entry with IsReadOnly false.
		/// </summary>
		private readonly ViewModelCollection<ProjectPlanExportPageSizeViewModel> _pageSizePresets = new ViewModelCollection<ProjectPlanExportPageSizeViewModel>();
		#endregion

		#region Properties
		/// <summary>
		/// Wraps _pageSizePresets so binders see additions and removals but cannot change the list;
		/// items are added only through the methods of this class.
		/// </summary>
		public ReadOnlyObservableCollection<ProjectPlanExportPageSizeViewModel> PageSizePresets { get; private set; }

		public double PageWidthInInch
		{
			get
			{
				return _pageWidthInInch;
			}
			set
			{
				if (_pageWidthInInch != value)
				{
					var oldValue = _pageWidthInInch;
					_pageWidthInInch = value;
					// The custom preset is first loaded with the new width and the current height
					// and selected. The search below then replaces it with a fixed preset if the
					// new size matches one.
					var customPreset = _pageSizePresets.FirstOrDefault(s => !s.IsReadOnly);
					if (customPreset != null)
					{
						customPreset.WidthInInch = value;
						customPreset.HeightInInch = _pageHeightInInch;
						SelectedPageSizePreset = customPreset;
					}
					FindAndSetPageSizePresetForPageDimensions();
					Validate();
					FirePropertyChanged("PageWidthInInch");
				}
			}
		}
		
		/// <summary>
		/// Mirrors PageWidthInInch: the custom preset gets the current width and the new height
		/// before the preset search.
		/// </summary>
		public double PageHeightInInch
		{
			get
			{
				return _pageHeightInInch;
			}
			set
			{
				if (_pageHeightInInch != value)
				{
					var oldValue = _pageHeightInInch;
					_pageHeightInInch = value;
					var customPreset = _pageSizePresets.FirstOrDefault(s => !s.IsReadOnly);
					if (customPreset != null)
					{
						customPreset.WidthInInch = _pageWidthInInch;
						customPreset.HeightInInch = value;
						SelectedPageSizePreset = customPreset;
					}
					FindAndSetPageSizePresetForPageDimensions();
					Validate();
					FirePropertyChanged("PageHeightInInch");
				}
			}
		}
		
		/// <summary>
		/// Compares exactly, in both orientations, so a 297 x 210 mm landscape page still selects
		/// the 210 x 297 mm DinA4 entry. With no match it falls back to the custom preset. The
		/// selection setter runs only when the found preset differs from the current one, so
		/// reselecting the same preset leaves the fields alone.
		/// </summary>
		private void FindAndSetPageSizePresetForPageDimensions()
		{
			// landscape width/height can be switched
			var preset = PageSizePresets.FirstOrDefault(p => (p.WidthInInch.Equals(PageWidthInInch) && p.HeightInInch.Equals(PageHeightInInch))
			                                                 || (p.WidthInInch.Equals(PageHeightInInch) && p.HeightInInch.Equals(PageWidthInInch)));
			if (preset == null)
			{
				preset = _pageSizePresets.FirstOrDefault(s => !s.IsReadOnly);
			}
			if (preset != null)
			{
				SelectedPageSizePreset = preset;
			}
		}

		/// <summary>
		/// Example: 8.27 inches read with Centimeter selected is about 21 after conversion by
		/// ProjectPlanExportPageSizeCalculator. Writing converts back to inches and goes through
		/// PageWidthInInch, so preset matching still happens.
		/// </summary>
		public double PageWidthInSelectedUnit
		{
			get
			{
				return ProjectPlanExportPageSizeCalculator.GetSizeInUnit(PageWidthInInch, SelectedPageWidthUnit);
			}
			set
			{
				var sizeInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(value, SelectedPageWidthUnit);
				if (PageWidthInInch != sizeInInch)
				{
					PageWidthInInch = sizeInInch;
					// Besides the width, the preset and the orientation can change as a side
					// effect of the PageWidthInInch setter, so those are notified here as well.
					FirePropertyChanged("PageWidthInInch");
					FirePropertyChanged("PageWidthInSelectedUnit");
					FirePropertyChanged("SelectedPageSizePreset");
					FirePropertyChanged("IsPortraitOrientation");
				}
			}
		}
		
		public double PageHeightInSelectedUnit
		{
			get
			{
				return ProjectPlanExportPageSizeCalculator.GetSizeInUnit(PageHeightInInch, SelectedPageHeightUnit);
			}
			set
			{
				var sizeInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(value, SelectedPageHeightUnit);
				if (PageHeightInInch != sizeInInch)
				{
					PageHeightInInch = sizeInInch;
					FirePropertyChanged("PageHeightInInch");
					FirePropertyChanged("PageHeightInSelectedUnit");
					FirePropertyChanged("SelectedPageSizePreset");
					FirePropertyChanged("IsPortraitOrientation");
				}
			}
		}

		public string FolderPath
		{
			get
			{
				return _folderPath;
			}
			set
			{
				if (_folderPath != value)
				{
					var oldValue = _folderPath;
					_folderPath = value;
					Validate();
					FirePropertyChanged("FolderPath");
				}
			}
		}
		
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				if (_fileName != value)
				{
					var oldValue = _fileName;
					_fileName = value;
					Validate();
					FirePropertyChanged("FileName");
				}
			}
		}

		/// <summary>
		/// The new value is dereferenced at once, so callers pass a preset, not null. Writing the
		/// backing fields directly, not the dimension setters, keeps this from starting another
		/// preset search.
		/// </summary>
		public ProjectPlanExportPageSizeViewModel SelectedPageSizePreset
		{
			get
			{
				return _selectedPageSizePreset;
			}
			set
			{
				if (_selectedPageSizePreset != value)
				{
					_selectedPageSizePreset = value;
					// Read from the current fields before they are overwritten, so the page keeps
					// its orientation. Example: the page is 11.69 x 8.27 inches, landscape, and
					// DinA4 (8.27 x 11.69) is picked. isHeightGreater is true and
					// isPortraitOrientation is false, so width becomes 11.69 and height becomes
					// 8.27.
					var isPortraitOrientation = IsPortraitOrientation;
					var isHeightGreater = _selectedPageSizePreset.HeightInInch > _selectedPageSizePreset.WidthInInch;
					_pageWidthInInch = isHeightGreater == isPortraitOrientation ? _selectedPageSizePreset.WidthInInch : _selectedPageSizePreset.HeightInInch;
					_pageHeightInInch = isHeightGreater == isPortraitOrientation ? _selectedPageSizePreset.HeightInInch : _selectedPageSizePreset.WidthInInch;
					Validate();
					FirePropertyChanged("SelectedPageSizePreset");
					FirePropertyChanged("PageWidthInInch");
					FirePropertyChanged("PageHeightInInch");
					FirePropertyChanged("PageWidthInSelectedUnit");
					FirePropertyChanged("PageHeightInSelectedUnit");
					FirePropertyChanged("IsPortraitOrientation");
				}
			}
		}
		
		/// <summary>
		/// Width and height units are kept equal. Setting one sets the other, and the recursion
		/// stops because the inner call then finds its own value unchanged. Some notifications fire
		/// twice along the way.
		/// </summary>
		public ProjectPlanExportPageSizeUnit SelectedPageWidthUnit
		{
			get
			{
				return _selectedPageWidthUnit;
			}
			set
			{
				if (_selectedPageWidthUnit != value)
				{
					_selectedPageWidthUnit = value;
					SelectedPageHeightUnit = value;
					FirePropertyChanged("PageWidthInSelectedUnit");
					FirePropertyChanged("PageHeightInSelectedUnit");
					FirePropertyChanged("SelectedPageWidthUnit");
					FirePropertyChanged("SelectedPageHeightUnit");
				}
			}
		}
		
		/// <summary>
		/// Mirror of SelectedPageWidthUnit; the call to SelectedPageWidthUnit returns without
		/// effect when the change started there.
		/// </summary>
		public ProjectPlanExportPageSizeUnit SelectedPageHeightUnit
		{
			get
			{
				return _selectedPageHeightUnit;
			}
			set
			{
				if (_selectedPageHeightUnit != value)
				{
					_selectedPageHeightUnit = value;
					SelectedPageWidthUnit = value;
					FirePropertyChanged("PageHeightInSelectedUnit");
					FirePropertyChanged("PageWidthInSelectedUnit");
					FirePropertyChanged("SelectedPageHeightUnit");
					FirePropertyChanged("SelectedPageWidthUnit");
				}
			}
		}
		
		public ProjectPlanExportFileFormat SelectedFileFormat
		{
			get
			{
				return _selectedFileFormat;
			}
			set
			{
				if (_selectedFileFormat != value)
				{
					var oldValue = _selectedFileFormat;
					_selectedFileFormat = value;
					Validate();
					FirePropertyChanged("SelectedFileFormat");
				}
			}
		}

		/// <summary>
		/// Derived only from the stored dimensions. A square page reads as landscape, and setting
		/// either value on a square page swaps nothing.
		/// </summary>
		public bool IsPortraitOrientation
		{
			get
			{
				return PageHeightInInch > PageWidthInInch;
			}
			set
			{
				bool changePageDimensions = (value == true && PageWidthInInch > PageHeightInInch) || (value == false && PageHeightInInch > PageWidthInInch);
				if (changePageDimensions)
				{
					SwitchPageDimensions();
					Validate();
					FirePropertyChanged("PageWidthInInch");
					FirePropertyChanged("PageHeightInInch");
					FirePropertyChanged("PageWidthInSelectedUnit");
					FirePropertyChanged("PageHeightInSelectedUnit");
					FirePropertyChanged("IsPortraitOrientation");
				}
			}
		}
		
		/// <summary>
		/// Goes through the public setters, so each half runs the preset logic. Example: portrait
		/// A4 8.27 x 11.69. Setting the height to 8.27 first gives a square 8.27 x 8.27, which is
		/// loaded into the custom preset. Setting the width to 11.69 then matches DinA4 swapped,
		/// and the page ends as landscape 11.69 x 8.27.
		/// </summary>
		private void SwitchPageDimensions()
		{
			var height = PageHeightInInch;
			PageHeightInInch = PageWidthInInch;
			PageWidthInInch = height;
		}
		
		public double PageMarginTopInInch
		{
			get
			{
				return _pageMarginTopInInch;
			}
			set
			{
				if (_pageMarginTopInInch != value)
				{
					var oldValue = _pageMarginTopInInch;
					_pageMarginTopInInch = value;
					Validate();
					FirePropertyChanged("PageMarginTopInInch");
				}
			}
		}
		
		public double PageMarginBottomInInch
		{
			get
			{
				return _pageMarginBottomInInch;
			}
			set
			{
				if (_pageMarginBottomInInch != value)
				{
					var oldValue = _pageMarginBottomInInch;
					_pageMarginBottomInInch = value;
					Validate();
					FirePropertyChanged("PageMarginBottomInInch");
				}
			}
		}
		
		public double PageMarginLeftInInch
		{
			get
			{
				return _pageMarginLeftInInch;
			}
			set
			{
				if (_pageMarginLeftInInch != value)
				{
					var oldValue = _pageMarginLeftInInch;
					_pageMarginLeftInInch = value;
					Validate();
					FirePropertyChanged("PageMarginLeftInInch");
				}
			}
		}
		
		public double PageMarginRightInInch
		{
			get
			{
				return _pageMarginRightInInch;
			}
			set
			{
				if (_pageMarginRightInInch != value)
				{
					var oldValue = _pageMarginRightInInch;
					_pageMarginRightInInch = value;
					Validate();
					FirePropertyChanged("PageMarginRightInInch");
				}
			}
		}
		
		/// <summary>
		/// Creates a preset child, adds it to the collection under this parent and returns it. With
		/// localInitialization the child is built and initialised here with this model's EntityId.
		/// Otherwise ViewModelService initialises it.
		/// </summary>
		public ProjectPlanExportPageSizeViewModel CreateItemInPageSizePresets(bool localInitialization)
		{
			ProjectPlanExportPageSizeViewModel childViewModel;
			if (localInitialization)
			{
				childViewModel = new ProjectPlanExportPageSizeViewModel();
				childViewModel.InitNew(this.EntityId, this);
			}
			else
			{
				childViewModel = ViewModelService.InitViewModel<ProjectPlanExportPageSizeViewModel>(this, 0);
			}
			_pageSizePresets.Add(this, childViewModel);
			return childViewModel;
		}
		
		public void RemoveItemFromPageSizePresets(ProjectPlanExportPageSizeViewModel item)
		{
			_pageSizePresets.Remove(item);
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Presets must exist before the orientation and unit assignments. InitPageSizePresets
		/// selects DinA3 while both fields are still at their default, so the portrait check reads
		/// false. The preset then lands as landscape, 420 x 297 mm, and the IsPortraitOrientation =
		/// false line finds nothing to swap.
		/// </summary>
		public ProjectPlanExportDocumentSettingsModel()
		{
			PageSizePresets = new ReadOnlyObservableCollection<ProjectPlanExportPageSizeViewModel>(_pageSizePresets);
			InitPageSizePresets();

			IsPortraitOrientation = false;
			
			SelectedPageWidthUnit = ProjectPlanExportPageSizeUnit.Centimeter;
			// Already set by the width-unit setter above, so this assignment makes no change.
			SelectedPageHeightUnit = ProjectPlanExportPageSizeUnit.Centimeter;
			SelectedFileFormat = ProjectPlanExportFileFormat.Pdf;
		}

		/// <summary>
		/// The DIN sizes are given in millimetres, portrait (width less than height), and converted
		/// to inches once. Orientation is applied only when a preset is selected. The custom entry
		/// is added last and is the one editable preset.
		/// </summary>
		private void InitPageSizePresets()
		{
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA0",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(841, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(1189, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});
			
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA1",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(594, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(841, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});
			
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA2",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(420, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(594, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});
			
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA3",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(297, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(420, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});
			
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA4",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(210, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(297, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});
			
			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_DinA5",
				WidthInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(148, ProjectPlanExportPageSizeUnit.Millimeter),
				HeightInInch = ProjectPlanExportPageSizeCalculator.GetSizeInInch(210, ProjectPlanExportPageSizeUnit.Millimeter),
				IsReadOnly = true
			});

			_pageSizePresets.Add(new ProjectPlanExportPageSizeViewModel
			{
				Name = "ProjectPlanExportDialog_PageSize_Custom",
				IsReadOnly = false
			});

			// Every preset is initialised with no entity id and this model as parent before any of
			// them is selected.
			foreach (var preset in _pageSizePresets)
			{
				preset.InitNew(null, this);
			}

			// Falls back to the first preset, DinA0, if no entry has the DinA3 name.
			SelectedPageSizePreset = _pageSizePresets.FirstOrDefault(p => p.Name == "ProjectPlanExportDialog_PageSize_DinA3") ?? _pageSizePresets.First();
		}
		#endregion

		#region ValidatingViewModel override
		/// <summary>
		/// Runs every per-property validator on each change; each of them passes null as the error
		/// for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidatePageWidthInInch();
			ValidatePageHeightInInch();
			ValidateFolderPath();
			ValidateFileName();
			ValidatePageMarginTopInInch();
			ValidatePageMarginBottomInInch();
			ValidatePageMarginLeftInInch();
			ValidatePageMarginRightInInch();
			ValidatePageSizePresets();
			ValidatePageWidthInSelectedUnit();
			ValidatePageHeightInSelectedUnit();
			ValidateSelectedPageSizePreset();
			ValidateSelectedPageWidthUnit();
			ValidateSelectedPageHeightUnit();
			ValidateIsPortraitOrientation();
			ValidateSelectedFileFormat();
		}
		
		
		private void ValidatePageWidthInInch()
		{
			string validationError = null;
			SetValidationError("PageWidthInInch", validationError);
		}
		private void ValidatePageHeightInInch()
		{
			string validationError = null;
			SetValidationError("PageHeightInInch", validationError);
		}
		private void ValidateFolderPath()
		{
			string validationError = null;
			SetValidationError("FolderPath", validationError);
		}
		private void ValidateFileName()
		{
			string validationError = null;
			SetValidationError("FileName", validationError);
		}
		private void ValidatePageMarginTopInInch()
		{
			string validationError = null;
			SetValidationError("PageMarginTopInInch", validationError);
		}
		private void ValidatePageMarginBottomInInch()
		{
			string validationError = null;
			SetValidationError("PageMarginBottomInInch", validationError);
		}
		private void ValidatePageMarginLeftInInch()
		{
			string validationError = null;
			SetValidationError("PageMarginLeftInInch", validationError);
		}
		private void ValidatePageMarginRightInInch()
		{
			string validationError = null;
			SetValidationError("PageMarginRightInInch", validationError);
		}
		private void ValidatePageSizePresets()
		{
			string validationError = null;
			SetValidationError("PageSizePresets", validationError);
		}
		#endregion

		#region ViewModel override
		/// <summary>
		/// Presets are reported as children after those from the base class, so framework walks
		/// over children reach them.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_pageSizePresets.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "PageSizePresets":
					_pageSizePresets.Add((ProjectPlanExportPageSizeViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			// Runs for every child, whichever branch took it, so a preset added through the
			// PageSizePresets branch gets this model as parent too.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Uses the public setters, so each value is validated and notified. Width is applied
		/// before height, so the preset search after the width runs against the old height and can
		/// pick a preset that the height assignment then replaces. Presets are copied last, so
		/// those searches run on the presets already in the collection.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ProjectPlanExportDocumentSettingsData) viewData;
			
			PageWidthInInch = data.PageWidthInInch;
			PageHeightInInch = data.PageHeightInInch;
			FolderPath = data.FolderPath;
			FileName = data.FileName;
			PageMarginTopInInch = data.PageMarginTopInInch;
			PageMarginBottomInInch = data.PageMarginBottomInInch;
			PageMarginLeftInInch = data.PageMarginLeftInInch;
			PageMarginRightInInch = data.PageMarginRightInInch;
			SelectedFileFormat = data.SelectedFileFormat;

			_pageSizePresets.CopyFromViewDataCollection<ProjectPlanExportPageSizeViewData>(this, data.PageSizePresets);
		}

		/// <summary>
		/// Writes the stored inch values and the preset collection; units and orientation are not
		/// written because they follow from the dimensions or stay on the model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ProjectPlanExportDocumentSettingsData) viewData;
			
			data.PageWidthInInch = PageWidthInInch;
			data.PageHeightInInch = PageHeightInInch;
			data.FolderPath = FolderPath;
			data.FileName = FileName;
			data.PageMarginTopInInch = PageMarginTopInInch;
			data.PageMarginBottomInInch = PageMarginBottomInInch;
			data.PageMarginLeftInInch = PageMarginLeftInInch;
			data.PageMarginRightInInch = PageMarginRightInInch;
			data.SelectedFileFormat = SelectedFileFormat;
			data.PageSizePresets = _pageSizePresets.GetViewDataCollection<ProjectPlanExportPageSizeViewData>();
		}

		/// <summary>
		/// Observes only this model's own entity; with no EntityId the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			
		}
		#endregion

		#region Private Methods
		private void ValidatePageWidthInSelectedUnit()
		{
			string validationError = null;
			SetValidationError("PageWidthInSelectedUnit", validationError);
		}
		private void ValidatePageHeightInSelectedUnit()
		{
			string validationError = null;
			SetValidationError("PageHeightInSelectedUnit", validationError);
		}
		private void ValidateSelectedPageSizePreset()
		{
			string validationError = null;
			SetValidationError("SelectedPageSizePreset", validationError);
		}
		private void ValidateSelectedPageWidthUnit()
		{
			string validationError = null;
			SetValidationError("SelectedPageWidthUnit", validationError);
		}
		private void ValidateSelectedPageHeightUnit()
		{
			string validationError = null;
			SetValidationError("SelectedPageHeightUnit", validationError);
		}
		private void ValidateIsPortraitOrientation()
		{
			string validationError = null;
			SetValidationError("IsPortraitOrientation", validationError);
		}
		private void ValidateSelectedFileFormat()
		{
			string validationError = null;
			SetValidationError("SelectedFileFormat", validationError);
		}
		#endregion
	}
}
