/*
 * Exposes a standard port to the view as its name, stereotype name, stereotype id and stereotype
 * hierarchy, all filled from StandardPortViewData by CopyFromViewData through internal setters.
 * Each setter notifies only on a real change; the stereotype id is compared ignoring its version.
 * The port's own id and its stereotype id are both returned as observed entities.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class StandardPortViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
        #region Fields

        private System.String _name;
        private System.String _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private System.String _stereoTypeHierarchy;

        #endregion

        public System.String Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }

        public System.String StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // Stores the new id unconditionally but notifies only on null to id, or when
            // EqualsIgnoreVersion reports the old id as different, so a version-only change is
            // stored silently.
            internal set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if ((oldValue == null) && (_stereoTypeId != null) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Casts to StandardPortViewData, throwing InvalidCastException for other types; the
            // hierarchy is set first, then the name, stereotype name and id, each notifying only
            // if it differs.
            var standardPortViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortViewData)viewData;

            this.StereoTypeHierarchy = standardPortViewData.StereoTypeHierarchy;
            this.Name = standardPortViewData.Name;
            this.StereoTypeName = standardPortViewData.StereoTypeName;
            this.StereoTypeId = standardPortViewData.StereoTypeId;
        }

        /// <summary>
        /// Yields the port id and then the stereotype id, skipping whichever is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null) 
            {
                yield return this.StereoTypeId;
            }
        }

        public StandardPortViewModel()
        {}

        public System.String StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
    }
}
