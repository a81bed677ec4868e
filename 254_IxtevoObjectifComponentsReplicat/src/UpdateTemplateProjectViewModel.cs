using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model of the project element to be displayed in the 'Update template' panel.
    /// </summary>
    [ViewModel(typeof(UpdateTemplateProjectViewData))]
    public class UpdateTemplateProjectViewModel : ViewModel
    {
        #region public properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _name;

        /// <summary>
        /// Gets the stereotype hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets if it is a template or not
        /// </summary>
        public bool IsTemplate
        {
            get => _isTemplate;
            internal set
            {
                if (_isTemplate != value)
                {
                    _isTemplate = value;
                    FirePropertyChanged(nameof(IsTemplate));
                }
            }
        }
        private bool _isTemplate;

        /// <summary>
        /// Gets the revision point identifier if the template project is a translated template.
        /// </summary>
        public long? SourceTemplateRevisionPointId
        {
            get => _sourceTemplateRevisionPointId;
            internal set
            {
                // Nullable comparison treats null and a value as different, so clearing the
                // identifier still raises a change.
                if (_sourceTemplateRevisionPointId != value)
                {
                    _sourceTemplateRevisionPointId = value;
                    FirePropertyChanged(nameof(SourceTemplateRevisionPointId));
                }
            }
        }
        private long? _sourceTemplateRevisionPointId = null;

        /// <summary>
        /// Revision creation time copied from the view data.
        /// </summary>
        public DateTime CreateRevisionDateTime
        {
            get => _createRevisionDateTime;
            internal set
            {
                if (_createRevisionDateTime != value)
                {
                    _createRevisionDateTime = value;
                    FirePropertyChanged(nameof(CreateRevisionDateTime));
                }
            }
        }
        private DateTime _createRevisionDateTime;

        #endregion public properties

        #region constructors
        /// <summary>
        /// Initializes a new instance of <see cref="UpdateTemplateProjectViewModel"/>.
        /// </summary>
        public UpdateTemplateProjectViewModel()
        {
        }
        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UpdateTemplateProjectViewData data = (UpdateTemplateProjectViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            IsTemplate = data.IsTemplate;
            CreateRevisionDateTime = data.CreateRevisionDateTime;
            // The identifier is assigned last, so every other field is already current when the
            // dialog is asked to refresh below.
            SourceTemplateRevisionPointId = data.SourceTemplateRevisionPointId;

            // Only refreshes caused by the framework propagate upward; the first copy during
            // initialisation does not rebuild the dialog's revision list.
            if (IsRefreshing)
            {
                // The dialog is skipped while it is itself refreshing, so it is not rebuilt again
                // partway through its own refresh.
                if (TopMostViewModel is UpdateTemplateVariantDialogModel updateTemplateVariantDialogModel && !updateTemplateVariantDialogModel.IsRefreshing)
                {
                    updateTemplateVariantDialogModel.RefreshAvailableRevisionTemplates();
                }
            }
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion protected/private methods
        /// <inheritdoc/>
        public override bool IsManualRefreshDisabled => true;
        /// <inheritdoc/>
        public override bool IsAutoRefreshDisabled => false;
    }
}
