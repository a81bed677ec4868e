/*
 * When loaded from its view data, this view model builds a view data object of a parent type named
 * by a subclass, copies selected properties onto it and wraps it in a view model exposed as
 * DummyDataExtensionParent; when saved, it copies those properties back from that parent. A
 * property is selected when it carries exactly one DataExtensionPropertyAttribute, whose
 * ParentPropertyName names the matching parent property. A value whose type has an Items property,
 * paired with a target type that has an Add method, is rebuilt item by item into a new target
 * collection; any other value is assigned unchanged. ParentTypeFullName is null by default, which
 * turns off both directions. Saving has an effect only after loading has created the parent.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormDataExtensionViewData))]
    public class FormDataExtensionViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Set only by SetupDummyDataExtensionParent; it stays null while no parent type has been
        /// resolved.
        /// </summary>
        private ViewModel _dummyDataExtensionParent;
        /// <summary>
        /// Gets or sets the 'DummyDataExtensionParent' property value.
        /// </summary>
        public ViewModel DummyDataExtensionParent
        {
            get { return _dummyDataExtensionParent; }
            set
            {
                // A reference comparison, so assigning a different but equal instance still raises
                // the notification.
                if (!ReferenceEquals(_dummyDataExtensionParent, value))
                {
                    _dummyDataExtensionParent = value;
                    FirePropertyChanged("DummyDataExtensionParent");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// base.Validate is not called, so only the parent-property check runs here.
        /// </summary>
        protected override void Validate()
        {
            ValidateDummyDataExtensionParent();
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast fails with InvalidCastException for a foreign view data type before any
            // reflection work starts; base.CopyFromViewData is not called.
            var formDataExtensionViewData = (FormDataExtensionViewData)viewData;
            SetupDummyDataExtensionParent(viewData);
        }

        private void SetupDummyDataExtensionParent(ViewData viewData)
        {
            // With no parent type name nothing is built, and DummyDataExtensionParent keeps
            // whatever it held before.
            if (string.IsNullOrEmpty(ParentTypeFullName))
                return;

            // The name is first tried as a CLR type name. If that fails, it is looked up as a view
            // model type known to ViewModelFactory, and the view data type is taken from that
            // type's ViewModel attribute.
            var parentViewDataType = System.Type.GetType(ParentTypeFullName);
            System.Type parentViewModelType;
            if (parentViewDataType == null && ViewModelFactory.TryGetViewModelType(ParentTypeFullName, out parentViewModelType))
            {
                var parentViewAttribute = ViewModelAttribute.GetFromType(parentViewModelType);
                if (parentViewAttribute != null)
                    parentViewDataType = parentViewAttribute.ViewDataType;
            }
            // A name that resolves neither way ends setup silently.
            if (parentViewDataType == null)
            {
                return;
            }

            // Activator.CreateInstance needs a public parameterless constructor on the parent view
            // data type and throws without one.
            var dummyParentViewData = (ViewData)System.Activator.CreateInstance(parentViewDataType);
            foreach (var viewDataProperty in FormsViewModels.Services.ReflectionService.GetProperties(viewData.GetType()))
            {
                var formDataExtensionPropertyAttributes = FormsViewModels.Services.ReflectionService.GetCustomAttributes(viewDataProperty, typeof(FormsCommon.DataExtensionPropertyAttribute), true).Cast<FormsCommon.DataExtensionPropertyAttribute>();
                // Properties with no attribute, or with more than one, are skipped; the search
                // includes inherited attributes.
                if (formDataExtensionPropertyAttributes.Count() == 1)
                {
                    // If the parent type has no property of that name, this property is ignored.
                    var parentViewDataProperty = parentViewDataType.GetProperty(formDataExtensionPropertyAttributes.Single().ParentPropertyName);
                    if (parentViewDataProperty != null)
                    {
                        var viewDataPropertyValue = viewDataProperty.GetValue(viewData, null);
                        // Example: a source collection whose Items is a List<ViewData> with three
                        // entries becomes a fresh instance of the parent property's type that
                        // receives three Add calls. The item objects themselves are handed over,
                        // not copied.
                        var viewDataCollectionItemsProperty = viewDataProperty.PropertyType.GetProperty("Items");
                        var parentViewDataPropertyAdd = parentViewDataProperty.PropertyType.GetMethod("Add");
                        if (viewDataCollectionItemsProperty != null && parentViewDataPropertyAdd != null)
                        {
                            // Reading Items from a null source value throws. An Items value that
                            // is not a List<ViewData> gives null here, and that property is
                            // skipped, leaving the parent's default in place.
                            var viewDataCollectionItems = viewDataCollectionItemsProperty.GetValue(viewDataPropertyValue, null) as List<ViewData>;
                            if (viewDataCollectionItems == null)
                                continue;
                            viewDataPropertyValue = System.Activator.CreateInstance(parentViewDataProperty.PropertyType);
                            foreach (ViewData item in viewDataCollectionItems)
                            {
                                parentViewDataPropertyAdd.Invoke(viewDataPropertyValue, new[] { item });
                            }
                        }

                        // The parent property needs a public setter, or SetValue throws.
                        parentViewDataProperty.SetValue(dummyParentViewData, viewDataPropertyValue, null);
                    }
                }
            }

            // Setting the property raises its notification before the subclass hook runs on the
            // new parent.
            DummyDataExtensionParent = ViewModelFactory.GetOrCreate(this, dummyParentViewData);
            PostCreateDummyParent();
        }

        /// <summary>
        /// The mirror of CopyFromViewData, also without calling the base class.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var formDataExtensionViewData = (FormDataExtensionViewData)viewData;
            SaveDummyDataExtensionParent(formDataExtensionViewData);
        }

        private void SaveDummyDataExtensionParent(FormDataExtensionViewData viewData)
        {
            if (string.IsNullOrEmpty(ParentTypeFullName) || DummyDataExtensionParent == null)
                return;

            // Reads the parent's current view data, so edits made through the parent view model
            // are what get copied back.
            var dummyParentViewData = DummyDataExtensionParent.GetViewData<ViewData>();
            foreach (var viewDataProperty in FormsViewModels.Services.ReflectionService.GetProperties(viewData.GetType()))
            {
                var formDataExtensionPropertyAttributes = FormsViewModels.Services.ReflectionService.GetCustomAttributes(viewDataProperty, typeof(FormsCommon.DataExtensionPropertyAttribute), true).Cast<FormsCommon.DataExtensionPropertyAttribute>();
                if (formDataExtensionPropertyAttributes.Count() == 1)
                {
                    var parentViewDataProperty = dummyParentViewData.GetType().GetProperty(formDataExtensionPropertyAttributes.Single().ParentPropertyName);
                    if (parentViewDataProperty != null)
                    {
                        var viewDataPropertyValue = parentViewDataProperty.GetValue(dummyParentViewData, null);
                        // Here Items is looked up on the parent's property type and Add on this
                        // view data's property type, so a collection is rebuilt as a new instance
                        // of this side's type. Items only has to be an IEnumerable<ViewData>,
                        // which is looser than the List<ViewData> that loading requires.
                        var viewDataCollectionItemsProperty = parentViewDataProperty.PropertyType.GetProperty("Items");
                        var parentViewDataPropertyAdd = viewDataProperty.PropertyType.GetMethod("Add");
                        if (viewDataCollectionItemsProperty != null && parentViewDataPropertyAdd != null)
                        {
                            var viewDataCollectionItems = viewDataCollectionItemsProperty.GetValue(viewDataPropertyValue, null) as IEnumerable<ViewData>;
                            if (viewDataCollectionItems == null)
                                continue;

                            viewDataPropertyValue = System.Activator.CreateInstance(viewDataProperty.PropertyType);
                            foreach (ViewData item in viewDataCollectionItems)
                            {
                                parentViewDataPropertyAdd.Invoke(viewDataPropertyValue, new[] { item });
                            }
                        }
                        
                        // A non-collection value is copied back by reference, unchanged.
                        viewDataProperty.SetValue(viewData, viewDataPropertyValue, null);
                    }
                }
                
            }
        }

        /// <summary>
        /// Overrides may return either a CLR type name or a name known to ViewModelFactory (see
        /// SetupDummyDataExtensionParent).
        /// </summary>
        protected virtual string ParentTypeFullName
        {
            get { return null; }
        }

        /// <summary>
        /// Called right after DummyDataExtensionParent is assigned; it does nothing by default.
        /// </summary>
        protected virtual void PostCreateDummyParent()
        {
            
        }

        private void ValidateDummyDataExtensionParent()
        {
            string errorMessage = null;

            SetValidationError("DummyDataExtensionParent", errorMessage);
        }

        /// <summary>
        /// Only this object's own id is yielded; ids from the base class are not included.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
