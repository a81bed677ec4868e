/*
 * Backs a dialog for an element's uninterpreted text: a name, the text itself, the element view
 * model and a read-only flag. The Name, Text and Element setters store the value, run Validate
 * across all four fields and then notify. Each validator passes a null message, so no field
 * reports an error. CopyFromViewData fills the model from UninterpretedTextFieldDialogData, and
 * CopyToViewData writes the name, text and element back.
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


[ViewModelAttribute(typeof(UninterpretedTextFieldDialogData))]
public class UninterpretedTextFieldDialogModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    /// <summary>
    /// Name of an uninterpreted text.
    /// </summary>
    private string _name;
    private ElementViewModel _element;
    /// <summary>
    /// Uninterpreted text of an element.
    /// </summary>
    private string _text;
    private bool _isReadOnly;


    public UninterpretedTextFieldDialogModel() { }

    /// <summary>
    /// Name of an uninterpreted text.
    /// </summary>
    public string Name {
        get {
            return _name;
        }
        set {
            // An equal string raises no notification and skips validation.
            if((_name != value)) {
                string oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }
    }

    /// <summary>
    /// Uninterpreted text of an element.
    /// </summary>
    public string Text {
        get {
            return _text;
        }
        set {
            if((_text != value)) {
                string oldValue = _text;
                _text = value;
                Validate();
                FirePropertyChanged("Text");
            }
        }
    }

    public ElementViewModel Element {
        get {
            return _element;
        }
        set {
            if((_element != value)) {
                _element = value;
                // The parent is set before Validate and the "Element" notification, so listeners
                // see the element already attached to this dialog.
                if((_element != null)) {
                    _element.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("Element");
            }
        }
    }

    protected override void Validate() {
        ValidateName();
        ValidateText();
        ValidateElement();
        ValidateIsReadOnly();
    }

    private void ValidateName() {
        string sError = null;
        this.SetValidationError("Name", sError);
    }

    private void ValidateText() {
        string sError = null;
        this.SetValidationError("Text", sError);
    }

    private void ValidateElement() {
        string sError = null;
        this.SetValidationError("Element", sError);
    }

    protected override List<ViewModel> GetChildren() {
        List<ViewModel> list = base.GetChildren();
        // Appended after the base children, even when _element is null.
        list.Add(_element);
        return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName) {
        switch (propertyName) {
            case "Element":
                // Assigns the field directly, so this path runs no Validate call and raises no
                // "Element" notification.
                _element = ((ElementViewModel)(childViewModel));
                break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }
        // Every child, whatever its property name, gets this dialog as its parent.
        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData) {
        UninterpretedTextFieldDialogData data = ((UninterpretedTextFieldDialogData)(viewData));
        this.Name = data.Name;
        this.Text = data.Text;
        // The Name and Text setters each run Validate before Element is set. The element view
        // model comes from ViewModelFactory.GetOrCreate with this dialog passed in.
        this.Element = (data.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
    }

    protected override void CopyToViewData(ViewData viewData) {
        UninterpretedTextFieldDialogData data = ((UninterpretedTextFieldDialogData)(viewData));
        data.Name = this.Name;
        // The element is written back as its ElementViewData, or as null when none is set.
        data.Element = ((this.Element != null) ? this.Element.GetViewData<ElementViewData>() : null);
        data.Text = this.Text;
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
        // Only the dialog's own id is yielded, and only when it is present.
        if((EntityId != null)) {
            yield return EntityId;
        }
    }

    public bool IsReadOnly {
        get {
            return _isReadOnly;
        }
        // Unlike Name and Text, changing this flag runs no validation.
        set {
            if((_isReadOnly != value)) {
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }
    }

    private void ValidateIsReadOnly() {
        string sError = null;
        this.SetValidationError("IsReadOnly", sError);
    }
}
}
