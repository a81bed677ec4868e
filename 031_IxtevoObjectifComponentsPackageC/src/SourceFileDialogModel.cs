/*
 * Backs a dialog for a source file: its name, parent path, code page, tab stop settings, an
 * element view model and a read-only flag. Each data setter stores the value, re-runs Validate
 * over every field, then raises its notification. Only the name has real checks, for emptiness and
 * invalid file-name characters. The constructor routes the model's own notifications into one
 * handler that follows the current Element and that element's "Extension" user property, so a
 * change to either surfaces as an "Extension" notification. CopyFromViewData and CopyToViewData
 * move values between this model and its SourceFileDialogData.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Objectif.Components.UtilsComponent;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using CoreComponent.CoreViewModels;
    using WorkspaceComponent.WorkspaceViewModels;


[ViewModelAttribute(typeof(SourceFileDialogData))]
public class SourceFileDialogModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    private bool _isReadOnly;
    /// <summary>
    /// The name of the source file without the extension.
    /// </summary>
    private string _name;
    /// <summary>
    /// Current element; while it is set through the Element property, its PropertyChanged feeds
    /// Internal_PropertyChanged.
    /// </summary>
    private ElementViewModel _element;
    /// <summary>
    /// Save the old Element to unregister the Property changed event.
    /// </summary>
    private ElementViewModel _oldElement;
    /// <summary>
    /// Save the old Property type to unregister the Property changed event.
    /// </summary>
    private UserPropertyViewModel _oldPropertyType;
    /// <summary>
    /// Parent path of the source file directory.
    /// </summary>
    private string _parentPath;
    /// <summary>
    /// Encoding of the source file.
    /// </summary>
    private long _codePage;
    /// <summary>
    /// The tab stops settings for the requirement rich text editor wit the following format:
    /// pos1|pos2....|posN|alignment1|alignment2|..|alignmentN where alignment could be either
    /// "left", "right", or "center"
    /// </summary>
    private string _tabPositionSettings;
    /// <summary>
    /// Fetched once per instance from the platform, so which characters count as invalid depends on
    /// the operating system the code runs on.
    /// </summary>
    private char[] _invalidFileNameChars = global::System.IO.Path.GetInvalidFileNameChars();

    public bool IsReadOnly {
        get {
            return _isReadOnly;
        }
        // Unlike the data fields, changing this flag runs no validation.
        set {
            if((_isReadOnly != value)) {
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }
    }

    public SourceFileDialogModel() {
        // Subscribing to its own PropertyChanged lets the Element setter's notification reach
        // Internal_PropertyChanged, which moves the subscriptions to the new element.
        this.PropertyChanged += Internal_PropertyChanged;
    }

    /// <summary>
    /// One handler serves three senders: this model, the current Element and that element's
    /// Extension user property, and it branches only on the property name. The "Extension"
    /// notification it raises comes back here too, but it matches no branch, so it does not loop.
    /// </summary>
    private void Internal_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
        if((e.PropertyName == "Element")) {
            if((this._oldElement != null)) {
                // Detach from the previous element first, so a replaced element no longer triggers
                // Extension updates.
                this._oldElement.PropertyChanged -= Internal_PropertyChanged;
            }
            // Setting Element to null raises "Element" too, so there may be nothing to subscribe to.
            if((this.Element != null)) {
                this.Element.PropertyChanged += Internal_PropertyChanged;
            }
            // Remember this element so the next Element change can detach from it.
            this._oldElement = this.Element;
            // The Extension property belongs to the element, so it has to be looked up again for
            // the new element.
            RegisterExtensionChangedEvent();
        } else {
            if((e.PropertyName == "AllUserProperties")) {
                // The element's user property list changed, so the Extension property may be a
                // different object or gone. Resubscribe, then tell bindings that the computed
                // Extension may differ.
                RegisterExtensionChangedEvent();
                FirePropertyChanged("Extension");
            } else {
                if((e.PropertyName == "ValueAsString")) {
                    // The value of the subscribed Extension user property changed, and that value
                    // is what the Extension getter returns.
                    FirePropertyChanged("Extension");
                }
            }
        }
    }

    private void RegisterExtensionChangedEvent() {
        // Removing a handler that is not attached does nothing in C#, so repeating this after a
        // lookup that found no property is harmless.
        if((this._oldPropertyType != null)) {
            this._oldPropertyType.PropertyChanged -= Internal_PropertyChanged;
        }
        // Takes the first user property whose PropertyTypeName is exactly "Extension". When there
        // is no element or no match, nothing is subscribed and _oldPropertyType keeps its previous
        // value.
        UserPropertyViewModel extProperty = (this.Element != null) ? this.Element.AllUserProperties.OfType<UserPropertyViewModel>().FirstOrDefault(p => (p.PropertyTypeName == "Extension")) : null;
        if((extProperty != null)) {
            extProperty.PropertyChanged += Internal_PropertyChanged;
            this._oldPropertyType = extProperty;
        }
    }

    /// <summary>
    /// The name of the source file without the extension.
    /// </summary>
    public string Name {
        get {
            return _name;
        }
        // The order is store, Validate, notify, so listeners of "Name" already see the updated
        // validation errors.
        set {
            if((_name != value)) {
                string oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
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
                if((_element != null)) {
                    // The parent is set before the notification, so handlers already see the
                    // element attached to this dialog.
                    _element.SetParentViewModel(this);
                }
                Validate();
                // Reaches Internal_PropertyChanged through the constructor's subscription,
                // including when the new value is null.
                FirePropertyChanged("Element");
            }
        }
    }

    protected override void Validate() {
        ValidateName();
        ValidateElement();
        ValidateParentPath();
        ValidateCodePage();
        ValidateFirstCreatedElement();
        ValidateLastCreatedElement();
        ValidateTabPositionSettings();
        ValidateIsReadOnly();
    }

    private void ValidateName() {
        string sError = null;
        // IsNullOrEmpty only catches null and "", so a name made of spaces passes this check.
        if(string.IsNullOrEmpty(_name)) {
            sError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
        }
        else {
            // Example: "a/b" contains '/', which GetInvalidFileNameChars lists, so the
            // invalid-characters message is recorded.
            if((_name.IndexOfAny(_invalidFileNameChars) >= 0)) {
                sError = LocalizationService.Localize("GenericDialog_Validation_InvalidFileNameChars");
            }
        }
        // A null message here means the name passed both checks.
        this.SetValidationError("Name", sError);
    }

    private void ValidateElement() {
        string sError = null;
        // Passes a null message on every run; the same holds for the other validators below except
        // ValidateName.
        this.SetValidationError("Element", sError);
    }

    protected override List<ViewModel> GetChildren() {
        // The element is appended after the base children, even when _element is null.
        List<ViewModel> list = base.GetChildren();
        list.Add(_element);
        return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName) {
        switch (propertyName) {
            case "Element":
                // Writes the field rather than the Element property, so this path runs no
                // validation and raises no "Element" notification. As a result, it does not move
                // the Extension subscriptions.
                _element = ((ElementViewModel)(childViewModel));
                break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }
        // Runs for every property name, including the ones the base class handles.
        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData) {
        SourceFileDialogData data = ((SourceFileDialogData)(viewData));
        this.Name = data.Name;
        this.ParentPath = data.ParentPath;
        this.CodePage = data.CodePage;
        this.TabPositionSettings = data.TabPositionSettings;
        // Element is set last, and its setter raises "Element", which resubscribes to the new
        // element's Extension property. Each earlier setter has already run Validate once. The
        // element view model comes from ViewModelFactory.GetOrCreate with this dialog passed in.
        this.Element = (data.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
    }

    protected override void CopyToViewData(ViewData viewData) {
        SourceFileDialogData data = ((SourceFileDialogData)(viewData));
        data.Name = this.Name;
        data.CodePage = this.CodePage;
        // The element is written back as its own ElementViewData, or as null when none is set.
        data.Element = ((this.Element != null) ? this.Element.GetViewData<ElementViewData>() : null);
        data.TabPositionSettings = this.TabPositionSettings;
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
        if((EntityId != null)) {
            yield return EntityId;
        }
    }

    /// <summary>
    /// Parent path of the source file directory.
    /// </summary>
    public string ParentPath {
        get {
            return _parentPath;
        }
        set {
            if((_parentPath != value)) {
                string oldValue = _parentPath;
                _parentPath = value;
                Validate();
                FirePropertyChanged("ParentPath");
            }
        }
    }

    private void ValidateParentPath() {
        string sError = null;
        this.SetValidationError("ParentPath", sError);
    }

    /// <summary>
    /// Extension of the source file.
    /// </summary>
    public string Extension {
        // Computed from the element's "Extension" user property; empty string when none exists.
        // Empty string when Element is null.
        get {
            string extension = string.Empty;
            // The list is rebuilt on every read; nothing is cached.
            IList<UserPropertyViewModel> propertyList = (Element != null) ? Element.AllUserProperties.OfType<UserPropertyViewModel>().ToList() : new List<UserPropertyViewModel>();
            if(propertyList.Any(p => (p.PropertyTypeName == "Extension"))) {
                // The Any check guarantees that FirstOrDefault finds a match here. If that match's
                // ValueAsString is null, concatenating it onto the empty string still yields "".
                extension += propertyList.Where(p => (p.PropertyTypeName == "Extension")).FirstOrDefault().ValueAsString;
            }
            return extension;
        }
    }

    /// <summary>
    /// Encoding of the source file.
    /// </summary>
    public long CodePage {
        get {
            return _codePage;
        }
        set {
            if((_codePage != value)) {
                long oldValue = _codePage;
                _codePage = value;
                Validate();
                FirePropertyChanged("CodePage");
            }
        }
    }

    private void ValidateCodePage() {
        string sError = null;
        this.SetValidationError("CodePage", sError);
    }

    /// <summary>
    /// List of the available encodings name.
    /// </summary>
    public List<KeyValuePair<long, string>> AvailableEncodings {
        get {
            List<KeyValuePair<long, string>> encodingList = new List<KeyValuePair<long, string>>();
            // Builds a new list on every read, with one entry per code page in
            // UEncoding.SupportedCodePages, in that order. Encoding.GetEncoding throws if the
            // running platform does not provide a listed code page.
            foreach (int codePage in global::Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.UEncoding.SupportedCodePages) {
                global::System.Text.Encoding encoding = global::System.Text.Encoding.GetEncoding(codePage);
                // The key is the Encoding's own CodePage, matching what the CodePage property
                // stores; the value is the encoding's display name.
                encodingList.Add(new KeyValuePair<long, string>(encoding.CodePage, encoding.EncodingName));
            }
            return encodingList;
        }
    }

    /// <summary>
    /// The first element created by createnew command.
    /// </summary>
    public SourceFileDialogModel FirstCreatedElement {
        // Plain auto-property: setting it raises no notification and runs no validation.
        get;
        set;
    }

    /// <summary>
    /// The last element created by creatnew command.
    /// </summary>
    public SourceFileDialogModel LastCreatedElement {
        get;
        set;
    }

    private void ValidateFirstCreatedElement() {
        string sError = null;
        this.SetValidationError("FirstCreatedElement", sError);
    }

    private void ValidateLastCreatedElement() {
        string sError = null;
        this.SetValidationError("LastCreatedElement", sError);
    }

    /// <summary>
    /// The tab stops settings for the requirement rich text editor wit the following format:
    /// pos1|pos2....|posN|alignment1|alignment2|..|alignmentN where alignment could be either
    /// "left", "right", or "center"
    /// </summary>
    public string TabPositionSettings {
        get {
            return _tabPositionSettings;
        }
        set {
            if((_tabPositionSettings != value)) {
                string oldValue = _tabPositionSettings;
                _tabPositionSettings = value;
                // The format described in the summary is not checked here;
                // ValidateTabPositionSettings passes a null message.
                Validate();
                FirePropertyChanged("TabPositionSettings");
            }
        }
    }

    private void ValidateTabPositionSettings() {
        string sError = null;
        this.SetValidationError("TabPositionSettings", sError);
    }

    private void ValidateIsReadOnly() {
        string sError = null;
        this.SetValidationError("IsReadOnly", sError);
    }
}
}
