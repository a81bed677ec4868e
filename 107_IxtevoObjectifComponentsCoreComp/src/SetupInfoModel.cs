/*
 * Holds two child ProductInfoModel instances, a current one and an extended one, and links each to
 * this model as its parent. Children come either from the view data through
 * ViewModelFactory.GetOrCreate in CopyFromViewData or from the framework through AddChild. They go
 * back to the view data as ProductInfoData in CopyToViewData. Either child may be null at any
 * stage.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SetupInfoData))]
    public class SetupInfoModel : ValidatingViewModel
    {
        private ProductInfoModel _currentProductInfo;
        private ProductInfoModel _extendedProductInfo;

        public ProductInfoModel CurrentProductInfo
        {
            get { return _currentProductInfo; }
            set
            {
                // Compares references. A new non-null child gets this model as parent before
                // Validate and the notification run; null is stored without any parent call.
                if (_currentProductInfo != value)
                {
                    _currentProductInfo = value;
                    if (_currentProductInfo != null)
                        _currentProductInfo.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("CurrentProductInfo");
                }
            }
        }

        public ProductInfoModel ExtendedProductInfo
        {
            get { return _extendedProductInfo; }
            set
            {
                if (_extendedProductInfo != value)
                {
                    _extendedProductInfo = value;
                    if (_extendedProductInfo != null)
                        _extendedProductInfo.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ExtendedProductInfo");
                }
            }
        }

        protected override void Validate()
        {
            ValidateCurrentProductInfo();
            ValidateExtendedProductInfo();
        }

        /// <summary>
        /// Adds both fields as they stand after the base children, so the list holds a null entry
        /// for any child that is not set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_currentProductInfo);
            result.Add(_extendedProductInfo);
            return result;
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter, so no validation or notification
        /// happens here; the parent is still set for every child, including ones passed to the base
        /// class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CurrentProductInfo")
            {
                _currentProductInfo = (ProductInfoModel)childViewModel;
            }
            else if (propertyName == "ExtendedProductInfo")
            {
                _extendedProductInfo = (ProductInfoModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SetupInfoData)viewData;
            // A null entry in the view data clears the child; otherwise the factory returns the
            // model for that data, and the setter attaches it and notifies only if the reference
            // changed.
            CurrentProductInfo = data.CurrentProductInfo != null ? ViewModelFactory.GetOrCreate<ProductInfoModel>(this, data.CurrentProductInfo) : null;
            ExtendedProductInfo = data.ExtendedProductInfo != null ? ViewModelFactory.GetOrCreate<ProductInfoModel>(this, data.ExtendedProductInfo) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SetupInfoData)viewData;
            // An unset child is written as null; otherwise the child's own view data is requested
            // as ProductInfoData.
            data.CurrentProductInfo = CurrentProductInfo != null ? CurrentProductInfo.GetViewData<ProductInfoData>() : null;
            data.ExtendedProductInfo = ExtendedProductInfo != null ? ExtendedProductInfo.GetViewData<ProductInfoData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes only this model's EntityId; the children are not listed here.
            if (EntityId != null)
                yield return EntityId;
        }

        private void ValidateCurrentProductInfo()
        {
            string validationMessage = null;
            SetValidationError("CurrentProductInfo", validationMessage);
        }

        private void ValidateExtendedProductInfo()
        {
            string validationMessage = null;
            SetValidationError("ExtendedProductInfo", validationMessage);
        }
    }
}
