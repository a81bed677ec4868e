using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
	/// <summary>
	/// This is bound to PrintDiagramDialogData. Only the printer collection is copied through it.
	/// </summary>
	[ViewModel(typeof(PrintDiagramDialogData))]
	public class PrintDiagramDialogModel : ValidatingViewModel
	{
		#region Attributes

		/// <summary>
		/// The document preview.
		/// </summary>
		private Object _documentPreview;

		/// <summary>
		/// Collection of available printers.
		/// </summary>
		private ViewModelCollection<PrintDiagramDialogPrinterViewModel> _printers = new ViewModelCollection<PrintDiagramDialogPrinterViewModel>();

		/// <summary>
		/// The selected printer.
		/// </summary>
		private PrintDiagramDialogPrinterViewModel _selectedPrinter;

		/// <summary>
		/// The print diagram scaling setting.
		/// </summary>
		private PrintDiagramScalingKind _printDiagramScaling = PrintDiagramScalingKind.Fit;

		/// <summary>
		/// The number of copies to print.
		/// </summary>
		private int _numberOfCopies = 1;

		/// <summary>
		/// The number of page rows to print.
		/// </summary>
		private int _numberOfPageRows = 1;

		/// <summary>
		/// The number of page columns to print.
		/// </summary>
		private int _numberOfPageColumns = 1;

		/// <summary>
		/// Indicates whether the document preview should be updated.
		/// </summary>
		private bool _isPreviewUpdatePending;

		/// <summary>
		/// The diagram scale.
		/// </summary>
		private double _diagramScale;

		/// <summary>
		/// The diagram width.
		/// </summary>
		private double _diagramWidth;

		/// <summary>
		/// The diagram height.
		/// </summary>
		private double _diagramHeight;

		/// <summary>
		/// Indicates whether the diagram is centered.
		/// </summary>
		private bool _isDiagramCentered = true;

		/// <summary>
		/// Indicates orientation.
		/// </summary>
		private bool _isPortraitOrientation = true;

		/// <summary>
		/// The diagram view model.
		/// </summary>
		private DiagramViewModel _diagramViewModel;

		/// <summary>
		/// Attributes of the selected page size.
		/// </summary>
		private String _pageSizeName;
		/// <summary>
		/// These are the page dimensions and the printable area (extent and origin) taken from the
		/// selected page size or set by the user.
		/// </summary>
		private double _pageSizeHeight;
		private double _pageSizeWidth;
		private double _extentHeight;
		private double _extentWidth;
		private double _originHeight;
		private double _originWidth;

		/// <summary>
		/// The diagram's top offset.
		/// </summary>
		private double _diagramTopOffset;

		/// <summary>
		/// The diagram's left offset.
		/// </summary>
		private double _diagramLeftOffset;

		/// <summary>
		/// The printer resolution.
		/// </summary>
		private int _resolutionX;
		/// <summary>
		/// Resolution in dots per inch for each axis. A user-defined media size sets both to 600.
		/// </summary>
		private int _resolutionY;

		/// <summary>
		/// Indicates whether the output should be grayscale.
		/// </summary>
		private bool _isGrayscaleOutput;

		/// <summary>
		/// Indicates whether the selected printer supports color output.
		/// </summary>
		private bool _hasColorCapabilities;

		/// <summary>
		/// Print job progress.
		/// </summary>
		private int _printProgress;

		/// <summary>
		/// Indicates whether the media size will be set by the user.
		/// </summary>
		private bool _isMediaSizeUserDefined;

		/// <summary>
		/// Indicates whether output should be collated.
		/// </summary>
		private bool _isOutputCollated = true;

		/// <summary>
		/// Indicates whether to print glue borders.
		/// </summary>
		private bool _isPrintGlueBorder;

		#endregion

		#region Constructors

		/// <summary>
		/// The standard constructor.
		/// </summary>
		public PrintDiagramDialogModel()
		{
			// This is a read-only view over _printers. Changes go through CreateItemInPrinters,
			// RemoveItemFromPrinters and AddChild.
			Printers = new ReadOnlyObservableCollection<PrintDiagramDialogPrinterViewModel>(_printers);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Validates the whole view model.
		/// </summary>
		protected override void Validate()
		{
			// Every check sets a null error, so validation never reports an error for this view
			// model.
			this.ValidatePrinters();
			this.ValidateDocumentPreview();
			this.ValidateSelectedPrinter();
			this.ValidatePrintDiagramScaling();
			this.ValidateIsPreviewUpdatePending();
			this.ValidateNumberOfCopies();
			this.ValidateNumberOfPageRows();
			this.ValidateNumberOfPageColumns();
			this.ValidateDiagramScale();
			this.ValidateDiagramWidth();
			this.ValidateDiagramHeight();
			this.ValidateIsDiagramCentered();
			this.ValidateIsPortraitOrientation();
			this.ValidateDiagramViewModel();
			this.ValidatePageSizeName();
			this.ValidatePageSizeHeight();
			this.ValidatePageSizeWidth();
			this.ValidateExtentHeight();
			this.ValidateExtentWidth();
			this.ValidateOriginHeight();
			this.ValidateOriginWidth();
			this.ValidateDiagramTopOffset();
			this.ValidateDiagramLeftOffset();
			this.ValidateResolutionX();
			this.ValidateResolutionY();
			this.ValidatePrintProgress();
			this.ValidateIsMediaSizeUserDefined();
			this.ValidateIsOutputCollated();
			this.ValidateIsPrintGlueBorder();
			this.ValidateIsGrayscaleOutput();
			this.ValidateHasColorCapabilities();
		}

		/// <summary>
		/// Copies the view model data from the given view data.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PrintDiagramDialogData)viewData;

			// Only the printer list goes to and from view data. Layout, copies and progress exist
			// only in this view model.
			_printers.CopyFromViewDataCollection(this, data.Printers);
		}

		/// <summary>
		/// Copies the view model data to the given view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PrintDiagramDialogData)viewData;

			data.Printers = _printers.GetViewDataCollection<PrintDiagramDialogPrinterViewData>();
		}


		/// <summary>
		/// Gets the entity ids observed by this view model.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Nothing is observed until EntityId is assigned.
			if (EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// Copies the page setting values
		/// </summary>
		public void CopySettingsFromPrinter(PrintDiagramDialogPrinterViewModel printer)
		{
			this.CopyPageOrientationSettingsFromPrinter(printer);
			// The page size always comes from the currently selected printer, not from the printer
			// argument. So _selectedPrinter must be non-null here.
			this.CopyPageSizeSettingsFromPrinter(_selectedPrinter.SelectedPageSize);
			this.CopyResolutionSettingsFromPrinter(printer);
			this.CopyColorSettingsFromPrinter(printer);
		}

		/// <summary>
		/// Copies the page orientation setting values from printer
		/// </summary>
		public void CopyPageOrientationSettingsFromPrinter(PrintDiagramDialogPrinterViewModel printer)
		{
			// This writes the field directly rather than using the setter, so the recalculation
			// below runs even when the orientation has not changed.
			_isPortraitOrientation = printer.IsPortraitOrientation;
			this.FirePropertyChanged(nameof(this.IsPortraitOrientation));

			this.CalculateDiagramDimensionsFromPrintScaling();
		}

		/// <summary>
		/// Copies the page size setting values
		/// </summary>
		public void CopyPageSizeSettingsFromPrinter(PrintDiagramDialogPrinterPageSizeViewModel pageSize)
		{
			// While the media size is user-defined, the printer's page size is ignored completely,
			// including the recalculation.
			if (!_isMediaSizeUserDefined)
			{
				_pageSizeName = pageSize.Name;
				this.FirePropertyChanged(nameof(this.PageSizeName));
				_pageSizeWidth = pageSize.Width;
				this.FirePropertyChanged(nameof(this.PageSizeWidth));
				_pageSizeHeight = pageSize.Height;
				this.FirePropertyChanged(nameof(this.PageSizeHeight));
				_extentWidth = pageSize.ExtentWidth;
				this.FirePropertyChanged(nameof(this.ExtentWidth));
				_extentHeight = pageSize.ExtentHeight;
				this.FirePropertyChanged(nameof(this.ExtentHeight));
				_originWidth = pageSize.OriginWidth;
				this.FirePropertyChanged(nameof(this.OriginWidth));
				_originHeight = pageSize.OriginHeight;
				this.FirePropertyChanged(nameof(this.OriginHeight));

				this.CalculateDiagramDimensionsFromPrintScaling();
			}
		}

		/// <summary>
		/// Copies the resoltion setting values
		/// </summary>
		public void CopyResolutionSettingsFromPrinter(PrintDiagramDialogPrinterViewModel printer)
		{
			_resolutionX = printer.ResolutionX;
			this.FirePropertyChanged(nameof(this.ResolutionX));

			_resolutionY = printer.ResolutionY;
			this.FirePropertyChanged(nameof(this.ResolutionY));
		}

		/// <summary>
		/// Copies the setting values
		/// </summary>
		private void CopyColorSettingsFromPrinter(PrintDiagramDialogPrinterViewModel printer)
		{
			_isGrayscaleOutput = printer.IsGrayscaleOutput;
			this.FirePropertyChanged(nameof(this.IsGrayscaleOutput));

			_hasColorCapabilities = printer.HasColorCapabilities;
			this.FirePropertyChanged(nameof(this.HasColorCapabilities));
		}

		/// <summary>
		/// Copies the setting values back to printer
		/// </summary>
		public void CopySettingsToPrinter(PrintDiagramDialogPrinterViewModel printer)
		{
			// Only orientation and grayscale are written back. Page size, resolution and colour
			// capability stay as the printer reported them.
			printer.IsPortraitOrientation = _isPortraitOrientation;
			printer.IsGrayscaleOutput = _isGrayscaleOutput;
		}

		/// <summary>
		/// Creates a new view model and adds it to property Printers.
		/// </summary>
		/// <param name="localInitialization">Determines whether the new view model is initialized locally (true) or remotely (false).</param>
		public PrintDiagramDialogPrinterViewModel CreateItemInPrinters(bool localInitialization)
		{
			var newChildViewModel = default(PrintDiagramDialogPrinterViewModel);

			if (localInitialization)
			{
				newChildViewModel = new PrintDiagramDialogPrinterViewModel();
				// Local children share this dialog's EntityId and parent. Remote ones are built by
				// ViewModelService.
				newChildViewModel.InitNew(this.EntityId, this);
			}
			else
			{
				newChildViewModel = ViewModelService.InitViewModel<PrintDiagramDialogPrinterViewModel>(this);
			}

			_printers.Add(this, newChildViewModel);

			return newChildViewModel;
		}

		/// <summary>
		/// Removes the given item from property Printers.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromPrinters(PrintDiagramDialogPrinterViewModel item)
		{
			_printers.Remove(item);
		}

		/// <summary>
		/// Gets a list of all child view models.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.AddRange(from ViewModel child in _printers select child);

			return children;
		}

		/// <summary>
		/// Adds a new child to the view model.
		/// </summary>
		/// <param name="childViewModel">The child view model.</param>
		/// <param name="propertyName">The property the child is added to.</param>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			// The property name must match "Printers" exactly. Any other name goes to the base
			// class.
			if (propertyName == "Printers")
			{
				_printers.Add((PrintDiagramDialogPrinterViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent is set after adding in both branches, so children restored remotely are
			// linked the same way as local ones.
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Collection of available printers.
		/// </summary>
		public ReadOnlyObservableCollection<PrintDiagramDialogPrinterViewModel> Printers { get; private set; }

		/// <summary>
		/// The document preview.
		/// </summary>
		public Object DocumentPreview
		{
			get
			{
				return _documentPreview;
			}
			set
			{
				if (_documentPreview != value)
				{
					_documentPreview = value;
					this.FirePropertyChanged(nameof(this.DocumentPreview));
				}
			}
		}

		/// <summary>
		/// The selected printer.
		/// </summary>
		public PrintDiagramDialogPrinterViewModel SelectedPrinter
		{
			get
			{
				return _selectedPrinter;
			}
			set
			{
				// Choosing a printer copies its orientation, page size, resolution and colour
				// settings. Each step that affects layout recalculates the diagram. Setting the
				// printer to null keeps the previous settings.
				if (_selectedPrinter != value)
				{
					_selectedPrinter = value;
					if (_selectedPrinter != null)
					{
						this.CopyPageOrientationSettingsFromPrinter(_selectedPrinter);
						// This needs a non-null SelectedPageSize on the chosen printer unless the
						// media size is user-defined.
						this.CopyPageSizeSettingsFromPrinter(_selectedPrinter.SelectedPageSize);
						this.CopyResolutionSettingsFromPrinter(_selectedPrinter);
						this.CopyColorSettingsFromPrinter(_selectedPrinter);
					}

					this.FirePropertyChanged(nameof(this.SelectedPrinter));
				}
			}
		}

		/// <summary>
		/// Indicates the PrintDiagramScalingKind (Gets / Sets).
		/// <summary>
		public PrintDiagramScalingKind PrintDiagramScaling
		{
			get
			{
				return _printDiagramScaling;
			}
			set
			{
				if (_printDiagramScaling != value)
				{
					_printDiagramScaling = value;
					this.FirePropertyChanged(nameof(this.PrintDiagramScaling));

					this.CalculateDiagramDimensionsFromPrintScaling();
				}
			}
		}

		/// <summary>
		/// Indicates whether the document preview should be updated.
		/// </summary>
		public bool IsPreviewUpdatePending
		{
			get
			{
				return _isPreviewUpdatePending;
			}
			set
			{
				if (_isPreviewUpdatePending != value)
				{
					_isPreviewUpdatePending = value;
					this.FirePropertyChanged(nameof(this.IsPreviewUpdatePending));
				}
			}
		}

		/// <summary>
		/// The number of copies to print.
		/// <summary>
		public int NumberOfCopies
		{
			get
			{
				// Both the getter and the setter clamp to at least 1. The setter compares the raw
				// value, so setting 0 again after 0 raises no notification.
				return Math.Max(1, _numberOfCopies);
			}
			set
			{
				if (_numberOfCopies != value)
				{
					_numberOfCopies = Math.Max(1, value);
					this.FirePropertyChanged(nameof(this.NumberOfCopies));
				}
			}
		}

		/// <summary>
		/// The number of output pages vertically.
		/// <summary>
		public int NumberOfPageRows
		{
			get
			{
				return Math.Max(1, _numberOfPageRows);
			}
			set
			{
				if (_numberOfPageRows != value)
				{
					// In fit mode the recalculation enlarges the diagram to fill the new page
					// grid. The notification comes after it so listeners see the final size.
					_numberOfPageRows = Math.Max(1, value);

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.NumberOfPageRows));
				}
			}
		}

		/// <summary>
		/// The number of output pages horizontally.
		/// <summary>
		public int NumberOfPageColumns
		{
			get
			{
				return Math.Max(1, _numberOfPageColumns);
			}
			set
			{
				if (_numberOfPageColumns != value)
				{
					_numberOfPageColumns = Math.Max(1, value);

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.NumberOfPageColumns));
				}
			}
		}

		/// <summary>
		/// The user-defined diagram scale.
		/// <summary>
		public double DiagramScale
		{
			get
			{
				return _diagramScale;
			}
			set
			{
				if (_diagramScale != value)
				{
					_diagramScale = value;

					// Scale drives the size. Afterwards the column and row counts can only grow to
					// fit, never shrink.
					this.ResizeDiagramToScale(_diagramScale);

					this.EnlargeNumPageColumnsToFitDiagramWidth();
					this.EnlargeNumPageColumnsToFitDiagramHeight();

					this.FirePropertyChanged(nameof(this.DiagramScale));
				}
			}
		}

		/// <summary>
		/// The user-defined diagram Width.
		/// <summary>
		public double DiagramWidth
		{
			get
			{
				return _diagramWidth;
			}
			set
			{
				if (_diagramWidth != value)
				{
					_diagramWidth = value;

					this.CalculateDiagramHeightAndScaleFromWidth();
					this.EnlargeNumPageColumnsToFitDiagramWidth();

					if (_isDiagramCentered)
					{
						this.CalculateDiagramCenteredOffset();
					}

					this.FirePropertyChanged(nameof(this.DiagramWidth));
				}
			}
		}

		/// <summary>
		/// The user-defined diagram Height.
		/// <summary>
		public double DiagramHeight
		{
			get
			{
				return _diagramHeight;
			}
			set
			{
				if (_diagramHeight != value)
				{
					_diagramHeight = value;

					this.CalculateDiagramWidthAndScaleFromHeight();
					this.EnlargeNumPageColumnsToFitDiagramHeight();
					if (_isDiagramCentered)
					{
						this.CalculateDiagramCenteredOffset();
					}

					this.FirePropertyChanged(nameof(this.DiagramHeight));
				}
			}
		}

		/// <summary>
		/// Whether to center the diagram on output pages.
		/// <summary>
		public bool IsDiagramCentered
		{
			get
			{
				return _isDiagramCentered;
			}
			set
			{
				if (_isDiagramCentered != value)
				{
					_isDiagramCentered = value;

					if (_isDiagramCentered)
					{
						this.CalculateDiagramCenteredOffset();
					}

					this.FirePropertyChanged(nameof(this.IsDiagramCentered));
				}
			}
		}

		/// <summary>
		/// Indicates portrait orientation (Gets / Sets).
		/// <summary>
		public bool IsPortraitOrientation
		{
			get
			{
				return _isPortraitOrientation;
			}
			set
			{
				if (_isPortraitOrientation != value)
				{
					_isPortraitOrientation = value;

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.IsPortraitOrientation));
				}
			}
		}

		/// <summary>
		/// The diagram's ViewModel (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's ViewModel.
		/// </remarks>
		public DiagramViewModel DiagramViewModel
		{
			get
			{
				return _diagramViewModel;
			}
			set
			{
				if (_diagramViewModel != value)
				{
					_diagramViewModel = value;

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.DiagramViewModel));
				}
			}
		}

		/// <summary>
		/// The diagram's PageSizeName (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's PageSizeName.
		/// </remarks>
		public string PageSizeName
		{
			get
			{
				return _pageSizeName;
			}
			set
			{
				if (_pageSizeName != value)
				{
					_pageSizeName = value;

					this.FirePropertyChanged(nameof(this.PageSizeName));
				}
			}
		}

		/// <summary>
		/// The diagram's PageSizeHeight (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's PageSizeHeight.
		/// </remarks>
		public double PageSizeHeight
		{
			get
			{
				return _pageSizeHeight;
			}
			set
			{
				if (_pageSizeHeight != value)
				{
					_pageSizeHeight = value;
					// A page size set here also becomes the printable extent, with no margins. The
					// extent notification is raised before the recalculation that depends on it.
					_extentHeight = _pageSizeHeight;
					this.FirePropertyChanged(nameof(this.ExtentHeight));

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.PageSizeHeight));
				}
			}
		}

		/// <summary>
		/// The diagram's PageSizeWidth (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's PageSizeWidth.
		/// </remarks>
		public double PageSizeWidth
		{
			get
			{
				return _pageSizeWidth;
			}
			set
			{
				if (_pageSizeWidth != value)
				{
					_pageSizeWidth = value;
					_extentWidth = _pageSizeWidth;
					this.FirePropertyChanged(nameof(this.ExtentWidth));

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.PageSizeWidth));
				}
			}
		}

		/// <summary>
		/// The diagram's ExtentHeight (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's ExtentHeight.
		/// </remarks>
		public double ExtentHeight
		{
			get
			{
				return _extentHeight;
			}
			set
			{
				if (_extentHeight != value)
				{
					_extentHeight = value;

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.ExtentHeight));
				}
			}
		}

		/// <summary>
		/// The diagram's ExtentWidth (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's ExtentWidth.
		/// </remarks>
		public double ExtentWidth
		{
			get
			{
				return _extentWidth;
			}
			set
			{
				if (_extentWidth != value)
				{
					_extentWidth = value;

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.ExtentWidth));
				}
			}
		}

		/// <summary>
		/// The diagram's OriginHeight (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's OriginHeight.
		/// </remarks>
		public double OriginHeight
		{
			get
			{
				return _originHeight;
			}
			set
			{
				// This setter raises no change notification and triggers no recalculation.
				_originHeight = value;
			}
		}

		/// <summary>
		/// The diagram's OriginWidth (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's OriginWidth.
		/// </remarks>
		public double OriginWidth
		{
			get
			{
				return _originWidth;
			}
			set
			{
				_originWidth = value;
			}
		}

		/// <summary>
		/// The diagram's TopOffset (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's TopOffset.
		/// </remarks>
		public double DiagramTopOffset
		{
			get
			{
				return _diagramTopOffset;
			}
			set
			{
				if (_diagramTopOffset != value)
				{
					_diagramTopOffset = value;

					// In fit mode with centring on, the recalculation replaces this offset with a
					// centred one.
					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.DiagramTopOffset));
				}
			}
		}

		/// <summary>
		/// The diagram's LeftOffset (Gets / Sets).
		/// <summary>
		/// <remarks>
		/// The diagram's LeftOffset.
		/// </remarks>
		public double DiagramLeftOffset
		{
			get
			{
				return _diagramLeftOffset;
			}
			set
			{
				if (_diagramLeftOffset != value)
				{
					_diagramLeftOffset = value;

					this.CalculateDiagramDimensionsFromPrintScaling();

					this.FirePropertyChanged(nameof(this.DiagramLeftOffset));
				}
			}
		}

		/// <summary>
		/// Gets and sets the X-axis print resolution.
		/// </summary>
		public int ResolutionX
		{
			get
			{
				return _resolutionX;
			}
			set
			{
				if (_resolutionX != value)
				{
					_resolutionX = value;
					this.FirePropertyChanged(nameof(this.ResolutionX));
				}
			}
		}

		/// <summary>
		/// Gets and sets the Y-axis print resolution.
		/// </summary>
		public int ResolutionY
		{
			get
			{
				return _resolutionY;
			}
			set
			{
				if (_resolutionY != value)
				{
					_resolutionY = value;
					this.FirePropertyChanged(nameof(this.ResolutionY));
				}
			}
		}

		/// <summary>
		/// Indicates whether the output should be grayscale.
		/// </summary>
		public bool IsGrayscaleOutput
		{
			get
			{
				return _isGrayscaleOutput;
			}
			set
			{
				if (_isGrayscaleOutput != value)
				{
					_isGrayscaleOutput = value;
					this.FirePropertyChanged(nameof(this.IsGrayscaleOutput));
				}
			}
		}

		/// <summary>
		/// Indicates whether the printer supports color output.
		/// </summary>
		public bool HasColorCapabilities
		{
			get
			{
				return _hasColorCapabilities;
			}
			set
			{
				if (_hasColorCapabilities != value)
				{
					_hasColorCapabilities = value;
					this.FirePropertyChanged(nameof(this.HasColorCapabilities));
				}
			}
		}

		/// <summary>
		/// The printer progress value.
		/// <summary>
		public int PrintProgress
		{
			get
			{
				return _printProgress;
			}
			set
			{
				if (_printProgress != value)
				{
					_printProgress = value;
					this.FirePropertyChanged(nameof(this.PrintProgress));
				}
			}
		}

		/// <summary>
		/// Whether the user can specify the media size.
		/// </summary>
		public bool IsMediaSizeUserDefined
		{
			get
			{
				return _isMediaSizeUserDefined;
			}
			set
			{
				if (_isMediaSizeUserDefined != value)
				{
					_isMediaSizeUserDefined = value;

					// Switching to a user-defined media size resets the origin to 0, the extent to
					// the full page size and the resolution to 600 × 600. Switching back copies
					// from SelectedPrinter, which must not be null at that point.
					if (_isMediaSizeUserDefined)
					{
						this.SetPageSettingsToCustom();
					}
					else
					{
						this.CopyPageSizeSettingsFromPrinter(this.SelectedPrinter.SelectedPageSize);
					}

					this.FirePropertyChanged(nameof(this.IsMediaSizeUserDefined));
				}
			}
		}

		/// <summary>
		/// Whether the output should be collated.
		/// </summary>
		public bool IsOutputCollated
		{
			get
			{
				return _isOutputCollated;
			}
			set
			{
				if (_isOutputCollated != value)
				{
					_isOutputCollated = value;
					this.FirePropertyChanged(nameof(this.IsOutputCollated));
				}
			}
		}

		/// <summary>
		/// The assigned fields bypass the property setters, so no diagram recalculation runs here.
		/// Only change notifications and the preview flag are raised.
		/// </summary>
		private void SetPageSettingsToCustom()
		{
			_originHeight = 0;
			this.FirePropertyChanged(nameof(this.OriginHeight));

			_originWidth = 0;
			this.FirePropertyChanged(nameof(this.OriginWidth));

			_extentWidth = _pageSizeWidth;
			this.FirePropertyChanged(nameof(this.ExtentWidth));

			_extentHeight = _pageSizeHeight;
			this.FirePropertyChanged(nameof(this.ExtentHeight));

			_resolutionX = 600;
			this.FirePropertyChanged(nameof(this.ResolutionX));

			_resolutionY = 600;
			this.FirePropertyChanged(nameof(this.ResolutionY));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
			/// The diagram's IsPrintGlueBorder (Gets / Sets).
			/// <summary>
			/// <remarks>
			/// The diagram's IsPrintGlueBorder.
			/// </remarks>
		public bool IsPrintGlueBorder
		{
			get
			{
				return _isPrintGlueBorder;
			}
			set
			{
				if (_isPrintGlueBorder != value)
				{
					_isPrintGlueBorder = value;

					// In fit mode a change to the glue border changes the printable area, so the
					// diagram is refitted to the same pages. In the other modes the size is kept
					// and the page count is worked out again to make room for the borders.
					switch (_printDiagramScaling)
					{
						case PrintDiagramScalingKind.None:
						case PrintDiagramScalingKind.UserDefined:
							this.ResetPageNumbersByGlueBorders(this._diagramWidth, this._diagramHeight, this._diagramLeftOffset, this._diagramTopOffset, this._isPrintGlueBorder);
							break;
						case PrintDiagramScalingKind.Fit:
							this.ApplyFitDiagramScaling();
							break;
					}

					this.FirePropertyChanged(nameof(this.IsPrintGlueBorder));
				}
			}
		}

		/// <summary>
		/// The glue border and crop box sizes are fixed and use the same units as the page extents.
		/// Every page and printable-area calculation depends on them.
		/// </summary>
		public double GlueBorderHeight
		{
			get
			{
				return 50;
			}
		}

		public double GlueBorderWidth
		{
			get
			{
				return 50;
			}
		}

		public double CropBoxWidth
		{
			get
			{
				return 20;
			}
		}

		#endregion

		#region Helper Methods
		/// <summary>
		/// Only ever increases the row count, and only when the diagram is taller than the current
		/// printable height. A diagram that fits leaves the count unchanged.
		/// </summary>
		private void EnlargeNumPageColumnsToFitDiagramHeight()
		{
			if (_diagramHeight > this.GetOverallPrintableHeight())
			{
				this.ResetNumPageRows(_diagramHeight, _diagramTopOffset, this._isPrintGlueBorder);
			}
		}

		/// <summary>
		/// Only ever increases the column count, and only when the diagram is wider than the
		/// current printable width.
		/// </summary>
		private void EnlargeNumPageColumnsToFitDiagramWidth()
		{
			if (_diagramWidth > this.GetOverallPrintableWidth())
			{
				this.ResetNumPageColumns(_diagramWidth, _diagramLeftOffset, this._isPrintGlueBorder);
			}
		}

		/// <summary>
		/// Keeps the aspect ratio. Example: a bounding rectangle of 500 × 1000 with a width of 750
		/// gives scale 1.5 and height 1500. A rectangle of zero width gives an infinite or NaN
		/// scale.
		/// </summary>
		private void CalculateDiagramHeightAndScaleFromWidth()
		{
			Rectangle diagramRectangle = this.GetDiagramBoundingRectangle();

			_diagramScale = _diagramWidth / diagramRectangle.Width;
			_diagramHeight = _diagramScale * diagramRectangle.Height;

			this.FirePropertyChanged(nameof(this.DiagramHeight));
			this.FirePropertyChanged(nameof(this.DiagramScale));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// This is the height-driven version of the calculation above. It does not set
		/// IsPreviewUpdatePending itself. The centring or page recount done by the caller raises
		/// that flag.
		/// </summary>
		private void CalculateDiagramWidthAndScaleFromHeight()
		{
			Rectangle diagramRectangle = this.GetDiagramBoundingRectangle();

			_diagramScale = _diagramHeight / diagramRectangle.Height;
			_diagramWidth = _diagramScale * diagramRectangle.Width;

			this.FirePropertyChanged(nameof(this.DiagramWidth));
			this.FirePropertyChanged(nameof(this.DiagramScale));
		}

		/// <summary>
		/// Splits the spare space evenly on both sides. Example: an area 1070 wide holding a
		/// 750-wide diagram gives a left offset of (1070 − 750) / 2 = 160. If the diagram is larger
		/// than the area, the offsets become negative.
		/// </summary>
		private void CalculateDiagramCenteredOffset()
		{
			_diagramLeftOffset = (this.GetOverallPrintableWidth() - _diagramWidth) / 2;
			_diagramTopOffset = (this.GetOverallPrintableHeight() - _diagramHeight) / 2;

			this.FirePropertyChanged(nameof(this.DiagramLeftOffset));
			this.FirePropertyChanged(nameof(this.DiagramTopOffset));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// Every branch reads the diagram bounding rectangle, so DiagramViewModel must be set
		/// before any setter that leads here. Otherwise GetDiagramBoundingRectangle throws. An
		/// unknown scaling kind does nothing.
		/// </summary>
		private void CalculateDiagramDimensionsFromPrintScaling()
		{
			switch (_printDiagramScaling)
			{
				case PrintDiagramScalingKind.None:
					this.ApplyNoDiagramScaling();
					break;

				case PrintDiagramScalingKind.Fit:
					this.ApplyFitDiagramScaling();
					break;

				case PrintDiagramScalingKind.UserDefined:
					this.ApplyUserDefinedDiagramScaling();
					break;
			}
		}

		/// <summary>
		/// Refits only when the printable area is larger than the current diagram in either
		/// direction. Otherwise the size the user entered is kept.
		/// </summary>
		private void ApplyUserDefinedDiagramScaling()
		{
			if (this.GetOverallPrintableWidth() > _diagramWidth ||
				this.GetOverallPrintableHeight() > _diagramHeight)
			{
				this.ApplyFitDiagramScaling();
			}
		}

		/// <summary>
		/// Picks the larger scale at which the diagram fits the printable area without distortion.
		/// It tries filling the width first and falls back to filling the height. Example: a 500 ×
		/// 1000 diagram in a 1070 × 1500 area. The width fit gives scale 2.14 and height 2140,
		/// which is too tall. The height fit gives scale 1.5 and width 750.
		/// </summary>
		private void ApplyFitDiagramScaling()
		{
			Rectangle diagramRectangle = this.GetDiagramBoundingRectangle();
			// When the diagram is centred, offsets are ignored for fitting and worked out again
			// afterwards. Otherwise the current offsets reduce the space left for the diagram.
			double extentLeftOffset = _isDiagramCentered ? 0 : _diagramLeftOffset;
			double extentTopOffset = _isDiagramCentered ? 0 : _diagramTopOffset;

			// 1. Fit Diagram Width
			double widthClosed = this.GetOverallPrintableWidth() - extentLeftOffset;
			// If the bounding rectangle has zero width or height, this double division gives
			// infinity or NaN and does not throw. That value then flows into the size and scale.
			double scaleWidthClosed = widthClosed / diagramRectangle.Width;
			double scaledHeightWidthClosed = diagramRectangle.Height * scaleWidthClosed;

			// 2. Fit Diagram Height
			double heightClosed = this.GetOverallPrintableHeight() - extentTopOffset;
			double scaleHeightClosed = heightClosed / diagramRectangle.Height;
			double scaledWidthHeightClosed = diagramRectangle.Width * scaleHeightClosed;

			// Both sides are rounded to one decimal so that floating-point noise in the sums does
			// not wrongly reject the width fit.
			if (Math.Round(widthClosed + extentLeftOffset, 1) <= Math.Round(this.GetOverallPrintableWidth(), 1) && Math.Round(scaledHeightWidthClosed + extentTopOffset, 1) <= Math.Round(this.GetOverallPrintableHeight(), 1))
			{
				_diagramWidth = widthClosed;
				_diagramHeight = scaledHeightWidthClosed;
				_diagramScale = scaleWidthClosed;
			}
			else
			{
				_diagramWidth = scaledWidthHeightClosed;
				_diagramHeight = heightClosed;
				_diagramScale = scaleHeightClosed;
			}

			// Centring is recalculated after the size changes, because the offsets depend on the
			// new width and height.
			if (_isDiagramCentered)
			{
				this.CalculateDiagramCenteredOffset();
			}

			this.FirePropertyChanged(nameof(this.DiagramWidth));
			this.FirePropertyChanged(nameof(this.DiagramHeight));
			this.FirePropertyChanged(nameof(this.DiagramScale));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// Prints the diagram at its natural size with scale 1.0. The page count grows to hold the
		/// diagram plus the current offsets. Pages are counted before centring, so they use the
		/// offsets from before the centring step.
		/// </summary>
		private void ApplyNoDiagramScaling()
		{
			Rectangle diagramRectangle = this.GetDiagramBoundingRectangle();

			_diagramWidth =diagramRectangle.Width;
			_diagramHeight = diagramRectangle.Height;
			_diagramScale = 1.0;
			this.ResetPageNumbersByGlueBorders(this._diagramWidth, this._diagramHeight, this._diagramLeftOffset, this._diagramTopOffset, this._isPrintGlueBorder);

			if (_isDiagramCentered)
			{
				this.CalculateDiagramCenteredOffset();
			}

			this.FirePropertyChanged(nameof(this.DiagramWidth));
			this.FirePropertyChanged(nameof(this.DiagramHeight));
			this.FirePropertyChanged(nameof(this.DiagramScale));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// With no printer selected this returns without touching the width or height. DiagramScale
		/// still keeps the new value, so scale and size can disagree until the next recalculation.
		/// </summary>
		private void ResizeDiagramToScale(double scale)
		{
			if (this.SelectedPrinter == null)
			{
				return;
			}

			Rectangle diagramRectangle = this.GetDiagramBoundingRectangle();

			_diagramWidth = diagramRectangle.Width * scale;
			_diagramHeight = diagramRectangle.Height * scale;

			if (_isDiagramCentered)
			{
				this.CalculateDiagramCenteredOffset();
			}

			this.FirePropertyChanged(nameof(this.DiagramWidth));
			this.FirePropertyChanged(nameof(this.DiagramHeight));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// The column count is worked out before the row count. Both read only their own arguments
		/// and the extents, so the two calls can be swapped without changing the result.
		/// </summary>
		private void ResetPageNumbersByGlueBorders(double diagramWidth, double diagramHeight, double diagramLeftOffset, double diagramTopOffset, bool isPrintGlueBorder)
		{
			ResetNumPageColumns(diagramWidth, diagramLeftOffset, isPrintGlueBorder);
			ResetNumPageRows(diagramHeight, diagramTopOffset, isPrintGlueBorder);
		}

		/// <summary>
		/// Sets the column count to the fewest pages that hold the left offset plus the diagram
		/// width. Each page offers the extent width minus a crop box on both sides. Example: extent
		/// 600 and crop box 20 give 560 per page. A 1100-wide diagram needs ceil(1100/560) = 2
		/// pages.
		/// </summary>
		private void ResetNumPageColumns(double diagramWidth, double diagramLeftOffset, bool isPrintGlueBorder)
		{
			int columns = this.GetNumberOfPageColumns(diagramLeftOffset + diagramWidth);
			// Each join between pages uses up one glue border. The loop adds columns until the
			// widened total fits. Example: 1100 + 1 × 50 = 1150 is more than 2 × 560 = 1120, so it
			// moves to 3 columns. Then 1100 + 2 × 50 = 1200 fits within 1680.
			if (isPrintGlueBorder)
			{
				var totalWidth = (diagramLeftOffset + diagramWidth) + (columns - 1) * this.GlueBorderWidth;
				while (this.GetNumberOfPageColumns(totalWidth) > columns)
				{
					columns++;
					totalWidth = (diagramLeftOffset + diagramWidth) + (columns - 1) * this.GlueBorderWidth;
				}
				// The final count is worked out again from the widened total through
				// GetNumberOfPageColumns, which uses the same per-page width as the loop above.
				// For 1200 and 560 per page the
				// result is 3.
				_numberOfPageColumns = Math.Max(1, this.GetNumberOfPageColumns(totalWidth));
			}
			else
			{
				_numberOfPageColumns = Math.Max(1, columns);
			}

			this.FirePropertyChanged(nameof(this.NumberOfPageColumns));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// This is the row version of the column logic above, with the same worked numbers. This
		/// branch does not apply the Math.Max(1, …) clamp used for columns, so a height of zero or
		/// less stores a row count below 1. The NumberOfPageRows getter still reports at least 1.
		/// </summary>
		private void ResetNumPageRows(double diagramHeight, double diagramTopOffset, bool isPrintGlueBorder)
		{
			int rows = this.GetNumberOfPageRows(diagramTopOffset + diagramHeight);
			if (isPrintGlueBorder)
			{
				var totalHeight = (diagramTopOffset + diagramHeight) + (rows - 1) * this.GlueBorderHeight;
				while (this.GetNumberOfPageRows(totalHeight) > rows)
				{
					rows++;
					totalHeight = (diagramTopOffset + diagramHeight) + (rows - 1) * this.GlueBorderHeight;
				}
				_numberOfPageRows = this.GetNumberOfPageRows(totalHeight);
			}
			else
			{
				_numberOfPageRows = rows;
			}

			this.FirePropertyChanged(nameof(this.NumberOfPageRows));
			this.IsPreviewUpdatePending = true;
		}

		/// <summary>
		/// Portrait divides by the extent height and landscape by the extent width. If the extent
		/// is 40 or less, the divisor is zero or negative. Double division then gives infinity or a
		/// negative value, and the int cast of that is not meaningful.
		/// </summary>
		private int GetNumberOfPageRows(double height)
		{
			if (_isPortraitOrientation)
			{
				return (int)Math.Ceiling((height) / (this._extentHeight - 2 * this.CropBoxWidth));
			}
			return (int)Math.Ceiling((height) / (this._extentWidth - 2 * this.CropBoxWidth));
		}

		private int GetNumberOfPageColumns(double width)
		{
			if (_isPortraitOrientation)
			{
				return (int)Math.Ceiling((width) / (this._extentWidth - 2 * this.CropBoxWidth));
			}
			return (int)Math.Ceiling((width) / (this._extentHeight - 2 * this.CropBoxWidth));
		}

		/// <summary>
		/// This is the total width available to the diagram across all page columns after crop
		/// boxes, minus one glue border per join when glue borders are on. Example in portrait: 2
		/// columns × 560 = 1120, less 1 × 50 glue, gives 1070. The landscape branch builds its
		/// value from the extent height and the column count for the glue.
		/// </summary>
		private double GetOverallPrintableWidth()
		{
			double totalPageWidth;
			double glueWidth;
			if (_isPortraitOrientation)
			{
				totalPageWidth = _numberOfPageColumns * (this._extentWidth - 2 * this.CropBoxWidth);
				glueWidth = this.GlueBorderWidth * (this._numberOfPageColumns - 1);
				if (!this._isPrintGlueBorder)
				{
					return totalPageWidth;
				}
				return totalPageWidth - glueWidth;
			}
			else
			{
				var totalPageHeight = _numberOfPageColumns * (this._extentHeight - 2 * this.CropBoxWidth);
				var undoneHeight = this.GlueBorderWidth * (this._numberOfPageColumns - 1);
				if (!this._isPrintGlueBorder)
				{
					return totalPageHeight;
				}
				return totalPageHeight - undoneHeight;
			}
		}

		/// <summary>
		/// This is the total height available across all page rows, following the same rules as the
		/// width. Example in portrait: 3 rows × 560 = 1680, less 2 × 50 glue, gives 1580.
		/// </summary>
		private double GetOverallPrintableHeight()
		{
			double totalPageHeight;
			double glueHeight;
			if (_isPortraitOrientation)
			{
				totalPageHeight = _numberOfPageRows * (this._extentHeight - 2 * this.CropBoxWidth);
				glueHeight = this.GlueBorderHeight * (this._numberOfPageRows - 1);
				if (!this._isPrintGlueBorder)
				{
					return totalPageHeight;
				}
				return totalPageHeight - glueHeight;
			}
			else
			{
				var totalPageWidth = _numberOfPageRows * (this._extentWidth - 2 * this.CropBoxWidth);
				var undoneWidth = this.GlueBorderHeight * (this._numberOfPageRows - 1);
				if (!this._isPrintGlueBorder)
				{
					return totalPageWidth;
				}
				return totalPageWidth - undoneWidth;
			}
		}

		private Rectangle GetDiagramBoundingRectangle()
		{
			// This throws if DiagramViewModel is null. The returned rectangle includes clearance,
			// so at scale 1.0 the diagram size is a little larger than the drawn content.
			return DiagramViewModel.GetBoundingRectangleWithClearance();
		}

		#endregion

		#region Validation

		private void ValidateDocumentPreview()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DocumentPreview), errorMessage);
		}
		private void ValidateSelectedPrinter()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.SelectedPrinter), errorMessage);
		}
		private void ValidatePrintDiagramScaling()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.PrintDiagramScaling), errorMessage);
		}
		private void ValidateIsPreviewUpdatePending()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsPreviewUpdatePending), errorMessage);
		}
		private void ValidateNumberOfCopies()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.NumberOfCopies), errorMessage);
		}
		private void ValidateNumberOfPageRows()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.NumberOfPageRows), errorMessage);
		}
		private void ValidateNumberOfPageColumns()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.NumberOfPageColumns), errorMessage);
		}
		private void ValidateDiagramScale()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramScale), errorMessage);
		}
		private void ValidateDiagramWidth()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramWidth), errorMessage);
		}
		private void ValidateDiagramHeight()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramHeight), errorMessage);
		}
		private void ValidateIsDiagramCentered()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsDiagramCentered), errorMessage);
		}
		private void ValidateIsPortraitOrientation()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsPortraitOrientation), errorMessage);
		}
		private void ValidateIsGrayscaleOutput()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsGrayscaleOutput), errorMessage);
		}
		private void ValidateDiagramViewModel()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramViewModel), errorMessage);
		}
		private void ValidatePageSizeName()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.PageSizeName), errorMessage);
		}
		private void ValidatePageSizeHeight()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.PageSizeHeight), errorMessage);
		}
		private void ValidatePageSizeWidth()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.PageSizeWidth), errorMessage);
		}
		private void ValidateExtentHeight()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.ExtentHeight), errorMessage);
		}
		private void ValidateExtentWidth()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.ExtentWidth), errorMessage);
		}
		private void ValidateOriginHeight()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.OriginHeight), errorMessage);
		}
		private void ValidateOriginWidth()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.OriginWidth), errorMessage);
		}
		private void ValidateDiagramTopOffset()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramTopOffset), errorMessage);
		}
		private void ValidateDiagramLeftOffset()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.DiagramLeftOffset), errorMessage);
		}
		private void ValidateResolutionX()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.ResolutionX), errorMessage);
		}
		private void ValidateResolutionY()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.ResolutionY), errorMessage);
		}
		private void ValidatePrintProgress()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.PrintProgress), errorMessage);
		}
		private void ValidateIsMediaSizeUserDefined()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsMediaSizeUserDefined), errorMessage);
		}

		private void ValidateIsOutputCollated()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsOutputCollated), errorMessage);
		}
		private void ValidateIsPrintGlueBorder()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.IsPrintGlueBorder), errorMessage);
		}

		private void ValidateHasColorCapabilities()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.HasColorCapabilities), errorMessage);
		}
		private void ValidatePrinters()
		{
			String errorMessage = null;

			this.SetValidationError(nameof(this.Printers), errorMessage);
		}
		#endregion
	}
}
