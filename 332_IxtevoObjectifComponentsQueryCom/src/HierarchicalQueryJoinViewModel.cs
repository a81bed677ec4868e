/*
 * Holds one join of a hierarchical query as an editable view model that mirrors
 * HierarchicalQueryJoinViewData field by field and nests further joins of its own type, forming a
 * tree. CopyFromViewData fills it through the public setters, so loading raises the same
 * validation and change events as editing. CopyToViewData writes the values and the child joins
 * back. Each tracked setter stores its value, reruns Validate across all ten per-property checks,
 * and only then raises its change event. Child joins live in a private collection that is exposed
 * read-only, filled through CreateItemInQueryJoins or AddChild, and reported to the framework by
 * GetChildren.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The attribute pairs this view model with its view data type. The casts in CopyFromViewData
    /// and CopyToViewData rely on that pairing: passing any other view data type throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(HierarchicalQueryJoinViewData))]
    public class HierarchicalQueryJoinViewModel : ValidatingViewModel
    {
        private string _navigationProperty;
        private string _entityOrWrapperTypeFullName;
        private string _sourceArtifactPropertyName;
        private string _contextStereoTypeName;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter rather than with ==, so two ids that
        /// differ only in version count as unchanged.
        /// </summary>
        private EntityId _contextStereoTypeId;
        private string _queryJoinIdentifier;
        private string _derivedEntityOrWrapperTypeFullName;
        private string _derivedContextStereoTypeName;
        private EntityId _derivedContextStereoTypeId;

        /// <summary>
        /// Setter pattern shared by the string properties: assigning an equal string (== is an
        /// ordinal value comparison) does nothing. Otherwise the field is stored first so that
        /// Validate sees the new value, and the change event is raised afterwards.
        /// </summary>
        public string NavigationProperty
        {
            get { return _navigationProperty; }
            set
            {
                if(_navigationProperty != value)
                {
                    var oldValue = _navigationProperty;
                    _navigationProperty = value;
                    Validate();
                    FirePropertyChanged("NavigationProperty");
                }
            }
        }

        public string EntityOrWrapperTypeFullName
        {
            get { return _entityOrWrapperTypeFullName; }
            set
            {
                if(_entityOrWrapperTypeFullName != value)
                {
                    var oldValue = _entityOrWrapperTypeFullName;
                    _entityOrWrapperTypeFullName = value;
                    Validate();
                    FirePropertyChanged("EntityOrWrapperTypeFullName");
                }
            }
        }

        public string SourceArtifactPropertyName
        {
            get { return _sourceArtifactPropertyName; }
            set
            {
                if(_sourceArtifactPropertyName != value)
                {
                    var oldValue = _sourceArtifactPropertyName;
                    _sourceArtifactPropertyName = value;
                    Validate();
                    FirePropertyChanged("SourceArtifactPropertyName");
                }
            }
        }

        public string ContextStereoTypeName
        {
            get => _contextStereoTypeName;
            // Unlike the other string properties, this setter is internal and skips Validate. A
            // differing value is stored and announced, nothing more; CopyFromViewData is one
            // caller that sets it.
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                // There is no equality guard before storing: every assignment overwrites the field
                // and reruns Validate, and only the event is conditional.
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                // Going from null to a non-null id always notifies, and null to null never does.
                // From a non-null id, notification depends on EqualsIgnoreVersion, so an id that
                // differs only in version is stored silently.
                if((oldValue == null && _contextStereoTypeId != null) ||
                    (oldValue != null && !(oldValue.EqualsIgnoreVersion(_contextStereoTypeId))))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        public string QueryJoinIdentifier
        {
            get { return _queryJoinIdentifier; }
            set
            {
                if(_queryJoinIdentifier != value)
                {
                    var oldValue = _queryJoinIdentifier;
                    _queryJoinIdentifier = value;
                    Validate();
                    FirePropertyChanged("QueryJoinIdentifier");
                }
            }
        }

        /// <summary>
        /// Owned list of nested joins. It stays private so that additions go through
        /// CreateItemInQueryJoins or AddChild, both of which attach the child to this parent.
        /// </summary>
        private readonly ViewModelCollection<HierarchicalQueryJoinViewModel> _queryJoins = new ViewModelCollection<HierarchicalQueryJoinViewModel>();
        /// <summary>
        /// Read-only view over _queryJoins, built once in the constructor. Bound consumers see
        /// every add and remove but cannot change the list through it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<HierarchicalQueryJoinViewModel> QueryJoins { get; private set; }
        /// <summary>
        /// With localInitialization the child is built here and initialised with this join's
        /// EntityId and this as parent; otherwise ViewModelService creates it with this as parent.
        /// Either way it is appended with this as owner and returned, so callers set its properties
        /// afterwards.
        /// </summary>
        public HierarchicalQueryJoinViewModel CreateItemInQueryJoins(bool localInitialization)
        {
            HierarchicalQueryJoinViewModel item;
            if (localInitialization)
            {
                item = new HierarchicalQueryJoinViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryJoinViewModel>(this);
            }

            this._queryJoins.Add(this, item);
            return item;
        }

        /// <summary>
        /// Counterpart of CreateItemInQueryJoins; the method itself only calls the collection's
        /// Remove.
        /// </summary>
        public void RemoveItemFromQueryJoins(HierarchicalQueryJoinViewModel item)
        {
            this._queryJoins.Remove(item);
        }

        /// <summary>
        /// Wraps _queryJoins once so that QueryJoins always reflects the same list, then hands that
        /// list to the base class's ObserveChildren.
        /// </summary>
        public HierarchicalQueryJoinViewModel()
        {
            this.QueryJoins = new System.Collections.ObjectModel.ReadOnlyObservableCollection<HierarchicalQueryJoinViewModel>(this._queryJoins);
            ObserveChildren(this._queryJoins);
        }

        /// <summary>
        /// Runs from every tracked setter, so changing one property rechecks all ten entries. Each
        /// check passes a null message to SetValidationError under its property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateNavigationProperty();
            this.ValidateEntityOrWrapperTypeFullName();
            this.ValidateSourceArtifactPropertyName();
            this.ValidateContextStereoTypeName();
            this.ValidateContextStereoTypeId();
            this.ValidateQueryJoinIdentifier();
            this.ValidateQueryJoins();
            this.ValidateDerivedEntityOrWrapperTypeFullName();
            this.ValidateDerivedContextStereoTypeName();
            this.ValidateDerivedContextStereoTypeId();
        }

        private void ValidateNavigationProperty()
        {
            string validationMessage = null;
            SetValidationError("NavigationProperty", validationMessage);
        }

        private void ValidateEntityOrWrapperTypeFullName()
        {
            string validationMessage = null;
            SetValidationError("EntityOrWrapperTypeFullName", validationMessage);
        }

        private void ValidateSourceArtifactPropertyName()
        {
            string validationMessage = null;
            SetValidationError("SourceArtifactPropertyName", validationMessage);
        }

        private void ValidateContextStereoTypeName()
        {
            string validationMessage = null;
            SetValidationError("ContextStereoTypeName", validationMessage);
        }

        private void ValidateContextStereoTypeId()
        {
            string validationMessage = null;
            SetValidationError("ContextStereoTypeId", validationMessage);
        }

        private void ValidateQueryJoinIdentifier()
        {
            string validationMessage = null;
            SetValidationError("QueryJoinIdentifier", validationMessage);
        }

        private void ValidateQueryJoins()
        {
            string validationMessage = null;
            SetValidationError("QueryJoins", validationMessage);
        }

        /// <summary>
        /// Returns the base class's children plus every nested join, so each join in QueryJoins
        /// also appears among this view model's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(this._queryJoins.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Receives a child together with the name of the property it belongs to. For QueryJoins
        /// the child is cast and appended, so a child of another type throws InvalidCastException.
        /// The parent link is set after either branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "QueryJoins":
                    this._queryJoins.Add((HierarchicalQueryJoinViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its setter, so every changed value reruns Validate and
        /// raises its event. The nested joins are copied last through CopyFromViewDataCollection,
        /// with this as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (HierarchicalQueryJoinViewData)viewData;
            this.NavigationProperty = data.NavigationProperty;
            this.EntityOrWrapperTypeFullName = data.EntityOrWrapperTypeFullName;
            this.SourceArtifactPropertyName = data.SourceArtifactPropertyName;
            this.ContextStereoTypeName = data.ContextStereoTypeName;
            this.ContextStereoTypeId = data.ContextStereoTypeId;
            this.QueryJoinIdentifier = data.QueryJoinIdentifier;
            this.DerivedEntityOrWrapperTypeFullName = data.DerivedEntityOrWrapperTypeFullName;
            this.DerivedContextStereoTypeName = data.DerivedContextStereoTypeName;
            this.DerivedContextStereoTypeId = data.DerivedContextStereoTypeId;
            this._queryJoins.CopyFromViewDataCollection(this, data.QueryJoins);
        }

        /// <summary>
        /// Writes every scalar value and replaces data.QueryJoins with the collection that
        /// GetViewDataCollection builds from the nested joins.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (HierarchicalQueryJoinViewData)viewData;
            data.NavigationProperty = this.NavigationProperty;
            data.EntityOrWrapperTypeFullName = this.EntityOrWrapperTypeFullName;
            data.SourceArtifactPropertyName = this.SourceArtifactPropertyName;
            data.ContextStereoTypeId = this.ContextStereoTypeId;
            data.DerivedEntityOrWrapperTypeFullName = this.DerivedEntityOrWrapperTypeFullName;
            data.DerivedContextStereoTypeId = this.DerivedContextStereoTypeId;
            data.QueryJoins = this._queryJoins.GetViewDataCollection<HierarchicalQueryJoinViewData>();
            data.ContextStereoTypeName = ContextStereoTypeName;
            data.DerivedContextStereoTypeName = DerivedContextStereoTypeName;
            data.QueryJoinIdentifier = QueryJoinIdentifier;
        }

        /// <summary>
        /// Lazily yields up to three ids in a fixed order: this view model's EntityId, then
        /// ContextStereoTypeId, then DerivedContextStereoTypeId, skipping any that are null.
        /// Example: if only the context stereotype id is set, the sequence has exactly one element.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.ContextStereoTypeId != null)
            {
                yield return this.ContextStereoTypeId;
            }
            if (this.DerivedContextStereoTypeId != null)
            {
                yield return this.DerivedContextStereoTypeId;
            }
        }

        /// <summary>
        /// The derived trio mirrors the context trio: a guarded string setter that validates, an
        /// internal name setter without Validate, and an id setter that notifies through
        /// EqualsIgnoreVersion.
        /// </summary>
        public string DerivedEntityOrWrapperTypeFullName
        {
            get { return _derivedEntityOrWrapperTypeFullName; }
            set
            {
                if (_derivedEntityOrWrapperTypeFullName != value)
                {
                    string oldValue = _derivedEntityOrWrapperTypeFullName;
                    _derivedEntityOrWrapperTypeFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(DerivedEntityOrWrapperTypeFullName));
                }
            }
        }

        public string DerivedContextStereoTypeName
        {
            get => _derivedContextStereoTypeName;
            internal set
            {
                if (_derivedContextStereoTypeName != value)
                {
                    _derivedContextStereoTypeName = value;
                    FirePropertyChanged(nameof(DerivedContextStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Same store-validate-then-compare order as ContextStereoTypeId: the value is always
        /// stored and validated, and only the event depends on the null and EqualsIgnoreVersion
        /// checks.
        /// </summary>
        public EntityId DerivedContextStereoTypeId
        {
            get { return _derivedContextStereoTypeId; }
            set
            {
                var oldValue = _derivedContextStereoTypeId;
                _derivedContextStereoTypeId = value;
                Validate();
                if ((oldValue == null && _derivedContextStereoTypeId != null) ||
                    (oldValue != null && !(oldValue.EqualsIgnoreVersion(_derivedContextStereoTypeId))))
                {
                    FirePropertyChanged("DerivedContextStereoTypeId");
                }
            }
        }

        private void ValidateDerivedEntityOrWrapperTypeFullName()
        {
            string validationMessage = null;
            SetValidationError("DerivedEntityOrWrapperTypeFullName", validationMessage);
        }

        private void ValidateDerivedContextStereoTypeName()
        {
            string validationMessage = null;
            SetValidationError("DerivedContextStereoTypeName", validationMessage);
        }

        private void ValidateDerivedContextStereoTypeId()
        {
            string validationMessage = null;
            SetValidationError("DerivedContextStereoTypeId", validationMessage);
        }
    }
}
