using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// View model for an extension point.
    /// </summary>
    [ViewModel(typeof(ExtensionPointViewData))]
    public class ExtensionPointViewModel
        : ViewModel 
    { 
        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        public ExtensionPointViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Name of this ExtensionPoint.
        /// </summary>
        public string ExtensionPointName
        {
            get => this._extensionPointName;
            internal set
            {
                if (_extensionPointName != value)
                {
                    this._extensionPointName = value;
                    FirePropertyChanged(nameof(ExtensionPointName));
                }
            }
        }

        /// <summary>
        /// Id of this ExtensionPoint.
        /// </summary>
        public EntityId ExtensionPointId
        {
            get => this._extensionPointId;
            internal set
            {
                EntityId oldValue = this._extensionPointId;
                this._extensionPointId = value;
                if ((oldValue == null && this._extensionPointId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._extensionPointId)))
                    FirePropertyChanged(nameof(ExtensionPointId));
            }
        }

        #endregion Properties

        #region ValidatingViewModel Methods

        /// <summary>
        /// Copy all information from the view data to the view model.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExtensionPointViewData data = (ExtensionPointViewData)viewData;
            this.ExtensionPointName = data.ExtensionPointName;
            this.ExtensionPointId = data.ExtensionPointId;

            // Tells the owning extends link to refresh its list of extension points, since this
            // point's name or id may have just changed.
            if (ParentViewModel is UseCaseExtendsLinkSingleSemanticViewModel)
                (ParentViewModel as UseCaseExtendsLinkSingleSemanticViewModel).FireAssociatedExtensionPointsChanged();
        }

        /// <summary>
        /// Returns an enumerable of <see cref="EntityId"/> that are observed by this <see cref="ViewModel"/>.
        /// </summary>
        /// <returns>A enumerable of observed EntityIds.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observing the extension point itself keeps the name in step with changes made to
            // that entity.
            if (EntityId != null)
                yield return EntityId;

            if (ExtensionPointId != null)
                yield return ExtensionPointId;
        }
        #endregion ValidatingViewModel Methods

        #region Fields
        private string _extensionPointName;
        private EntityId _extensionPointId; 
        #endregion
    }
}
