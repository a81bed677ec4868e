/*
 * Presents an activity diagram that is assigned to an entity: the source diagram's name and id,
 * its stereotype name, id and hierarchy, and the nested source diagram as a child view model. The
 * data comes only through CopyFromViewData, which sets each property through its internal or
 * private setter. Those setters raise property-changed events only on real changes and never
 * validate. The child diagram is reparented to this model, and GetChildren and AddChild keep it in
 * the child structure. The observed and deviance-context id lists are built from the stored ids.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
        using System.Collections.Generic;
        using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
        using Ixtevo.RiaFramework.RiaViewData;
        using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(AssignedActDiagramViewData))]
    public class AssignedActDiagramViewModel : ViewModel
    {
        private string _sourceActivityDiagramName;
        private EntityId _sourceActivityDiagramId;
        /// <summary>
        /// This child view model is reached through SourceActivityDiagram. It is filled either by
        /// CopyFromViewData or by AddChild.
        /// </summary>
        private ActivityDiagramViewModel _sourceActivityDiagram;
        private string _diagramStereoTypeName;
        private EntityId _diagramStereoTypeId;
        private string _diagramStereoTypeHierarchy;

        public AssignedActDiagramViewModel()
        {
        }

        #region Properties

        public string SourceActivityDiagramName
        {
            get
            {
                return _sourceActivityDiagramName;
            }
            // The setter is internal, so code outside this assembly can only read the name. It
            // raises an event only when the string differs.
            internal set
            {
                if( _sourceActivityDiagramName != value ) {
                    var oldValue = _sourceActivityDiagramName;
                    _sourceActivityDiagramName = value;
                    FirePropertyChanged( "SourceActivityDiagramName" );
                }
            }
        }

        public EntityId SourceActivityDiagramId
        {
            get
            {
                return _sourceActivityDiagramId;
            }
            internal set
            {
                // The new id is always stored. The event fires when it changes from null to set,
                // or when a non-null old id differs from the new one ignoring version. A
                // version-only change is stored without notification.
                var oldValue = _sourceActivityDiagramId;
                _sourceActivityDiagramId = value;
                if( (oldValue == null && _sourceActivityDiagramId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceActivityDiagramId))) {
                    FirePropertyChanged( "SourceActivityDiagramId" );
                }
            }
        }

        /// <summary>
        /// The scalar fields are set first and the child diagram last. Each assignment goes through
        /// its setter, so only changed values raise events.
        /// </summary>
        protected override void CopyFromViewData( RiaFramework.RiaViewData.ViewData viewData )
        {
            AssignedActDiagramViewData viewDataCasted = ( AssignedActDiagramViewData )viewData;
            SourceActivityDiagramName = viewDataCasted.SourceActivityDiagramName;
            SourceActivityDiagramId = viewDataCasted.SourceActivityDiagramId;
            DiagramStereoTypeName = viewDataCasted.DiagramStereoTypeName;
            DiagramStereoTypeId = viewDataCasted.DiagramStereoTypeId;
            DiagramStereoTypeHierarchy = viewDataCasted.DiagramStereoTypeHierarchy;
            // A null nested diagram in the view data clears the child. Otherwise the child comes
            // from ViewModelFactory.GetOrCreate, with this model passed in as the first argument.
            SourceActivityDiagram = viewDataCasted.SourceActivityDiagram!= null ? ViewModelFactory.GetOrCreate<ActivityDiagramViewModel>( this, viewDataCasted.SourceActivityDiagram ): null;
        }

        /// <summary>
        /// The iterator lazily yields this model's id, the source diagram id and the stereotype id,
        /// skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) {
                yield return EntityId;
            }
            if (SourceActivityDiagramId != null) {
                yield return SourceActivityDiagramId;
            }
            if (DiagramStereoTypeId != null) {
                yield return DiagramStereoTypeId;
            }
        }

        public ActivityDiagramViewModel SourceActivityDiagram
        {
            get
            {
                return _sourceActivityDiagram;
            }
            // A private setter means only this class can replace the child. A non-null replacement
            // is reparented before the event is raised.
            private set
            {
                if( _sourceActivityDiagram != value ) {
                    _sourceActivityDiagram = value;
                    if( _sourceActivityDiagram != null ) {
                        _sourceActivityDiagram.SetParentViewModel( this );
                    }

                    FirePropertyChanged( "SourceActivityDiagram" );
                }
            }
        }

        /// <summary>
        /// The child field is appended as it is, so the entry is null when no source diagram is
        /// loaded.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add( _sourceActivityDiagram );
            return children;
        }

        /// <summary>
        /// For "SourceActivityDiagram" the field is set directly, with no change event. Other names
        /// are passed to the base class. The parent is set to this model in both cases.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if( propertyName == "SourceActivityDiagram" ) {
                _sourceActivityDiagram = ( ActivityDiagramViewModel )childViewModel;
            }
            else {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
        }

        public string DiagramStereoTypeName {
            get {
                return _diagramStereoTypeName;
            }
            internal set {
                if( _diagramStereoTypeName != value ) {
                    var oldValue = _diagramStereoTypeName;
                    _diagramStereoTypeName = value;
                    FirePropertyChanged( "DiagramStereoTypeName" );
                }
            }
        }

        public EntityId DiagramStereoTypeId {
            get {
                return _diagramStereoTypeId;
            }
            // The id is stored unconditionally. The event fires only on a null-to-set change or an
            // identity change that ignores version.
            internal set {
                var oldValue = _diagramStereoTypeId;
                _diagramStereoTypeId = value;
                if( (oldValue == null && _diagramStereoTypeId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramStereoTypeId))) {
                    FirePropertyChanged( "DiagramStereoTypeId" );
                }
            }
        }

        public string DiagramStereoTypeHierarchy {
            get {
                return _diagramStereoTypeHierarchy;
            }
            internal set {
                if( _diagramStereoTypeHierarchy != value ) {
                    var oldValue = _diagramStereoTypeHierarchy;
                    _diagramStereoTypeHierarchy = value;
                    FirePropertyChanged( "DiagramStereoTypeHierarchy" );
                }
            }
        }
        #endregion

        /// <summary>
        /// Unlike GetObservedEntityIds, this yields SourceActivityDiagramId with no null check, so
        /// a caller receives a single null element when the id is unset.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            yield return SourceActivityDiagramId;
        }
    }
}
