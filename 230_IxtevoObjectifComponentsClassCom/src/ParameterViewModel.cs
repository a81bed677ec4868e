using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Parameter view model
    /// </summary>
    /// <viewmodelinfo dataclass="ParameterViewData" />
    [ViewModel(typeof(ParameterViewData))]
    public class ParameterViewModel : ViewModel
    {
        private string _typeTechnicalName;
        private EntityId _typeId;

        /// <summary>
        /// Initializes a new <see cref="ParameterViewModel"/> instance.
        /// </summary>
        public ParameterViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the TypeTechnicalName <br/>
        /// The technical name of the parameter's type.
        /// </summary>
        /// <propertyinfo index="25.09" />
        public string TypeTechnicalName
        {
            get { return _typeTechnicalName; }
            internal set
            {
                if (_typeTechnicalName != value)
                {
                    _typeTechnicalName = value;
                    FirePropertyChanged(nameof(TypeTechnicalName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the TypeId<br/>
        /// The type of the parameter or base class or interface
        /// </summary>
        /// <propertyinfo index="25.18" />
        public EntityId TypeId
        {
            get { return _typeId; }
            internal set
            {
                // The field is updated before the comparison; a change of version alone raises no
                // notification, while going from an id to null does.
                var oldValue = _typeId;
                _typeId = value;
                if (
                    (oldValue == null && _typeId != null)
                    ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId))
                )
                {
                    FirePropertyChanged(nameof(TypeId));
                }
            }
        }

        /// <summary>
        /// Copies all relevant information from a <see cref="ViewData"/> into this <see cref="ViewModel"/>.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should read all relevant information from the <paramref name="viewData" /> and store it in the <see cref="ViewModel"/>.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when the view data is not a ParameterViewData.
            var typedViewData = (ParameterViewData)viewData;

            TypeTechnicalName = typedViewData.TypeTechnicalName;
            TypeId = typedViewData.TypeId;
        }

        /// <summary>
        /// Returns all entity ids, which are present in this view model at the moment or might be after an update. Do not return ids from child view models.
        /// </summary>
        /// <remarks>
        /// The default implementation returns all relevant entity ids from properties of type <see cref="EntityId" /> that are no simple entity ids.
        /// </remarks>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This yields at most two ids, the parameter's own id and its type id; both are
            // skipped when null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TypeId != null)
            {
                yield return TypeId;
            }
        }
    }
}
