[assembly: global::System.Reflection.AssemblyCompanyAttribute("Ixtevo GmbH")]
[assembly: global::System.Reflection.AssemblyConfigurationAttribute("")]
[assembly: global::System.Reflection.AssemblyCopyrightAttribute("Copyright Ixtevo GmbH 2016")]
[assembly: global::System.Reflection.AssemblyFileVersionAttribute("2.20.2")]
[assembly: global::System.Reflection.AssemblyInformationalVersionAttribute("2.20.2.0")]
[assembly: global::System.Reflection.AssemblyProductAttribute("Objectif")]
[assembly: global::System.Reflection.AssemblyTitleAttribute("PackageViewModels")]
[assembly: global::System.Reflection.AssemblyTrademarkAttribute("")]
[assembly: global::System.Reflection.AssemblyVersionAttribute("2.20.2.0")]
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


/// <summary>
/// View model for a package-diagram node, filled only from its view data; every setter is internal
/// or private, so there is no CopyToViewData and edits never flow back from here.
/// </summary>
[ViewModelAttribute(typeof(RequirementPackageDiagramNodeSimpleViewData))]
public class RequirementPackageDiagramNodeSimpleViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel {
    private long _zIndex;
    /// <summary>
    /// Determines wether the RequirementPackageDiagram is expanded or not.
    /// </summary>
    private bool _isExpanded;
    /// <summary>
    /// Horizontal dimension of the RequirementPackageDiagram.
    /// </summary>
    private double _width;
    /// <summary>
    /// Horizontal position of the RequirementPackageDiagram.
    /// </summary>
    private double _x;
    /// <summary>
    /// Vertical position of the RequirementPackageDiagram.
    /// </summary>
    private double _y;
    /// <summary>
    /// Vertical dimension of the RequirementPackageDiagram.
    /// </summary>
    private double _height;
    /// <summary>
    /// Name of stereotype of the RequirementPackageDiagram.
    /// </summary>
    private string _stereoTypeName;
    /// <summary>
    /// Id of stereotype of the RequirementPackageDiagram.
    /// </summary>
    private EntityId _stereoTypeId;
    /// <summary>
    /// Id of the package diagram that is linked to this RequirementPackageDiagram.
    /// </summary>
    private EntityId _packageDiagramId;


    public RequirementPackageDiagramNodeSimpleViewModel() { }

    /// <summary>
    /// ZIndex of the RequirementPackageDiagramNode
    /// </summary>
    public long ZIndex {
        get {
            return _zIndex;
        }
        internal set {
            // Raises the change notification only when the value differs, so reloading identical
            // view data stays silent.
            if((_zIndex != value)) {
                _zIndex = value;
                FirePropertyChanged("ZIndex");
            }
        }
    }

    /// <summary>
    /// Determines wether the RequirementPackageDiagram is expanded or not.
    /// </summary>
    public bool IsExpanded {
        get {
            return _isExpanded;
        }
        internal set {
            if((_isExpanded != value)) {
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }
    }

    /// <summary>
    /// Horizontal dimension of the RequirementPackageDiagram.
    /// </summary>
    public double Width {
        get {
            return _width;
        }
        internal set {
            if((_width != value)) {
                _width = value;
                FirePropertyChanged("Width");
            }
        }
    }

    /// <summary>
    /// Horizontal position of the RequirementPackageDiagram.
    /// </summary>
    public double X {
        get {
            return _x;
        }
        internal set {
            if((_x != value)) {
                _x = value;
                FirePropertyChanged("X");
            }
        }
    }

    /// <summary>
    /// Vertical position of the RequirementPackageDiagram.
    /// </summary>
    public double Y {
        get {
            return _y;
        }
        internal set {
            if((_y != value)) {
                _y = value;
                FirePropertyChanged("Y");
            }
        }
    }

    /// <summary>
    /// Vertical dimension of the RequirementPackageDiagram.
    /// </summary>
    public double Height {
        get {
            return _height;
        }
        internal set {
            if((_height != value)) {
                _height = value;
                FirePropertyChanged("Height");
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
            // The field is overwritten before the comparison, so listeners always see the new id
            // when the event fires.
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            // Null to non-null fires; non-null to a different id fires; non-null to null also
            // fires, because EqualsIgnoreVersion is called with null. Null to null stays silent.
            if(((oldValue == null) 
                        && (_stereoTypeId != null))) {
                FirePropertyChanged("StereoTypeId");
            }
            else {
                // Ids differing only in version count as equal, so a version bump alone raises no
                // notification.
                if(((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
    }

    /// <summary>
    /// Id of the package diagram that is linked to this RequirementPackageDiagram.
    /// </summary>
    public EntityId PackageDiagramId {
        get {
            return _packageDiagramId;
        }
        // Private setter: the linked package diagram can change only through CopyFromViewData.
        private set {
            EntityId oldValue = _packageDiagramId;
            _packageDiagramId = value;
            if(((oldValue == null) 
                        && (_packageDiagramId != null))) {
                FirePropertyChanged("PackageDiagramId");
            }
            else {
                if(((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(_packageDiagramId))) {
                    FirePropertyChanged("PackageDiagramId");
                }
            }
        }
    }

    /// <summary>
    /// Copies every field from the view data; each setter raises its own notification when the
    /// value changes.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData) {
        RequirementPackageDiagramNodeSimpleViewData data = ((RequirementPackageDiagramNodeSimpleViewData)(viewData));
        this.StereoTypeId = data.StereoTypeId;
        this.StereoTypeName = data.StereoTypeName;
        this.X = data.X;
        this.Y = data.Y;
        this.Height = data.Height;
        this.Width = data.Width;
        this.IsExpanded = data.IsExpanded;
        this.ZIndex = data.ZIndex;
        this.PackageDiagramId = data.PackageDiagramId;
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
        if((EntityId != null)) {
            yield return EntityId;
        }
        if((StereoTypeId != null)) {
            yield return StereoTypeId;
        }
        if((PackageDiagramId != null)) {
            yield return PackageDiagramId;
        }
    }
}
}
