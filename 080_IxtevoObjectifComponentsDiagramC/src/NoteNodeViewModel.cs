/*
 * Represents a note shape on a diagram: it overrides the graph node's z-order, position, size,
 * compartment-height string and intermediary id, and adds the note text, a content-visibility flag
 * and a focus request. Most setters follow one pattern: store a changed value, run the full
 * Validate pass, then notify; RequestFocus only notifies. Construction and CopyFromViewData both
 * end in SetDefaultSize, so a width or height that is zero or negative is replaced by 240 or 120.
 * CopyToViewData writes back every stored value except RequestFocus, which is also not read from
 * the view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    /// <summary>
    /// Pairs this model with NoteNodeViewData, the type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(NoteNodeViewData))]
    public class NoteNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;                            
        private string _relativeCompartmentHeightsAsString;                            
        private double _width;                            
        private double _x;                            
        private double _y;                            
        private double _height;                            
        private string _note;                            
        private string _intermediaryId;                            
        private bool _isNoteContentVisible;                            
        /// <summary>
        /// Kept only in the model; neither copy method moves it to or from the view data.
        /// </summary>
        private bool _requestFocus;

        public NoteNodeViewModel()
        {
            // All fields start at zero, so SetDefaultSize sets Width to 240 and Height to 120
            // through the setters, each change running validation and a notification.
            SetDefaultSize();
            InitializeNodeElements();
        }

        public override long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Same guard as the other setters: an equal value returns without validating or
                // notifying.
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                // String != compares content, so assigning an equal string held in a different
                // instance changes nothing.
                if (_relativeCompartmentHeightsAsString != value)
                {
                    var oldValue = _relativeCompartmentHeightsAsString;
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        public override double Width
        {
            get { return _width; }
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

        public override double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    var oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }
            }
        }

        public override double Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    var oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }
            }
        }

        public override double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    var oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// Sets an entry for each of the ten properties, RequestFocus included, although the
        /// RequestFocus setter does not call this method; that entry is refreshed only when some
        /// other path runs Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateNote();
            ValidateIntermediaryId();
            ValidateIsNoteContentVisible();
            ValidateRequestFocus();
        }
        
        private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError("ZIndex", validationError);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string validationError = null;
            SetValidationError("RelativeCompartmentHeightsAsString", validationError);
        }

        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            string validationError = null;
            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            string validationError = null;
            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        private void ValidateNote()
        {
            string validationError = null;
            SetValidationError("Note", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for view data of any other type.
            var typedViewData = (NoteNodeViewData)viewData;
            // Each assignment goes through its setter, so every differing value runs a full
            // validation pass and a notification before the next field is copied.
            ZIndex = typedViewData.ZIndex;
            RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
            Width = typedViewData.Width;
            X = typedViewData.X;
            Y = typedViewData.Y;
            Height = typedViewData.Height;
            Note = typedViewData.Note;
            IntermediaryId = typedViewData.IntermediaryId;
            IsNoteContentVisible = typedViewData.IsNoteContentVisible;
            // Applied after the copy so positive sizes from the view data are kept: view data with
            // Width 0 and Height 80 ends as Width 240 and Height 80.
            SetDefaultSize();
        }

        /// <summary>
        /// Fills in a default for each dimension separately; a NaN compares false with &lt;= 0 and
        /// is kept. Example: Width -5 becomes 240 while Height 120.5 stays as it is.
        /// </summary>
        private void SetDefaultSize()
        {
            if (Width <= 0)
            {
                Width = 240;
            }

            if (Height <= 0)
            {
                Height = 120;
            }
        }

        /// <summary>
        /// Writes back the values as they stand, including defaults SetDefaultSize substituted on
        /// load, so a zero size in the source view data comes back as 240 or 120.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (NoteNodeViewData)viewData;
            typedViewData.ZIndex = ZIndex;
            typedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            typedViewData.Width = Width;
            typedViewData.X = X;
            typedViewData.Y = Y;
            typedViewData.Height = Height;
            typedViewData.Note = Note;
            typedViewData.IsNoteContentVisible = IsNoteContentVisible;
            typedViewData.IntermediaryId = IntermediaryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // No EntityId means an empty sequence, so nothing is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        /// <summary>
        /// Overrides the graph node's id with a plain stored value that is copied both ways with
        /// the view data.
        /// </summary>
        public override string IntermediaryId
        {
            get { return _intermediaryId; }
            set
            {
                if (_intermediaryId != value)
                {
                    var oldValue = _intermediaryId;
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError("IntermediaryId", validationError);
        }

        private void InitializeNodeElements()
        {
        }

        public bool IsNoteContentVisible
        {
            get { return _isNoteContentVisible; }
            set
            {
                if (_isNoteContentVisible != value)
                {
                    var oldValue = _isNoteContentVisible;
                    _isNoteContentVisible = value;
                    Validate();
                    FirePropertyChanged("IsNoteContentVisible");
                }
            }
        }

        private void ValidateIsNoteContentVisible()
        {
            string validationError = null;
            SetValidationError("IsNoteContentVisible", validationError);
        }

        /// <summary>
        /// Unlike the other setters this one skips Validate. Because equal values return early,
        /// setting true while already true raises nothing; to request focus again a caller must
        /// first set it to false.
        /// </summary>
        public bool RequestFocus
        {
            get { return _requestFocus; }
            set
            {
                if (_requestFocus == value)
                {
                    return;
                }

                _requestFocus = value;
                FirePropertyChanged("RequestFocus");
            }
        }

        private void ValidateRequestFocus()
        {
            string validationError = null;
            SetValidationError("RequestFocus", validationError);
        }
    }
}
