/*
 * Backs a functional scope dialog with a name, a description, a read-only flag and one child
 * ElementStateViewModel. The Name and Description setters revalidate, and ValidateName reports a
 * localized error when the name is blank. The child is linked both ways: setting Element or adding
 * it through AddChild makes this model its parent, and GetChildren appends it to the base
 * children. IsReadOnly is not copied to or from FunctionalScopeDialogData.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   using System.Collections.Generic;

   using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(FunctionalScopeDialogData))]
   public class FunctionalScopeDialogModel : ValidatingViewModel
   {
      #region Public Properties

      #region Description

      public string Description
      {
         get
         {
            return _description;
         }
         set
         {
            if (_description != value)
            {
               _description = value;
               Validate();

               FirePropertyChanged(nameof(Description));
            }
         }
      }

      #endregion

      #region Name

      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            if (_name != value)
            {
               _name = value;
               Validate();

               FirePropertyChanged(nameof(Name));
            }
         }
      }

      #endregion

      #region Element

      public ElementStateViewModel Element
      {
         get
         {
            return _element;
         }
         set
         {
            if (_element != value)
            {
               _element = value;

               // Only a non-null new element gets this model as its parent.
               if (_element != null)
               {
                  _element.SetParentViewModel(this);
               }

               Validate();

               FirePropertyChanged(nameof(Element));
            }
         }
      }

      #endregion

      #region IsReadOnly

      public bool IsReadOnly
      {
         get
         {
            return _isReadOnly;
         }
         set
         {
            if (_isReadOnly != value)
            {
               _isReadOnly = value;
               FirePropertyChanged(nameof(IsReadOnly));
            }
         }
      }

      #endregion

      #endregion

      #region Constructors

      public FunctionalScopeDialogModel()
      {
         // Intentionally left blank.
      }

      #endregion

      #region Protected Methods

      /// <summary>
      /// The checks run in the order description, name, element, read-only; only the name check can
      /// record a non-null message.
      /// </summary>
      protected override void Validate()
      {
         ValidateDescription();
         ValidateName();
         ValidateElement();
         ValidateIsReadOnly();
      }

      private void ValidateDescription()
      {
         string errorMessage = null;

         SetValidationError(nameof(Description), errorMessage);
      }

      private void ValidateName()
      {
         string errorMessage = null;

         // Null, empty and whitespace-only names all fail. For example, "   " gets the
         // GenericDialog_Validation_NameIsEmpty text, while " a " passes.
         if (string.IsNullOrWhiteSpace(_name))
         {
            errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
         }

         SetValidationError(nameof(Name), errorMessage);
      }

      private void ValidateElement()
      {
         string errorMessage = null;

         SetValidationError(nameof(Element), errorMessage);
      }

      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();

         children.Add(_element);

         return children;
      }

      /// <summary>
      /// The Element slot is stored in the field directly, which skips the Element setter's
      /// validation and notice. Any other property name goes to the base class. In both cases the
      /// child receives this model as its parent.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         if (propertyName == nameof(Element))
         {
            _element = (ElementStateViewModel)childViewModel;
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (FunctionalScopeDialogData)viewData;
         Description = data.Description;
         Name = data.Name;
         // The factory receives this model and the element view data. When the data has no
         // element, Element is cleared through its setter.
         Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (FunctionalScopeDialogData)viewData;
         data.Description = Description;
         data.Name = Name;
         // Converts the child back to ElementStateViewData, or writes null when no element is set.
         data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
      }

      /// <summary>
      /// Only the model's own id is observed; the child element's id is not yielded here.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }

      private void ValidateIsReadOnly()
      {
         string errorMessage = null;

         SetValidationError(nameof(IsReadOnly), errorMessage);
      }
      #endregion

      #region Fields

      private string _description;
      private string _name;
      private ElementStateViewModel _element;
      private bool _isReadOnly;

      #endregion
   }
}
