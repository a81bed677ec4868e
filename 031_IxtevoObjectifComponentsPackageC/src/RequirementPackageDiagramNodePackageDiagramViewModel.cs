/*
 * Mirrors a package-diagram view data object into bindable properties. CopyFromViewData casts the
 * incoming data and pushes its package diagram name, stereotype name and stereotype id through
 * internal setters. Each setter raises a change notification only when its stored value differs.
 * GetObservedEntityIds then reports the node's own entity id plus the stereotype id as the ids
 * this view model observes. Outside code can read these properties but can set them only from
 * within the assembly.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels {
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Objectif.Components.UtilsComponent;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using CoreComponent.CoreViewModels;
    using WorkspaceComponent.WorkspaceViewModels;


[ViewModelAttribute(typeof(RequirementPackageDiagramNodePackageDiagramViewData))]
public class RequirementPackageDiagramNodePackageDiagramViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel {
    /// <summary>
    /// Name of the package diagram that is linked to this RequirementPackageDiagram.
    /// </summary>
    private string _packageDiagramName;
    private string _stereoTypeName;
    /// <summary>
    /// Id of stereotype of the RequirementPackageDiagram.
    /// </summary>
    private EntityId _stereoTypeId;

    public RequirementPackageDiagramNodePackageDiagramViewModel() { }

    /// <summary>
    /// Name of the package diagram that is linked to this RequirementPackageDiagram.
    /// </summary>
    public string PackageDiagramName {
        get {
            return _packageDiagramName;
        }
        internal set {
            // String != compares contents, so assigning an equal string raises no notification.
            if((_packageDiagramName != value)) {
                _packageDiagramName = value;
                FirePropertyChanged("PackageDiagramName");
            }
        }
    }

    /// <summary>
    /// Name of stereotype of the RequirementPackageDiagram.
    /// </summary>
    public string StereoTypeName {
        get {
            return _stereoTypeName;
        }
        internal set {
            if((_stereoTypeName != value)) {
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }
    }

    /// <summary>
    /// Id of stereotype of the RequirementPackageDiagram.
    /// </summary>
    public EntityId StereoTypeId {
        get {
            return _stereoTypeId;
        }
        internal set {
            // The new id is stored before the comparison, so a value the checks below treat as
            // equal is still kept, just without a notification.
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            // Null to non-null fires, and null to null fires nothing. When an old id exists,
            // EqualsIgnoreVersion decides, so the same entity with only a new version raises no
            // event.
            if(((oldValue == null) 
                        && (_stereoTypeId != null))) {
                FirePropertyChanged("StereoTypeId");
            }
            else {
                if(((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
    }

    protected override void CopyFromViewData(ViewData viewData) {
        // The cast throws InvalidCastException if any other ViewData type is passed in.
        RequirementPackageDiagramNodePackageDiagramViewData data = ((RequirementPackageDiagramNodePackageDiagramViewData)(viewData));
        this.PackageDiagramName = data.PackageDiagramName;
        this.StereoTypeName = data.StereoTypeName;
        this.StereoTypeId = data.StereoTypeId;
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
        // Null ids are skipped, so the sequence holds zero, one or two ids.
        if((EntityId != null)) {
            yield return EntityId;
        }
        if((StereoTypeId != null)) {
            yield return StereoTypeId;
        }
    }
}
}
