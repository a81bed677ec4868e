/*
 * Presents an activity diagram linked to a refined test case. It holds the source diagram's name
 * and id, the diagram stereotype's name, id and hierarchy, and the nested source diagram as a
 * child view model. Values come in only through CopyFromViewData, which sets each property through
 * internal or private setters. Those setters notify on change and do no validation. The child
 * diagram is reparented here and reported by GetChildren. GetObservedEntityIds and
 * GetDevianceCommandContextEntityIds expose the stored ids.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
        using System.Collections.Generic;
        using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
        using Ixtevo.RiaFramework.RiaViewData;
        using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(RefinedTestCaseActDiagramViewData))]
    public class RefinedTestCaseActDiagramViewModel : ViewModel
    {
        private string _sourceActivityDiagramName;
        private EntityId _sourceActivityDiagramId;
        /// <summary>
        /// This nested child view model is set by CopyFromViewData or by AddChild, and it is listed
        /// by GetChildren.
        /// </summary>
        private ActivityDiagramViewModel _sourceActivityDiagram;
        private string _diagramStereoTypeName;
        private EntityId _diagramStereoTypeId;
        private string _diagramStereoTypeHierarchy;

        public RefinedTestCaseActDiagramViewModel()
        {
        }

        #region Properties

        public string SourceActivityDiagramName
        {
            get
            {
                return _sourceActivityDiagramName;
            }
            internal set
            {
                // The string comparison skips the event when the name is unchanged. The internal
                // setter keeps writes inside this assembly.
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
                // The field always takes the new id. The event is raised for null to non-null, or
                // when a non-null old id fails EqualsIgnoreVersion against the new one. So a newer
                // version of the same diagram's id updates silently.
                var oldValue = _sourceActivityDiagramId;
                _sourceActivityDiagramId = value;
                if( (oldValue == null && _sourceActivityDiagramId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceActivityDiagramId))) {
                    FirePropertyChanged( "SourceActivityDiagramId" );
                }
            }
        }

        /// <summary>
        /// Properties are assigned through their setters in a fixed order, scalars first and the
        /// child diagram last, so each changed value raises its own event.
        /// </summary>
        protected override void CopyFromViewData( RiaFramework.RiaViewData.ViewData viewData )
        {
            RefinedTestCaseActDiagramViewData viewDataCasted = ( RefinedTestCaseActDiagramViewData )viewData;
            SourceActivityDiagramName = viewDataCasted.SourceActivityDiagramName;
            SourceActivityDiagramId = viewDataCasted.SourceActivityDiagramId;
            DiagramStereoTypeName = viewDataCasted.DiagramStereoTypeName;
            DiagramStereoTypeId = viewDataCasted.DiagramStereoTypeId;
            DiagramStereoTypeHierarchy = viewDataCasted.DiagramStereoTypeHierarchy;
            // When the view data has no nested diagram, the child becomes null. Otherwise the
            // child is fetched or built by ViewModelFactory.GetOrCreate, with this model as the
            // first argument.
            SourceActivityDiagram = viewDataCasted.SourceActivityDiagram!= null ? ViewModelFactory.GetOrCreate<ActivityDiagramViewModel>( this, viewDataCasted.SourceActivityDiagram ): null;
        }

        /// <summary>
        /// The iterator yields, in order, this model's id, the source diagram id and the stereotype
        /// id. Each is yielded only when it is non-null.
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
            // Only this class can replace the child. A new non-null child is given this model as
            // its parent before the event fires.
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
        /// The child field is added without a check, so the list holds null when no source diagram
        /// is set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add( _sourceActivityDiagram );
            return children;
        }

        /// <summary>
        /// A child named "SourceActivityDiagram" is written straight to the field, with no event.
        /// Any other name is handled by the base class. The parent link is set in both paths.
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
            // The id is assigned every time. The event fires only when identity changes, ignoring
            // version, or when the value goes from null to set.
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
        /// The source diagram id is yielded even when it is null, unlike in GetObservedEntityIds.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            yield return SourceActivityDiagramId;
        }
    }
}
