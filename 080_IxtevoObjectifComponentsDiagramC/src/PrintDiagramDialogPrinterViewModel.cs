/*
 * Describes one printer in the print-diagram dialog: identity and status strings, resolution,
 * colour capability, orientation and grayscale choices, and a child list of page sizes with one
 * selected. The page sizes sit in a private ViewModelCollection that the public PageSizes wraps
 * read-only, so outside code changes the list through CreateItemInPageSizes,
 * RemoveItemFromPageSizes or AddChild. Choosing a non-null page size while the parent is a
 * PrintDiagramDialogModel asks that parent to copy the page-size settings before the change is
 * announced. Only the page-size collection travels to and from the view data; the scalar
 * properties and the selection do not.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    /// <summary>
    /// Pairs this model with PrintDiagramDialogPrinterViewData, the type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(PrintDiagramDialogPrinterViewData))]
    public class PrintDiagramDialogPrinterViewModel : ValidatingViewModel
    {
        private string _name;                            
        private string _fullName;                            
        private string _description;                            
        private string _state;                            
        private string _printerType;                            
        private string _location;                            
        private string _comment;                            
        private int _resolutionX;                            
        private int _resolutionY;                            
        private bool _hasColorCapabilities;                            
        /// <summary>
        /// Nothing in this class checks that the selected item belongs to _pageSizes.
        /// </summary>
        private PrintDiagramDialogPrinterPageSizeViewModel _selectedPageSize;
        /// <summary>
        /// The single store of page sizes; being readonly, it stays the collection the
        /// constructor's wrapper points at for the model's lifetime.
        /// </summary>
        private readonly ViewModelCollection<PrintDiagramDialogPrinterPageSizeViewModel> _pageSizes =
                new ViewModelCollection<PrintDiagramDialogPrinterPageSizeViewModel>();
        /// <summary>
        /// A new printer model starts in portrait orientation with grayscale output until a setter
        /// changes it.
        /// </summary>
        private bool _isPortraitOrientation = true;
        private bool _isGrayscaleOutput = true;

        public PrintDiagramDialogPrinterViewModel()
        {
            // ReadOnlyObservableCollection takes an ObservableCollection, so ViewModelCollection
            // derives from one; the wrapper shows the same items and forwards their change events,
            // and PageSizes is assigned only here.
            PageSizes = new ReadOnlyObservableCollection<PrintDiagramDialogPrinterPageSizeViewModel>(_pageSizes);
        }

        /// <summary>
        /// Fourteen checks, one per property, including PageSizes and SelectedPageSize; no setter
        /// in this class calls Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidatePageSizes();
            ValidateName();
            ValidateFullName();
            ValidateDescription();
            ValidateState();
            ValidatePrinterType();
            ValidateLocation();
            ValidateComment();
            ValidateResolutionX();
            ValidateResolutionY();
            ValidateIsPortraitOrientation();
            ValidateSelectedPageSize();
            ValidateIsGrayscaleOutput();
            ValidateHasColorCapabilities();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (PrintDiagramDialogPrinterViewData)viewData;
            // Loads only the page sizes, passing this model as the first argument; the scalar
            // properties and SelectedPageSize are left as they were.
            _pageSizes.CopyFromViewDataCollection(this, typedViewData.PageSizes);
        }

        /// <summary>
        /// Replaces the view data's PageSizes with a collection built from the current children; no
        /// other property is written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((PrintDiagramDialogPrinterViewData)viewData).PageSizes = _pageSizes
                    .GetViewDataCollection<PrintDiagramDialogPrinterPageSizeViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ReadOnlyObservableCollection<PrintDiagramDialogPrinterPageSizeViewModel> PageSizes { get; private set; }

        /// <summary>
        /// With localInitialization true the item is built here and given this model's EntityId and
        /// this model through InitNew; otherwise ViewModelService.InitViewModel creates it with
        /// this model passed in. Either way the item is appended through the two-argument Add and
        /// returned, but it is not selected.
        /// </summary>
        public PrintDiagramDialogPrinterPageSizeViewModel CreateItemInPageSizes(bool localInitialization)
        {
            PrintDiagramDialogPrinterPageSizeViewModel newItem;
            if (localInitialization)
            {
                newItem = new PrintDiagramDialogPrinterPageSizeViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<PrintDiagramDialogPrinterPageSizeViewModel>(this);
            }
            _pageSizes.Add(this, newItem);
            return newItem;
        }
        
        public void RemoveItemFromPageSizes(PrintDiagramDialogPrinterPageSizeViewModel item)
        { 
            // Removal does not touch SelectedPageSize, so a removed item can remain the selection
            // until a caller changes it.
            _pageSizes.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Base children come first and the page sizes follow in collection order.
            var result = base.GetChildren();

            result.AddRange(_pageSizes);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The key must equal the property name "PageSizes" exactly; any other name goes to the
            // base class.
            switch (propertyName)
            {
                case "PageSizes":
                    // Uses the one-argument Add, unlike CreateItemInPageSizes, which also passes
                    // this model.
                    _pageSizes.Add((PrintDiagramDialogPrinterPageSizeViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after either branch, so the child's parent is set to this model whichever
            // property it was added under.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Like every scalar setter below, it notifies only on a real change and does not run
        /// validation.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName != value)
                {
                    _fullName = value;
                    FirePropertyChanged("FullName");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    FirePropertyChanged("Description");
                }
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    FirePropertyChanged("State");
                }
            }
        }

        public string PrinterType
        {
            get { return _printerType; }
            set
            {
                if (_printerType != value)
                {
                    _printerType = value;
                    FirePropertyChanged("PrinterType");
                }
            }
        }

        public string Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    FirePropertyChanged("Location");
                }
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    FirePropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// Resolution values are stored as given; no range is enforced here.
        /// </summary>
        public int ResolutionX
        {
            get { return _resolutionX; }
            set
            {
                if (_resolutionX != value)
                {
                    _resolutionX = value;
                    FirePropertyChanged("ResolutionX");
                }
            }
        }

        public int ResolutionY
        {
            get { return _resolutionY; }
            set
            {
                if (_resolutionY != value)
                {
                    _resolutionY = value;
                    FirePropertyChanged("ResolutionY");
                }
            }
        }

        public bool IsPortraitOrientation
        {
            get { return _isPortraitOrientation; }
            set
            {
                if (_isPortraitOrientation != value)
                {
                    _isPortraitOrientation = value;
                    FirePropertyChanged("IsPortraitOrientation");
                }
            }
        }

        public bool IsGrayscaleOutput
        {
            get { return _isGrayscaleOutput; }
            set
            {
                if (_isGrayscaleOutput != value)
                {
                    _isGrayscaleOutput = value;
                    FirePropertyChanged("IsGrayscaleOutput");
                }
            }
        }

        public bool HasColorCapabilities
        {
            get { return _hasColorCapabilities; }
            set
            {
                if (_hasColorCapabilities != value)
                {
                    _hasColorCapabilities = value;
                    FirePropertyChanged("HasColorCapabilities");
                }
            }
        }

        public PrintDiagramDialogPrinterPageSizeViewModel SelectedPageSize
        {
            get { return _selectedPageSize; }
            set
            {
                // Compared by reference, so a different instance with identical values still
                // counts as a change.
                if (ReferenceEquals(_selectedPageSize, value) == false)
                {
                    // Stored before the parent is called, so this model already exposes the new
                    // selection while the parent copies settings.
                    _selectedPageSize = value;
                    // A null selection or a parent of another type skips the copy, leaving only
                    // the notification.
                    if (_selectedPageSize != null && ParentViewModel is PrintDiagramDialogModel)
                    {
                        ((PrintDiagramDialogModel)ParentViewModel).CopyPageSizeSettingsFromPrinter(_selectedPageSize);
                    }
                    // Listeners are told only after the parent's page-size settings have been
                    // copied.
                    FirePropertyChanged("SelectedPageSize");
                }
            }
        }

        /// <summary>
        /// Each check below passes null as the error for its property.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateFullName()
        {
            string validationError = null;
            SetValidationError("FullName", validationError);
        }

        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError("Description", validationError);
        }

        private void ValidateState()
        {
            string validationError = null;
            SetValidationError("State", validationError);
        }

        private void ValidatePrinterType()
        {
            string validationError = null;
            SetValidationError("PrinterType", validationError);
        }

        private void ValidateLocation()
        {
            string validationError = null;
            SetValidationError("Location", validationError);
        }

        private void ValidateComment()
        {
            string validationError = null;
            SetValidationError("Comment", validationError);
        }

        private void ValidateResolutionX()
        {
            string validationError = null;
            SetValidationError("ResolutionX", validationError);
        }

        private void ValidateResolutionY()
        {
            string validationError = null;
            SetValidationError("ResolutionY", validationError);
        }

        private void ValidateIsPortraitOrientation()
        {
            string validationError = null;
            SetValidationError("IsPortraitOrientation", validationError);
        }

        private void ValidateIsGrayscaleOutput()
        {
            string validationError = null;
            SetValidationError("IsGrayscaleOutput", validationError);
        }

        private void ValidateHasColorCapabilities()
        {
            string validationError = null;
            SetValidationError("HasColorCapabilities", validationError);
        }

        private void ValidateSelectedPageSize()
        {
            string validationError = null;
            SetValidationError("SelectedPageSize", validationError);
        }

        private void ValidatePageSizes()
        {
            string validationError = null;
            SetValidationError("PageSizes", validationError);
        }
 
    }
}
