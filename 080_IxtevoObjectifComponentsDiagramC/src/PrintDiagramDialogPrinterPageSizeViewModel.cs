/*
 * Holds one page size offered by a printer: a name, width and height that raise change
 * notifications, plus extent and origin dimensions that are stored silently. None of the setters
 * calls Validate; Validate, when called, passes null as the error for each of the seven
 * properties. Both copy methods cast the view data to PrintDiagramDialogPrinterPageSizeViewData
 * and throw InvalidCastException for any other type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{ 
    /// <summary>
    /// Pairs this model with its view data type, the target of the casts in the copy methods.
    /// </summary>
    [ViewModel(typeof(PrintDiagramDialogPrinterPageSizeViewData))]
    public class PrintDiagramDialogPrinterPageSizeViewModel : ValidatingViewModel
    {
        private string _name;                            
        private double _width;                            
        private double _height;                            
        private double _extentHeight;                            
        private double _extentWidth;                            
        private double _originHeight;                            
        private double _originWidth;                            
        /// <summary>
        /// String comparison is by content, so an equal name in a new string instance raises no
        /// notification.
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


        /// <summary>
        /// Width and Height notify only on an actual change and do not run validation.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    FirePropertyChanged("Width");
                }
            }
        }


        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    FirePropertyChanged("Height");
                }
            }
        }


        /// <summary>
        /// Stores unconditionally and raises no change notification, so a bound view is not told
        /// about the new value; the same holds for ExtentWidth, OriginHeight and OriginWidth.
        /// </summary>
        public double ExtentHeight
        {
            get { return _extentHeight; }
            set
            {
				_extentHeight = value;
            }
        }


        public double ExtentWidth
        {
            get { return _extentWidth; }
            set
            {
                _extentWidth = value;
            }
        }


        public double OriginHeight
        {
            get { return _originHeight; }
            set
            {
                _originHeight = value;
            }
        }


        public double OriginWidth
        {
            get { return _originWidth; }
            set
            {
                _originWidth = value;
            }
        }


        /// <summary>
        /// Covers all seven properties, including the four whose setters raise no notification.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateWidth();
            ValidateHeight();
            ValidateExtentHeight();
            ValidateExtentWidth();
            ValidateOriginHeight();
            ValidateOriginWidth();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (PrintDiagramDialogPrinterPageSizeViewData)viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (PrintDiagramDialogPrinterPageSizeViewData)viewData;
        }

        /// <summary>
        /// Yields the model's EntityId when present and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        /// <summary>
        /// Each of these checks passes null for its property name.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        private void ValidateExtentHeight()
        {
            string validationError = null;
            SetValidationError("ExtentHeight", validationError);
        }

        private void ValidateExtentWidth()
        {
            string validationError = null;
            SetValidationError("ExtentWidth", validationError);
        }

        private void ValidateOriginHeight()
        {
            string validationError = null;
            SetValidationError("OriginHeight", validationError);
        }

        private void ValidateOriginWidth()
        {
            string validationError = null;
            SetValidationError("OriginWidth", validationError);
        }
 
    }
}
