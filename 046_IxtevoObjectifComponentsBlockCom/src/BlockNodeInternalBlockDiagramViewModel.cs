namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>Plain view model for BlockNodeInternalBlockDiagram.</summary>
    [ViewModel(typeof(BlockNodeInternalBlockDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class BlockNodeInternalBlockDiagramViewModel : ViewModel
    {
        /// <summary>The value of Name.</summary>
        private string _name;

        /// <summary>The value of StereoTypeName.</summary>
        private string _stereoTypeName;

        /// <summary>The value of StereoTypeId.</summary>
        private EntityId _stereoTypeId;

        /// <summary>The value of StereoTypeHierarchy.</summary>
        private string _stereoTypeHierarchy;

        /// <summary>Initializes a new instance of the BlockNodeInternalBlockDiagramViewModel class.</summary>
        public BlockNodeInternalBlockDiagramViewModel()
        {
        }

        /// <summary>Gets the value of Name.</summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            // Internal setters: outside this assembly these values change only through
            // CopyFromViewData.
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>Gets the value of StereoTypeName.</summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }

            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>Gets the value of StereoTypeId.</summary>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }

            internal set
            {
                // Compared ignoring version, so a new version of the same stereotype is stored but
                // raises no notification; a change from a value to null also raises none.
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>Gets the value of StereoTypeHierarchy.</summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }

            internal set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>Copy from ViewData.</summary>
        /// <param name="viewData">The view data to retrieve data from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (BlockNodeInternalBlockDiagramViewData)viewData;
            // Each setter raises a change notification only when its value actually differs.
            this.Name = typedViewData.Name;
            this.StereoTypeName = typedViewData.StereoTypeName;
            this.StereoTypeId = typedViewData.StereoTypeId;
            this.StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
        }

        /// <summary>Gets the EntityIds of all entities that this view model is related to.</summary>
        /// <returns>An IEnumerable with all related entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // The stereotype is observed as well, so changes to it on the server reach this view
            // model too.
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    }
}
