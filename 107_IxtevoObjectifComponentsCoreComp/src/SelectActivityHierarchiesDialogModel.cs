namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    
    /// <summary>
    /// Registers this model as the client-side counterpart of SelectActivityHierarchiesDialogData,
    /// so the view model factory can pair the two types.
    /// </summary>
    [ViewModel(typeof(SelectActivityHierarchiesDialogData))]
    public class SelectActivityHierarchiesDialogModel : ViewModel
    {

        /// <summary>
        /// Property: ReadOnly - Kurzname des Elementes.
        /// </summary>
        public string ShortName
        {
            // The setter is internal, so only code in this assembly changes the value; bindings
            // outside it can only read.
            get => _shortName;
            internal set
            {
                // Reference or ordinal string comparison; PropertyChanged is raised only when the
                // text actually differs, which keeps bindings from refreshing on every copy from
                // view data.
                if (_shortName != value)
                {
                    _shortName = value;
                    FirePropertyChanged(nameof(ShortName));
                }
            }
        }
        string _shortName;
        
        /// <summary>
        /// Property: ReadOnly - Langname des Elementes.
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
        string _name;
        
        /// <summary>
        /// Property: ReadOnly - Name des Stereotyps.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        string _stereoTypeName;
        
        /// <summary>
        /// Property: ReadOnly - Identität des Stereotyps.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old value is captured before the field is overwritten so the comparison
                // below can still see it.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Ids are compared ignoring their version, so a newer version of the same entity
                // raises no PropertyChanged. A change from null to an id raises the event, and a
                // change from null to null does not.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        EntityId _stereoTypeId;
        
        /// <summary>
        /// Property: ReadOnly - Hierarchie des Stereotyps.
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
        string _stereoTypeHierarchy;

        /// <summary>
        /// Property: ReadOnly - Identität der Entität zum Vorbelegen der Auswahl.
        /// </summary>
        public EntityId PreloadedEntityId
        {
            get => _preloadedEntityId;
            internal set
            {
                // Same version-insensitive change detection as StereoTypeId: the old id is kept,
                // the new one stored, then compared.
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                if ((oldValue == null && _preloadedEntityId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged(nameof(PreloadedEntityId));
                }
            }
        }
        EntityId _preloadedEntityId;

        /// <summary>
        /// Reference-Property: ReadOnly - Wurzelelemente der Aktivitätenhierarchie.
        /// </summary>
        public ReadOnlyObservableCollection<CoreActivityViewModel> RootActivities
        {
            get;
            private set;
        }
        /// <summary>
        /// The writable backing list for RootActivities. Children are added only through this
        /// field, and the public wrapper exposes them read-only.
        /// </summary>
        readonly ViewModelCollection<CoreActivityViewModel> _rootActivities = new ViewModelCollection<CoreActivityViewModel>();



        // Zusätzliche Felder

        /// <summary>
        /// Alle von dieser Methode verarbeiteten Typen müssen mit <see cref="ViewModelAttribute"/>
        /// annotiert sein, um von der ViewModelFactory auf korrektheit überprüft werden zu können.
        /// </summary>
        private readonly HashSet<Type> _validViewModelTypes = new HashSet<Type>();
        /// <summary>
        /// None is the starting value, so access-level filtering has no required kind until a
        /// caller sets one.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.None;
        private bool _requiredAccessKindCheckEqual;

        /// <summary>
        /// Konstruktor. Initialisiert die ReadOnly-Referenzlisten
        /// </summary>
        public SelectActivityHierarchiesDialogModel()
        {
            // The read-only wrapper has to exist before InitSubElements runs, because that method
            // adds RootActivities to the composite list. Reversing these two lines would pass null
            // into AddList.
            RootActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(_rootActivities);
            InitSubElements();
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // The base list is extended rather than replaced, so any children the base class
            // tracks stay included next to the root activities.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_rootActivities.Cast<ViewModel>());
            return children;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name chooses the target collection. Only RootActivities is handled
            // here, and any other name goes to the base class.
            switch (propertyName)
            {
                case nameof(RootActivities):
                    _rootActivities.Add((CoreActivityViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set for every child, including ones the base class stored, so
            // each child can reach this dialog model.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of any other
            // type.
            SelectActivityHierarchiesDialogData data = (SelectActivityHierarchiesDialogData) viewData;
            ShortName = data.ShortName;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            PreloadedEntityId = data.PreloadedEntityId;
    
            // The scalar properties are copied first and the root activity collection last, with
            // this model passed as the owner of the rebuilt children.
            _rootActivities.CopyFromViewDataCollection(this, data.RootActivities);
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // These ids are reported to the framework as the entities this model observes. Null
            // ids are skipped, so an unset stereotype or preload id adds nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        /// <summary>
        /// Überprüfen, ob die <see cref="ViewModel"/>-Typen der validierbaren Entitäten am FilterComposite mit
        /// die Whitelist stimmen?
        /// </summary>
        private bool ValidateViewModelType { get; set; }

        /// <summary>
        /// Fügt dem FilterComposite einen ViewModel-Typ als gültig hinzu, sodass alle Entitäten dieses Typs
        /// noch durch den FilterComposite validiert werden können. Alle andere Entitäten sind diese Prüfung bestehen.
        /// Falls ein Entitätstyp nicht auf der Whitelist steht, wird er durchgelässen
        /// </summary>
        /// <param name="viewModelType">Als gültig anzusehender ViewModel-Typ.</param>
        public void AddValidViewModelType(Type viewModelType)
        {
            // A null type is rejected up front, because reading FullName below would otherwise
            // throw NullReferenceException.
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            // Only types the ViewModelFactory knows by full name are accepted. Any other type is
            // silently ignored and does not turn on type validation.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out _))
            {
                // The Contains check is redundant for a HashSet, since Add already ignores
                // duplicates. Adding the same type twice leaves the set unchanged.
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }
                //Sobald ein Entitätstyp zur Whitelist gehört, ist die Typüberprüfung für alle Entitäten aktiviert.
                //Alle Entitäten, die nicht auf der Whitelist stehen, sind keine gültige Entitäten.
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Fügt dem FilterComposite einen ViewModel-Typ als gültig hinzu, sodass alle Entitäten dieses Typs
        /// noch durch den FilterComposite validiert werden können. Alle andere Entitäten sind diese Prüfung bestehen
        /// </summary>
        /// <param name="viewModelTypeFullName">Als gültig anzusehender ViewModel-Typ.</param>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            // The string overload resolves the name to a Type through the factory, and an unknown
            // name is ignored. Either overload stores the same Type, so adding a type once by Type
            // and once by name keeps one entry.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out Type viewModelType))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }
                //Sobald ein Entitätstyp zur Whitelist gehört, ist die Typüberprüfung für alle Entitäten aktiviert.
                //Alle Entitäten, die nicht auf der Whitelist stehen, sind keine gültige Entitäten.
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Gibt an, mit welcher Zugriffsart die Entitäten des gleichen Admistrationsbereichs gefiltert werden sollen.
        /// </summary>
        public AccessKind RequiredAccessKind
        {
            get => _requiredAccessKind;
            set
            {
                // Returns early when the value is unchanged, so PropertyChanged fires only on a
                // real change.
                if (_requiredAccessKind == value) return;
                _requiredAccessKind = value;
                FirePropertyChanged(nameof(RequiredAccessKind));
            }
        }
        /// <summary>
        /// Legt fest, ob beim Filtern die vollen zulässigen Rechte eines Entitätstyps akzeptiert oder ignoriert werden.
        /// Z.B. RequiredAccessKind steht auf Add. Der Entitätstyp ActivityType akzeptiert das Hinzufügen, also davon
        /// abgeleitete spezifischeren Entitätstypen wie ActivityFlowType wird auch akzeptiert (in IsAddable-Methode
        /// wird auch untersucht, ob dieser Entitätstyp vom ActivityType abgeleitet wird. Falls Außen-vor bleiben werden
        /// sollen, auf True setzen.
        /// </summary>
        public bool RequiredAccessKindCheckEqual
        {
            get => _requiredAccessKindCheckEqual;
            set
            {
                if (_requiredAccessKindCheckEqual == value) return;
                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged(nameof(RequiredAccessKindCheckEqual));
            }
        }
        /// <summary>
        /// Setter für Fernbedienung.
        /// Gibt an, mit welcher Zugriffsart die Entitäten akzeptiert werden sollen.
        /// </summary>
        /// <param name="requiredAccessKind">Zugriffsart</param>
        /// <param name="checkEqual">Eine genaue Überprüfung erfolgen muss, sollen untergeordnete Element abgelehnt werden?</param>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            // RequiredAccessKind is set before the equality flag, so listeners see two separate
            // change notifications in that order. Each fires only if its own value changed.
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        /// <summary>
        /// The default sort combines two flags: weight first, then name.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PositionAndName;

        /// <summary>
        /// Property: Definiert die Art der Sortierung für Subelements auf diesem Model. 
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        private void InitSubElements()
        {
            // The composite list wraps RootActivities, which is observable, so later changes to
            // the root activities show up in SubElements without re-registration.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(RootActivities);
        }

        private ObservableCompositeList _subElements;

        /// <summary>
        /// Property: ReadOnly - Elemente des Baums.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;
    }
}
