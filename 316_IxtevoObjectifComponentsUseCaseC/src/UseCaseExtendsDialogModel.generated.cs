/*
 * Keeps the editable state of a use case "extends" dialog: an element, note, name, tab settings, a
 * read-only flag and two child collections, the possible extension points and the relationships to
 * them. On load, CopyFromViewData fills both collections and then marks each extension point that
 * some relationship refers to. On save, CopyToViewData writes the relationships and then rebuilds
 * them from the marks, so the marks decide what is saved. Both collections are exposed only as
 * read-only wrappers; they change through AddChild, CreateItemInExtensionPointRelationships and
 * RemoveItemFromExtensionPointRelationships.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    /// <summary>
    /// Both copy methods cast to UseCaseExtendsDialogData, the type named in this attribute, so any
    /// other ViewData makes the cast throw InvalidCastException.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseExtendsDialogData))]
    public class UseCaseExtendsDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel _element;

        /// <summary>
        /// These are the extension points offered in the dialog. Each one carries an IsMarked flag,
        /// and that flag decides which relationships are saved.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointViewModel> _possibleExtensionPoints =
            new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointViewModel>();

        /// <summary>
        /// Holds the relationships between this use case and extension points as loaded or created.
        /// On save, only the entries that match a marked point are kept.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel> _extensionPointRelationships =
            new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel>();

        private string _note;

        private string _name;

        private string _tabPositionSettings;

        private bool _isReadOnly;

        public UseCaseExtendsDialogModel()
        {
            // The wrappers reflect changes to the private collections as they happen, and outside
            // code cannot add or remove items through them.
            this.PossibleExtensionPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointViewModel>(_possibleExtensionPoints);
            this.ExtensionPointRelationships = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel>(_extensionPointRelationships);

            // Both collections are registered with the base class via ObserveChildren right after
            // construction, before any content is loaded.
            this.ObserveChildren(this._possibleExtensionPoints);
            this.ObserveChildren(this._extensionPointRelationships);
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel Element
        {
            get
            {
                return this._element;
            }

            set
            {
                // Reassigning the instance already held is ignored, so no event is raised.
                if (_element != value)
                {
                    this._element = value;

                    // A null element is allowed; only a non-null one is given this dialog as
                    // parent.
                    if (this._element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    // Validation runs before the notification, so listeners see the updated
                    // errors.
                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Calls every property validator, including the two collection validators, and each one
        /// passes a null message for its property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateElement();
            this.ValidatePossibleExtensionPoints();
            this.ValidateExtensionPointRelationships();
            this.ValidateNote();
            this.ValidateName();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
        }

        private void ValidateElement()
        {
            string errorMessage = null;
            this.SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Returns the base children, then the element, then every extension point, then every
        /// relationship, in that order.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.Add(this._element);

            list.AddRange(_possibleExtensionPoints.Cast<ViewModel>());

            list.AddRange(_extensionPointRelationships.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// Routes a child by property name: the element replaces the field, while collection
        /// children are appended to their collection. Unknown names go to the base class, and every
        /// child then gets this dialog as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                this._element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            }
            else if (propertyName == "PossibleExtensionPoints")
            {
                this._possibleExtensionPoints.Add((UseCaseExtendsDialogExtensionPointViewModel)childViewModel);
            }
            else if (propertyName == "ExtensionPointRelationships")
            {
                this._extensionPointRelationships.Add((UseCaseExtendsDialogExtensionPointRelationshipViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The scalar values go through their setters, so only changed values trigger Validate and
        /// PropertyChanged. IsReadOnly is not read from the data.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            UseCaseExtendsDialogData typedViewData = (UseCaseExtendsDialogData)viewData;

            this.Note = typedViewData.Note;
            this.Name = typedViewData.Name;
            this.TabPositionSettings = typedViewData.TabPositionSettings;

            this.Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel>(this, typedViewData.Element) : null;

            // Both collections must be filled before the marking loop below, because that loop
            // reads both.
            this._possibleExtensionPoints.CopyFromViewDataCollection(this, typedViewData.PossibleExtensionPoints);

            this._extensionPointRelationships.CopyFromViewDataCollection(this, typedViewData.ExtensionPointRelationships);

            // A point is marked when any relationship has an ExtensionPointId equal to the point's
            // EntityId. For example, with points A, B and C and a single relationship to B, only B
            // ends up marked.
            foreach(var extensionPoint in this.PossibleExtensionPoints)
            {
                extensionPoint.IsMarked = this.ExtensionPointRelationships.Any(e=>e.ExtensionPointId == extensionPoint.EntityId);
                // Clears the dirty flag after marking, so the marks set during loading are not
                // left flagged as dirty.
                extensionPoint.IsDirty = false; 
            }
        }

        /// <summary>
        /// Relationships are written first because UpdateExtensionPointsForSave looks up existing
        /// entries in them before it replaces the collection. IsReadOnly is not written.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            UseCaseExtendsDialogData typedViewData = (UseCaseExtendsDialogData)viewData;

            typedViewData.Note = this.Note;
            typedViewData.Name = this.Name;
            typedViewData.Element = this.Element != null ? this.Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
            // This value is temporary: UpdateExtensionPointsForSave overwrites it, using it only
            // as the source for entries it reuses.
            typedViewData.ExtensionPointRelationships = this._extensionPointRelationships.GetViewDataCollection<UseCaseExtendsDialogExtensionPointRelationshipViewData>();
            typedViewData.TabPositionSettings = this.TabPositionSettings;


            UpdateExtensionPointsForSave(typedViewData);
        }

        /// <summary>
        /// Builds one relationship for each marked extension point, in the order of
        /// PossibleExtensionPoints. It reuses an existing entry when one matches and creates a new
        /// one otherwise. For example, with saved relationships to A and B and marks on B and C,
        /// the result is B's existing entry plus a new entry for C, and A is dropped. With no marks
        /// the result is empty.
        /// </summary>
        private void UpdateExtensionPointsForSave(UseCaseExtendsDialogData useCaseExtendsDialogData)
        {
            var newExtensionPointRelationships = new List<UseCaseExtendsDialogExtensionPointRelationshipViewData>();
            foreach (var extensionPoint in PossibleExtensionPoints.Where(e=>e.IsMarked))
            {
                // When several entries share the same ExtensionPointId, only the first is kept.
                UseCaseExtendsDialogExtensionPointRelationshipViewData relationship = useCaseExtendsDialogData.ExtensionPointRelationships.Items
                    .FirstOrDefault(e => e.ExtensionPointId == extensionPoint.EntityId);

                // A new entry links the point to this dialog's EntityId as its ClientElementId; no
                // other field is set.
                if (relationship == null)
                {
                    relationship = new UseCaseExtendsDialogExtensionPointRelationshipViewData()
                    {
                        ExtensionPointId = extensionPoint.EntityId,
                        ClientElementId = useCaseExtendsDialogData.EntityId
                    };
                }
                
                newExtensionPointRelationships.Add(relationship);
            }
            // Replaces the collection written earlier, so relationships to points that are not
            // marked never reach the saved data.
            useCaseExtendsDialogData.ExtensionPointRelationships = new ViewDataCollection<UseCaseExtendsDialogExtensionPointRelationshipViewData>(newExtensionPointRelationships);
        }

        /// <summary>
        /// Yields the dialog's own EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Both properties are set once in the constructor and keep the same wrapper instances for
        /// the lifetime of the object.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointViewModel> PossibleExtensionPoints
        {
            get;
            private set;
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel> ExtensionPointRelationships
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a relationship and appends it to the collection. On save it survives only if its
        /// ExtensionPointId matches a marked extension point, because UpdateExtensionPointsForSave
        /// rebuilds the list from the marks.
        /// </summary>
        public Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel CreateItemInExtensionPointRelationships(bool localInitialization)
        {
            Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel item;
            // With local initialization, the item is built here and initialised with InitNew using
            // this dialog's EntityId and the dialog itself.
            if (localInitialization)
            {
                item = new Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                // Otherwise, ViewModelService.InitViewModel supplies the item, receiving this
                // dialog, 0 and null.
                item = ViewModelService.InitViewModel<UseCaseExtendsDialogExtensionPointRelationshipViewModel>(this, 0, null);
            }

            // Uses the Add overload that also receives this dialog.
            _extensionPointRelationships.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removing an item here does not unmark its extension point. On save, a marked point gets
        /// a fresh relationship entry again.
        /// </summary>
        public void RemoveItemFromExtensionPointRelationships(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsDialogExtensionPointRelationshipViewModel item)
        {
            this._extensionPointRelationships.Remove(item);
        }

        /// <summary>
        /// Note, Name and TabPositionSettings all work the same way: strings compare by value, and
        /// only a real change is stored, validated and announced with PropertyChanged.
        /// </summary>
        public string Note
        {
            get
            {
                return this._note;
            }

            set
            {
                if (this._note != value)
                {
                    var oldValue = this._note;
                    this._note = value;
                    this.Validate();
                    this.FirePropertyChanged("Note");
                }
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateNote()
        {
            string errorMessage = null;
            this.SetValidationError("Note", errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;
            this.SetValidationError("Name", errorMessage);
        }

        public string TabPositionSettings
        {
            get
            {
                return this._tabPositionSettings;
            }

            set
            {
                if (this._tabPositionSettings != value)
                {
                    var oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            this.SetValidationError("TabPositionSettings", errorMessage);
        }

        private void ValidatePossibleExtensionPoints()
        {
            string errorMessage = null;
            this.SetValidationError("PossibleExtensionPoints", errorMessage);
        }

        private void ValidateExtensionPointRelationships()
        {
            string errorMessage = null;
            this.SetValidationError("ExtensionPointRelationships", errorMessage);
        }

        /// <summary>
        /// Changing this flag raises PropertyChanged but does not call Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }

            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            this.SetValidationError("IsReadOnly", errorMessage);
        }


    }
}
