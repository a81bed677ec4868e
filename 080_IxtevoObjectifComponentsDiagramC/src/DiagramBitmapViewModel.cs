namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="DiagramBitmapViewData"/>.
    /// </summary>
    [ViewModel(typeof(DiagramBitmapViewData))]
    public class DiagramBitmapViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The value for the property <see cref="DiagramName"/>.
        /// </summary>
        private string _diagramName;

        /// <summary>
        /// The value for the property <see cref="BitmapType"/>.
        /// </summary>
        private BitmapEncoderKind _bitmapType;

        /// <summary>
        /// The value for the property <see cref="BitmapByteArray"/>.
        /// </summary>
        private byte[] _bitmapByteArray;


        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramBitmapViewModel" /> class.
        /// </summary>
        public DiagramBitmapViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the value of the property DiagramName.
        /// </summary>
        public string DiagramName
        {
            get
            {
                return _diagramName;
            }

            set
            {
                // Strings compare by value, so assigning an equal name raises no notification.
                if (_diagramName != value)
                {
                    var oldValue = _diagramName;
                    
                    _diagramName = value;
                    this.Validate();
                    this.FirePropertyChanged("DiagramName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property BitmapType.
        /// </summary>
        public BitmapEncoderKind BitmapType
        {
            get
            {
                return _bitmapType;
            }

            set
            {
                if (_bitmapType != value)
                {
                    var oldValue = _bitmapType;
                    
                    _bitmapType = value;
                    this.Validate();
                    this.FirePropertyChanged("BitmapType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property BitmapByteArray.
        /// </summary>
        public byte[] BitmapByteArray
        {
            get
            {
                return _bitmapByteArray;
            }

            set
            {
                // Arrays compare by reference: a different array with identical bytes still counts
                // as a change, while changing bytes inside the same array raises nothing.
                if (_bitmapByteArray != value)
                {
                    var oldValue = _bitmapByteArray;
                    
                    // The array reference itself is stored, so the caller and this view model
                    // share the same bytes.
                    _bitmapByteArray = value;
                    this.Validate();
                    this.FirePropertyChanged("BitmapByteArray");
                }
            }
        }

        /// <summary>
        /// Checks the validity of data of the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs on every property assignment, so each setter revalidates all three properties.
            this.ValidateDiagramName();
            this.ValidateBitmapType();
            this.ValidateBitmapByteArray();
        }

        /// <summary>
        /// Validates the property DiagramName.
        /// </summary>
        private void ValidateDiagramName()            
        {
            string error = null;
            this.SetValidationError("DiagramName", error);
        }

        /// <summary>
        /// Validates the property BitmapType.
        /// </summary>
        private void ValidateBitmapType()            
        {
            string error = null;
            this.SetValidationError("BitmapType", error);
        }

        /// <summary>
        /// Validates the property BitmapByteArray.
        /// </summary>
        private void ValidateBitmapByteArray()            
        {
            string error = null;
            this.SetValidationError("BitmapByteArray", error);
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
            var vd = (DiagramBitmapViewData)viewData;
            this.DiagramName = vd.DiagramName;
            this.BitmapType = vd.BitmapType;
            // Takes the view data's array reference, so both objects then refer to the same bytes.
            this.BitmapByteArray = vd.BitmapByteArray;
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
            var vd = (DiagramBitmapViewData)viewData;
            vd.DiagramName = this.DiagramName;
            vd.BitmapType = this.BitmapType;
            // Hands this instance's array reference to the view data, so the bytes stay shared.
            vd.BitmapByteArray = this.BitmapByteArray;
        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null is skipped, so the sequence is empty when no entity id is set.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
