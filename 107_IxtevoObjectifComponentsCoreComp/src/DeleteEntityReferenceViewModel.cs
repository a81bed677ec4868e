/*
 * Exposes details of an entity reference (name, stereotype name and numeric identifier) loaded
 * from DeleteEntityReferenceViewData. Data flows one way: this class defines only
 * CopyFromViewData, and the setters are internal, so outside the assembly the values can only be
 * read. The class derives from ViewModel rather than ValidatingViewModel, so its setters only
 * raise change notifications and run no validation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for DeleteEntityReferenceViewData.
    [ViewModel(typeof(DeleteEntityReferenceViewData))]
    public class DeleteEntityReferenceViewModel : ViewModel
    {
        public DeleteEntityReferenceViewModel()
        {
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var specifiedViewData = (DeleteEntityReferenceViewData)viewData;
            // Each assignment goes through the internal setter, which notifies only when the value
            // differs.
            Name = specifiedViewData.Name;
            StereoTypeName = specifiedViewData.StereoTypeName;
            Identifier = specifiedViewData.Identifier;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }


        #region Custom Logic

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name == value)
                    return;
                _name = value;

                FirePropertyChanged(nameof(Name));
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;

                FirePropertyChanged(nameof(StereoTypeName));
            }
        }

        /// <summary>
        /// The field starts at 0, so a view data Identifier of 0 matches it on first load and
        /// raises no notification.
        /// </summary>
        private long _identifier;
        public long Identifier
        {
            get
            {
                return _identifier;
            }
            internal set
            {
                if (_identifier == value)
                    return;
                _identifier = value;

                FirePropertyChanged(nameof(Identifier));
            }
        }
        #endregion
    }
}
