/*
 * Holds the bindable state of several view models and hands its fields to the other partial
 * declarations of these classes. Each property setter stores a value and raises a change
 * notification only when the value differs. Properties of type EntityId are compared with
 * EqualsIgnoreVersion. Parent models keep their children in private ViewModelCollection fields and
 * expose them through read-only observable wrappers. Their CreateItemIn methods build a child
 * either locally with InitNew or through ViewModelService, then add it under the parent. Most
 * setters are internal or private, so code outside the assembly changes values through
 * CopyFromViewData or through the few public members.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(StereoTypeViewData))]
    public partial class StereoTypeViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            // Only code in this assembly can assign Name. Assigning an equal string leaves the
            // field alone and raises nothing, so copying an unchanged name from view data sends no
            // notification.
            internal set
            {
                if(_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Public route to the internal Name setter, so callers outside the assembly get the same
        /// change check and notification.
        /// </summary>
        public void SetStereotypeName(string stereotypeName)
        {
            Name = stereotypeName;
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// An entry of InverseUserPropertyViewModel.ReferencingElements, filled from
    /// InverseUserPropertyElementViewData through CopyFromViewData.
    /// </summary>
    [ViewModelAttribute(typeof(InverseUserPropertyElementViewData))]
    public class InverseUserPropertyElementViewModel : ViewModel
    {
        private EntityId _elementId;
        public EntityId ElementId
        {
            get { return _elementId; }
            internal set
            {
                // The new id is stored before the comparison, so it always replaces the old one.
                // The event fires only when the old id was null and the new one is not, or when
                // the old id is non-null and EqualsIgnoreVersion reports a difference. Two nulls
                // raise nothing. Whether a change from non-null to null fires depends on what
                // EqualsIgnoreVersion returns for null.
                EntityId oldValue = _elementId;
                _elementId = value;
                if((oldValue == null) && (_elementId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_elementId))
                {
                    FirePropertyChanged("ElementId");
                }
            }
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            internal set
            {
                if(_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The cast is unchecked, so view data of another type throws InvalidCastException. Both
        /// values go through the internal setters, which notify only on real changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            InverseUserPropertyElementViewData data = (InverseUserPropertyElementViewData)viewData;
            ElementId = data.ElementId;
            Name = data.Name;
        }

        /// <summary>
        /// Yields the model's own EntityId first and then ElementId, skipping nulls, so the
        /// sequence holds zero to two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(ElementId != null)
            {
                yield return ElementId;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(InverseUserPropertyViewData))]
    public partial class InverseUserPropertyViewModel : ViewModel
    {
        private EntityId _propertyTypeId;
        public EntityId PropertyTypeId
        {
            get { return _propertyTypeId; }
            internal set
            {
                // Same store-then-compare rule as ElementId: the field always takes the new id,
                // and the notification depends on EqualsIgnoreVersion.
                EntityId oldValue = _propertyTypeId;
                _propertyTypeId = value;
                if((oldValue == null) && (_propertyTypeId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_propertyTypeId))
                {
                    FirePropertyChanged("PropertyTypeId");
                }
            }
        }
        private PropertyTypeType _propertyTypeType;
        public PropertyTypeType PropertyTypeType
        {
            get { return _propertyTypeType; }
            internal set
            {
                if(_propertyTypeType != value)
                {
                    _propertyTypeType = value;
                    FirePropertyChanged("PropertyTypeType");
                }
            }
        }
        private string _propertyTypeName;
        public string PropertyTypeName
        {
            get { return _propertyTypeName; }
            internal set
            {
                if(_propertyTypeName != value)
                {
                    _propertyTypeName = value;
                    FirePropertyChanged("PropertyTypeName");
                }
            }
        }
        /// <summary>
        /// Backing store for ReferencingElements. The constructor's read-only wrapper requires an
        /// ObservableCollection, so every Add or Remove here shows through that wrapper to
        /// bindings.
        /// </summary>
        private readonly ViewModelCollection<InverseUserPropertyElementViewModel> _referencingElements = new ViewModelCollection<InverseUserPropertyElementViewModel>(); 
        public ReadOnlyObservableCollection<InverseUserPropertyElementViewModel> ReferencingElements
        {
            get;
            private set;
        }
        /// <summary>
        /// When localInitialization is true, the child is created here and initialized with
        /// InitNew, passing this model's EntityId and this model as parent. Otherwise
        /// ViewModelService.InitViewModel builds it with this model and 0 as arguments. In both
        /// cases the item is added with the two-argument Add, naming this model, and is returned
        /// for the caller to fill.
        /// </summary>
        public InverseUserPropertyElementViewModel CreateItemInReferencingElements(bool localInitialization)
        {
            InverseUserPropertyElementViewModel item;
            if(localInitialization)
            {
                item = new InverseUserPropertyElementViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<InverseUserPropertyElementViewModel>(this,0);
            }
            _referencingElements.Add(this,item);
            return item;
        }
        /// <summary>
        /// Removes the item from the backing collection, and so from what ReferencingElements
        /// shows.
        /// </summary>
        public void RemoveItemFromReferencingElements(InverseUserPropertyElementViewModel item)
        {
            _referencingElements.Remove(item);
        }
        /// <summary>
        /// List exposed as SubElements, built once in the constructor from ReferencingElements.
        /// </summary>
        private ObservableCompositeList _subElements;
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SimpleElementsViewData))]
    public partial class SimpleElementsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing store for Elements. Children reach it through CreateItemInElements, AddChild or
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SimpleElementViewModel> _elements = new ViewModelCollection<SimpleElementViewModel>(); 
        public ReadOnlyObservableCollection<SimpleElementViewModel> Elements
        {
            get;
            private set;
        }
        /// <summary>
        /// Uses the same two creation paths as CreateItemInReferencingElements: local InitNew with
        /// this model's EntityId, or ViewModelService.InitViewModel. The item is then added under
        /// this parent and returned.
        /// </summary>
        public SimpleElementViewModel CreateItemInElements(bool localInitialization)
        {
            SimpleElementViewModel item;
            if(localInitialization)
            {
                item = new SimpleElementViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SimpleElementViewModel>(this,0);
            }
            _elements.Add(this,item);
            return item;
        }
        public void RemoveItemFromElements(SimpleElementViewModel item)
        {
            _elements.Remove(item);
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SimpleElementViewData))]
    public partial class SimpleElementViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Unlike the other Name properties, this setter is public and runs Validate before
                // raising the notification, so the validation state for Name is already updated
                // when listeners react. An equal value skips both steps.
                if(_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectProjectUserViewData))]
    public partial class SelectProjectUserViewModel : ViewModel
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            internal set
            {
                if(_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        /// <summary>
        /// Same store-then-compare rule as the other EntityId properties, using
        /// EqualsIgnoreVersion.
        /// </summary>
        private EntityId _databaseUserId;
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            internal set
            {
                EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                if((oldValue == null) && (_databaseUserId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_databaseUserId))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if((oldValue == null) && (_stereoTypeId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        /// <summary>
        /// SelectProjectUserDialogModel.SelectionIsValid reads this property by name, through
        /// reflection, on the selected element. A selection passes only if the value is a string
        /// equal to the accepted hierarchy or ending with '|' followed by it.
        /// </summary>
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if(_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        private string _databaseUserLogin;
        public string DatabaseUserLogin
        {
            get { return _databaseUserLogin; }
            internal set
            {
                if(_databaseUserLogin != value)
                {
                    _databaseUserLogin = value;
                    FirePropertyChanged("DatabaseUserLogin");
                }
            }
        }
        private EntityId _userId;
        public EntityId UserId
        {
            get { return _userId; }
            // Private setter, so within the code shown only CopyFromViewData assigns UserId.
            private set
            {
                EntityId oldValue = _userId;
                _userId = value;
                if((oldValue == null) && (_userId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_userId))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectProjectUserDialogData))]
    public partial class SelectProjectUserDialogModel : ViewModel
    {
        /// <summary>
        /// Backing store for ProjectUsers, filled from view data or through AddChild.
        /// </summary>
        private readonly ViewModelCollection<SelectProjectUserViewModel> _projectUsers = new ViewModelCollection<SelectProjectUserViewModel>(); 
        private EntityId _preloadedEntityId;
        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            internal set
            {
                // Stored first and then compared with EqualsIgnoreVersion, like every other
                // EntityId property here.
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                if((oldValue == null) && (_preloadedEntityId != null) || 
                                (oldValue != null) && !oldValue.EqualsIgnoreVersion(_preloadedEntityId))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }
        public ReadOnlyObservableCollection<SelectProjectUserViewModel> ProjectUsers
        {
            get;
            private set;
        }
        /// <summary>
        /// Composite list over ProjectUsers, built in the constructor and returned by SubElements.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Backs IsResetDisabled and starts as false.
        /// </summary>
        private bool _IsResetDisabled;
        /// <summary>
        /// Sort order for SubElements, starting at Name and changed only through
        /// SubElementsSortCriteria.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
    }
}
