namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="QueryRenderDiagramInformationData"/>.
    /// </summary>
    [ViewModel(typeof(QueryRenderDiagramInformationData))]
    public class QueryRenderDiagramInformationModel : ValidatingViewModel
    {
        /// <summary>
        /// The value for the property <see cref="DiagramViewDataId"/>.
        /// </summary>
        private ViewDataId _diagramViewDataId;

        /// <summary>
        /// The value for the property <see cref="Factor"/>.
        /// </summary>
        private double _factor;

        /// <summary>
        /// The value for the property <see cref="Width"/>.
        /// </summary>
        private long _width;

        /// <summary>
        /// The value for the property <see cref="Height"/>.
        /// </summary>
        private long _height;

        /// <summary>
        /// The value for the property <see cref="BitmapEncoder"/>.
        /// </summary>
        private BitmapEncoderKind _bitmapEncoder;


        /// <summary>
        /// Initializes a new instance of the <see cref="QueryRenderDiagramInformationModel" /> class.
        /// </summary>
        public QueryRenderDiagramInformationModel()
        {
        }

        /// <summary>
        /// Gets or sets the value of the property DiagramViewDataId.
        /// </summary>
        public ViewDataId DiagramViewDataId
        {
            get
            {
                return _diagramViewDataId;
            }

            set
            {
                // Uses the != operator as ViewDataId defines it, so whether an equal id notifies
                // depends on that type's equality.
                if (_diagramViewDataId != value)
                {
                    var oldValue = _diagramViewDataId;
                    
                    _diagramViewDataId = value;
                    this.Validate();
                    this.FirePropertyChanged("DiagramViewDataId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property Factor.
        /// </summary>
        public double Factor
        {
            get
            {
                return _factor;
            }

            set
            {
                // Exact double comparison: any difference, however small, counts as a change and
                // raises a notification.
                if (_factor != value)
                {
                    var oldValue = _factor;
                    
                    _factor = value;
                    this.Validate();
                    this.FirePropertyChanged("Factor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property Width.
        /// </summary>
        public long Width
        {
            get
            {
                return _width;
            }

            set
            {
                // Width and Height are long; this setter places no range limit, so zero or
                // negative values are stored as given.
                if (_width != value)
                {
                    var oldValue = _width;
                    
                    _width = value;
                    this.Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property Height.
        /// </summary>
        public long Height
        {
            get
            {
                return _height;
            }

            set
            {
                if (_height != value)
                {
                    var oldValue = _height;
                    
                    _height = value;
                    this.Validate();
                    this.FirePropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property BitmapEncoder.
        /// </summary>
        public BitmapEncoderKind BitmapEncoder
        {
            get
            {
                return _bitmapEncoder;
            }

            set
            {
                if (_bitmapEncoder != value)
                {
                    var oldValue = _bitmapEncoder;
                    
                    _bitmapEncoder = value;
                    this.Validate();
                    this.FirePropertyChanged("BitmapEncoder");
                }
            }
        }

        /// <summary>
        /// Checks the validity of data of the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // The run order matches the property order; every setter triggers this whole pass.
            this.ValidateDiagramViewDataId();
            this.ValidateFactor();
            this.ValidateWidth();
            this.ValidateHeight();
            this.ValidateBitmapEncoder();
            // ScalingPriority and IetfLanguageTag are validated here too, since both are copied to
            // and from the view data.
            this.ValidateScalingPriority();
            this.ValidateIetfLanguageTag();
        }

        /// <summary>
        /// Validates the property DiagramViewDataId.
        /// </summary>
        private void ValidateDiagramViewDataId()            
        {
            string error = null;
            this.SetValidationError("DiagramViewDataId", error);
        }

        /// <summary>
        /// Validates the property Scaling.
        /// </summary>
        private void ValidateScaling()            
        {
            string error = null;
            this.SetValidationError("Scaling", error);
        }

        /// <summary>
        /// Validates the property MaxWidth.
        /// </summary>
        private void ValidateMaxWidth()            
        {
            string error = null;
            this.SetValidationError("MaxWidth", error);
        }

        /// <summary>
        /// Validates the property MaxHeight.
        /// </summary>
        private void ValidateMaxHeight()            
        {
            string error = null;
            this.SetValidationError("MaxHeight", error);
        }

        /// <summary>
        /// Validates the property BitmapEncoder.
        /// </summary>
        private void ValidateBitmapEncoder()            
        {
            string error = null;
            this.SetValidationError("BitmapEncoder", error);
        }

        /// <summary>
        /// Copies the specified view-data to this instance.
        /// </summary>
        /// <param name="viewData">The view data which data should be copied to this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set further information, observers 
        /// or anything else, only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateFromViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for view data of any other type.
            var vd = (QueryRenderDiagramInformationData)viewData;
            // Each assignment goes through its setter, so only values that differ validate and
            // notify.
            this.DiagramViewDataId = vd.DiagramViewDataId;
            this.Factor = vd.Factor;
            this.Width = vd.Width;
            this.Height = vd.Height;
            this.BitmapEncoder = vd.BitmapEncoder;
            this.ScalingPriority = vd.ScalingPriority;
            this.IetfLanguageTag = vd.IetfLanguageTag;
        }

        /// <summary>
        /// Copies the data of this instance to the specified view-data.
        /// </summary>
        /// <param name="viewData">The view data as destination for this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set persistency information or anything else,
        /// only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes all seven properties back; it must stay in step with CopyFromViewData so a
            // round trip loses nothing.
            var vd = (QueryRenderDiagramInformationData)viewData;
            vd.DiagramViewDataId = this.DiagramViewDataId;
            vd.Factor = this.Factor;
            vd.Width = this.Width;
            vd.Height = this.Height;
            vd.BitmapEncoder = this.BitmapEncoder;
            vd.ScalingPriority = this.ScalingPriority;
            vd.IetfLanguageTag = this.IetfLanguageTag;
        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own entity is observed; null is skipped, giving an empty
            // sequence.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// The value for the property <see cref="ScalingPriority"/>.
        /// </summary>
        private ScalingPriorityKind _scalingPriority;

        /// <summary>
        /// Gets or sets the value of the property ScalingPriority.
        /// </summary>
        public ScalingPriorityKind ScalingPriority
        {
            get
            {
                return _scalingPriority;
            }

            set
            {
                // Enum values compare by underlying value, so reassigning the same kind raises
                // nothing.
                if (_scalingPriority != value)
                {
                    var oldValue = _scalingPriority;
                    
                    _scalingPriority = value;
                    this.Validate();
                    this.FirePropertyChanged("ScalingPriority");
                }
            }
        }

        /// <summary>
        /// The value for the property <see cref="IetfLanguageTag"/>.
        /// </summary>
        private string _ietfLanguageTag;

        /// <summary>
        /// Gets or sets the value of the property IetfLanguageTag.
        /// </summary>
        public string IetfLanguageTag
        {
            get
            {
                return _ietfLanguageTag;
            }

            set
            {
                // Strings compare by value, including case, so a tag differing only in letter case
                // counts as a change.
                if (_ietfLanguageTag != value)
                {
                    var oldValue = _ietfLanguageTag;
                    
                    _ietfLanguageTag = value;
                    this.Validate();
                    this.FirePropertyChanged("IetfLanguageTag");
                }
            }
        }

        /// <summary>
        /// Validates the property Factor.
        /// </summary>
        private void ValidateFactor()            
        {
            string error = null;
            this.SetValidationError("Factor", error);
        }

        /// <summary>
        /// Validates the property Width.
        /// </summary>
        private void ValidateWidth()            
        {
            string error = null;
            this.SetValidationError("Width", error);
        }

        /// <summary>
        /// Validates the property Height.
        /// </summary>
        private void ValidateHeight()            
        {
            string error = null;
            this.SetValidationError("Height", error);
        }

        /// <summary>
        /// Validates the property ScalingPriority.
        /// </summary>
        private void ValidateScalingPriority()            
        {
            string error = null;
            this.SetValidationError("ScalingPriority", error);
        }

        /// <summary>
        /// Validates the property IetfLanguageTag.
        /// </summary>
        private void ValidateIetfLanguageTag()            
        {
            string error = null;
            this.SetValidationError("IetfLanguageTag", error);
        }
    }
}
