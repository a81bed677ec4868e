/*
 * Holds a name and a path as a view model bound to LocatedSessionInfoContextElementInfoItemData.
 * CopyFromViewData fills both from the data, and CopyToViewData writes Name back. Each setter
 * stores the new value, runs Validate and only then raises its change notice, so the validation
 * state is already current when listeners react. Validate runs one check per property, and each
 * check passes a null error. The model observes only its own EntityId, and only when that id is
 * set.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections;
    using System.Collections.Generic;

    [ViewModel(typeof(LocatedSessionInfoContextElementInfoItemData))]
    public class LocatedSessionInfoContextElementInfoItemModel : ValidatingViewModel
    {
        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // Equal strings, including both being null, skip the whole block, so an unchanged
                // value runs neither Validate nor the notice.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    string oldValue = _path;
                    _path = value;
                    Validate();
                    FirePropertyChanged("Path");
                }
            }
        }
        #endregion Properties

        #region Methods

        protected override void Validate()
        {
            ValidateName();
            ValidatePath();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidatePath()
        {
            string validationError = null;
            SetValidationError("Path", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            LocatedSessionInfoContextElementInfoItemData data = (LocatedSessionInfoContextElementInfoItemData)viewData;

            // The values go through the properties rather than the fields, so each copied value
            // that differs is validated and announced.
            Name = data.Name;
            Path = data.Path;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            LocatedSessionInfoContextElementInfoItemData data = (LocatedSessionInfoContextElementInfoItemData)viewData;

            data.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id; a null EntityId gives an empty sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Methods

        #region Fields

        private string _name;
        private string _path;
        #endregion Fields
    }
}
