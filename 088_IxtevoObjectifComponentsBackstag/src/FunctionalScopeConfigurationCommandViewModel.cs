/*
 * Holds one context-menu command in a functional scope configuration tree, whose parent may be a
 * FunctionalScopeConfigurationStereoTypeViewModel. The command's hidden flag and required access
 * kind are combined with that parent's FunctionScopeAccessKind to give IsChecked and
 * IsAvailableForParentStereoTypeAccessKind. Changing IsHidden through its setter reports back to
 * the parent stereotype. InitProperties, SetOriginalOwnerStereoType, SetIsHidden,
 * RevealIfPossible, HideIfNecessary and MergeIsHiddenCommand write backing fields directly and
 * skip those parent updates. CopyFromViewData and CopyToViewData exchange FullName,
 * ContextMenuGroup, ContextMenuWeight, IsHidden and OriginalOwnerStereoTypeId with the view data.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
   using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
   using Ixtevo.RiaFramework.RiaAccessScopes;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(FunctionalScopeConfigurationCommandViewData))]
   public class FunctionalScopeConfigurationCommandViewModel : ValidatingViewModel
   {
      #region Public Properties

      #region LocalizedName

      /// <summary>
      /// Without a group, the result is just the localized DisplayName. With a group, the key
      /// ContextMenuGroup_{group} is tried first, and the key ContextMenuGroup_Definition_{group}
      /// is used when that result is empty or starts with '@'. For group Edit the result is the
      /// localized group text, then two spaces, a triangle and two spaces, then the localized
      /// display name.
      /// </summary>
      public string LocalizedName
      {
         get
         {
            if (string.IsNullOrEmpty(ContextMenuGroup))
            {
               return LocalizationManager.Instance.LocalizeString(DisplayName, false, true, false);
            }

            var localizedGroup = LocalizationService.Localize($"ContextMenuGroup_{ContextMenuGroup}");

            if (string.IsNullOrEmpty(localizedGroup) || localizedGroup.StartsWith("@"))
            {
               localizedGroup = LocalizationService.Localize($"ContextMenuGroup_Definition_{ContextMenuGroup}");
            }

            return $"{localizedGroup}  ▹  {LocalizationManager.Instance.LocalizeString(DisplayName, false, true, false)}";
         }
      }
      #endregion

      #region FilterName

      /// <summary>
      /// When GetParentViewModel finds a stereotype, its FilterName comes first, separated by one
      /// space; otherwise the result is LocalizedName alone.
      /// </summary>
      public string FilterName
      {
         get
         {
            string filterName = LocalizedName;
            var stereoTypeVm = GetParentViewModel<FunctionalScopeConfigurationStereoTypeViewModel>();

            if (stereoTypeVm != null)
            {
               filterName = string.Join(" ", stereoTypeVm.FilterName, filterName);
            }
            return filterName;
         }
      }
      #endregion

      #region DisplayName

      public string DisplayName
      {
         get
         {
            return _displayName;
         }
         set
         {
            if (_displayName != value)
            {
               _displayName = value;
               FirePropertyChanged(nameof(DisplayName));
            }
         }
      }

      #endregion

      #region IsChecked

      /// <summary>
      /// Checked means not hidden and also available under the parent stereotype's access kind, so
      /// a visible command with no stereotype parent still reads as unchecked.
      /// </summary>
      public bool IsChecked
      {
         get
         {
            return !_isHidden && IsAvailableForParentStereoTypeAccessKind;
         }
         // The guard passes only when the stored state contradicts the request, for example hidden
         // while being checked. The change is then routed through the IsHidden setter so that its
         // parent updates and validation run.
         set
         {
            if (_isHidden == value)
            {
               IsHidden = !value;
               FirePropertyChanged(nameof(IsChecked));
            }
         }
      }

      #endregion

      #region AccessKind

      /// <summary>
      /// Alias of RequiredAccessKind with no storage of its own; the RequiredAccessKind setter
      /// raises this property's notice.
      /// </summary>
      public AccessKind AccessKind
      {
         get
         {
            return RequiredAccessKind;
         }
         set
         {
            RequiredAccessKind = value;
         }
      }

      #endregion
      #region LocalizedAccessKind

      public string LocalizedAccessKind
      {
         get
         {
            // Keeps every defined AccessKind value whose bits are all set in RequiredAccessKind,
            // including defined composite values, then drops None. Each remaining value is
            // localized under AccessKind_{value}, and the results are joined with '|'.
            var currentFlags = Enum.GetValues(typeof(AccessKind))
                                   .Cast<Enum>()
                                   .Where(value => RequiredAccessKind.HasFlag(value))
                                   .Except(new Enum[] { AccessKind.None })
                                   .ToArray();

            return string.Join("|", currentFlags.Select(flag => LocalizationService.Localize($"AccessKind_{flag}")));
         }
      }

      #endregion

      #region RequiredAccessKind

      public AccessKind RequiredAccessKind
      {
         get
         {
            return _requiredAccessKind;
         }
         set
         {
            // AccessKind, LocalizedAccessKind and IsAvailableForParentStereoTypeAccessKind all
            // derive from this field, so each gets its own notice.
            if (_requiredAccessKind != value)
            {
               _requiredAccessKind = value;
               FirePropertyChanged(nameof(AccessKind));
               FirePropertyChanged(nameof(LocalizedAccessKind));
               FirePropertyChanged(nameof(RequiredAccessKind));
               FirePropertyChanged(nameof(IsAvailableForParentStereoTypeAccessKind));
            }
         }
      }

      #endregion

      #region IsAvailableForParentStereoTypeAccessKind

      public bool IsAvailableForParentStereoTypeAccessKind
      {
         get
         {
            var parentStereoType = ParentViewModel as FunctionalScopeConfigurationStereoTypeViewModel;

            if (parentStereoType == null)
            {
               return false;
            }

            return IsAvailableForAccessKind(parentStereoType.FunctionScopeAccessKind);
         }
      }

      internal bool IsAvailableForAccessKind(AccessKind availableAccessKind)
      {
         // The bitwise AND is compared with None, so one shared flag is enough. A command whose
         // required value holds two flags is available when the stereotype grants just one of
         // them.
         return (RequiredAccessKind & availableAccessKind) != AccessKind.None;
      }

      #endregion

      #region SubElements

      public ObservableCompositeList SubElements
      {
         get
         {
            return _subElements;
         }
      }

      #endregion

      #region SubElementsSortCriteria

      public TreeViewSortCriteria SubElementsSortCriteria
      {
         get
         {
            return _subElementsSortCriteria;
         }
         set
         {
            if (_subElementsSortCriteria != value)
            {
               _subElementsSortCriteria = value;
               FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
         }
      }

      #endregion

      /// <summary>
      /// Acts only when the command moves from unavailable under the old stereotype kind to
      /// available under the new one. It clears the field directly, so the IsHidden setter's parent
      /// updates and validation do not run. A command that was already available keeps its hidden
      /// state.
      /// </summary>
      internal void RevealIfPossible(AccessKind oldStereoTypeAccessKind, AccessKind newStereoTypeAccessKind)
      {
         if (!IsAvailableForAccessKind(oldStereoTypeAccessKind) && IsAvailableForAccessKind(newStereoTypeAccessKind))
         {
            _isHidden = false;
            FirePropertyChanged(nameof(IsHidden));
            FirePropertyChanged(nameof(IsAvailableForParentStereoTypeAccessKind));
            FirePropertyChanged(nameof(IsChecked));
         }
      }

      /// <summary>
      /// The mirror of RevealIfPossible: only a command that loses availability between the old and
      /// new kind is hidden, again by writing the field and raising the three notices itself.
      /// </summary>
      internal void HideIfNecessary(AccessKind oldStereoTypeAccessKind, AccessKind newStereoTypeAccessKind)
      {
         if (IsAvailableForAccessKind(oldStereoTypeAccessKind) && !IsAvailableForAccessKind(newStereoTypeAccessKind))
         {
            _isHidden = true;
            FirePropertyChanged(nameof(IsHidden));
            FirePropertyChanged(nameof(IsAvailableForParentStereoTypeAccessKind));
            FirePropertyChanged(nameof(IsChecked));
         }
      }

      #region Position

      /// <summary>
      /// A command whose original owner differs from its current parent is shifted by long.MinValue
      /// / 2. That puts it below the parent's own commands, whose weights lie within the same half
      /// range. A weight of 10 gives -4611686018427387894, while an own command with weight 10
      /// stays at 10.
      /// </summary>
      public long Position
      {
         get
         {
            if (OriginalOwnerStereoType != null && OriginalOwnerStereoType != ParentViewModel)
            {
               return long.MinValue / 2 + ContextMenuWeight; //long.MinValue / 2 avoid overflow if ContextMenuWeight is 0.
            }
            return ContextMenuWeight;
         }
      }

      #endregion

      #region OriginalOwnerStereoType

      public FunctionalScopeConfigurationStereoTypeViewModel OriginalOwnerStereoType
      {
         get
         {
            return _originalOwnerStereoType;
         }
         // Owners are compared by reference. The id goes through its own setter, so validation
         // runs, and a null owner clears it. Position is notified because it depends on whether
         // the owner differs from the parent.
         set
         {
            if (_originalOwnerStereoType != value)
            {
               _originalOwnerStereoType = value;
               OriginalOwnerStereoTypeId = value?.StereoTypeId;
               FirePropertyChanged(nameof(Position));
               FirePropertyChanged(nameof(OriginalOwnerStereoTypeId));
               FirePropertyChanged(nameof(OriginalOwnerStereoType));
            }
         }
      }

      #endregion

      #region OriginalOwnerStereoTypeId

      public EntityId OriginalOwnerStereoTypeId
      {
         get
         {
            return _originalOwnerStereoTypeId;
         }
         set
         {
            var oldValue = _originalOwnerStereoTypeId;
            _originalOwnerStereoTypeId = value;
            Validate();

            if ((oldValue == null && _originalOwnerStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_originalOwnerStereoTypeId)))
            {
               FirePropertyChanged(changedPropertyName: nameof(OriginalOwnerStereoTypeId));
            }
         }
      }

      #endregion

      #endregion

      #region Constructors

      public FunctionalScopeConfigurationCommandViewModel()
      {
         // Default Constructor
      }

      #endregion

      #region Protected Methods

      protected override void Validate()
      {
         ValidateFullName();
         ValidateContextMenuGroup();
         ValidateContextMenuWeight();
         ValidateIsHidden();
         ValidateIsChecked();
         ValidateAccessKind();
         ValidateRequiredAccessKind();
         ValidateSubElementsSortCriteria();
         ValidateOriginalOwnerStereoType();
         ValidateOriginalOwnerStereoTypeId();
         ValidateDisplayName();
      }

      /// <summary>
      /// Uses the public setters, so the IsHidden value reaches the parent stereotype and each
      /// changed property triggers a full Validate. DisplayName and RequiredAccessKind are not read
      /// here.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (FunctionalScopeConfigurationCommandViewData)viewData;
         FullName = data.FullName;
         ContextMenuGroup = data.ContextMenuGroup;
         ContextMenuWeight = data.ContextMenuWeight;
         IsHidden = data.IsHidden;
         OriginalOwnerStereoTypeId = data.OriginalOwnerStereoTypeId;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (FunctionalScopeConfigurationCommandViewData)viewData;

         data.FullName = FullName;
         data.ContextMenuGroup = ContextMenuGroup;
         data.ContextMenuWeight = ContextMenuWeight;
         data.IsHidden = IsHidden;
         data.OriginalOwnerStereoTypeId = OriginalOwnerStereoTypeId;
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }

         if (OriginalOwnerStereoTypeId != null)
         {
            yield return OriginalOwnerStereoTypeId;
         }
      }
      #endregion

      #region Fields

      #region FullName

      /// <summary>
      /// MergeIsHiddenCommand uses FullName to decide whether two commands match.
      /// </summary>
      public string FullName
      {
         get
         {
            return _fullName;
         }
         set
         {
            if (_fullName != value)
            {
               _fullName = value;
               Validate();

               FirePropertyChanged(nameof(FullName));
            }
         }
      }

      #endregion

      #region ContextMenuGroup

      public string ContextMenuGroup
      {
         get
         {
            return _contextMenuGroup;
         }
         set
         {
            if (_contextMenuGroup != value)
            {
               _contextMenuGroup = value;
               Validate();

               FirePropertyChanged(nameof(ContextMenuGroup));
            }
         }

      }

      #endregion

      #region ContextMenuWeight

      public long ContextMenuWeight
      {
         get
         {
            return _contextMenuWeight;
         }
         set
         {
            // Position reads this weight, so its notice goes out before Validate and before the
            // ContextMenuWeight notice.
            if (_contextMenuWeight != value)
            {
               _contextMenuWeight = value;
               FirePropertyChanged(nameof(Position));

               Validate();

               FirePropertyChanged(nameof(ContextMenuWeight));
            }
         }
      }

      #endregion

      #region IsHidden

      public bool IsHidden
      {
         get
         {
            return _isHidden;
         }
         // The field is written before the parent calls, so any read of this command during them
         // sees the new value. On unhiding, RequiredAccessKind is pushed to the parent first, then
         // the sub-stereotype and override updates run. IsChecked, Validate and the IsHidden
         // notice follow.
         set
         {
            if (_isHidden != value)
            {
               _isHidden = value;

               if (!value)
               {
                  UpdateStereoTypeAccessKind();
               }

               UpdateIsHiddenOfSubStereoTypes(value);
               UpdateIsParentAccessKindOverridden(value);
               FirePropertyChanged(nameof(IsChecked));
               Validate();

               FirePropertyChanged(nameof(IsHidden));
            }
         }
      }

      /// <summary>
      /// Changes only the field and raises the IsChecked and IsHidden notices. Unlike the IsHidden
      /// setter, it informs no parent and runs no validation, and an unchanged value raises
      /// nothing.
      /// </summary>
      public void SetIsHidden(bool isHidden)
      {
         if (_isHidden == isHidden)
         {
            return;
         }
         _isHidden = isHidden;
         FirePropertyChanged(nameof(IsChecked));
         FirePropertyChanged(nameof(IsHidden));
      }

      /// <summary>
      /// This method and the two helpers below do nothing when the parent is missing or is not a
      /// stereotype view model.
      /// </summary>
      private void UpdateStereoTypeAccessKind()
      {
         if (!(ParentViewModel is FunctionalScopeConfigurationStereoTypeViewModel stereoTypeVm))
         {
            return;
         }

         stereoTypeVm.UpdateLeastRequiredAccessKind(RequiredAccessKind);
      }

      private void UpdateIsHiddenOfSubStereoTypes(bool newValue)
      {
         if (!(ParentViewModel is FunctionalScopeConfigurationStereoTypeViewModel stereoTypeVm))
         {
            return;
         }

         stereoTypeVm.UpdateCommandIsHiddenOfSubStereoTypes(this, newValue);
      }

      private void UpdateIsParentAccessKindOverridden(bool isHidden)
      {
         if (!(ParentViewModel is FunctionalScopeConfigurationStereoTypeViewModel stereoTypeVm))
         {
            return;
         }

         stereoTypeVm.UpdateIsParentAccessKindOverridden(this, isHidden);
      }

      #endregion

      #endregion

      #region Protected Methods

      private void ValidateFullName()
      {
         string errorMessage = null;
         SetValidationError(nameof(FullName), errorMessage);
      }

      private void ValidateContextMenuGroup()
      {
         string errorMessage = null;
         SetValidationError(nameof(ContextMenuGroup), errorMessage);
      }

      private void ValidateContextMenuWeight()
      {
         string errorMessage = null;
         SetValidationError(nameof(ContextMenuWeight), errorMessage);
      }

      private void ValidateIsHidden()
      {
         string errorMessage = null;
         SetValidationError(nameof(IsHidden), errorMessage);
      }

      private void ValidateIsChecked()
      {
         string errorMessage = null;
         SetValidationError(nameof(IsChecked), errorMessage);
      }

      private void ValidateAccessKind()
      {
         string errorMessage = null;
         SetValidationError(nameof(AccessKind), errorMessage);
      }

      private void ValidateRequiredAccessKind()
      {
         string errorMessage = null;
         SetValidationError(nameof(RequiredAccessKind), errorMessage);
      }

      private void ValidateSubElementsSortCriteria()
      {
         string errorMessage = null;
         SetValidationError(nameof(SubElementsSortCriteria), errorMessage);
      }

      private void ValidateOriginalOwnerStereoType()
      {
         string errorMessage = null;
         SetValidationError(nameof(OriginalOwnerStereoType), errorMessage);
      }

      private void ValidateOriginalOwnerStereoTypeId()
      {
         string errorMessage = null;
         SetValidationError(nameof(OriginalOwnerStereoTypeId), errorMessage);
      }

      private void ValidateDisplayName()
      {
         string errorMessage = null;
         SetValidationError(nameof(DisplayName), errorMessage);
      }

      /// <summary>
      /// Writes five backing fields directly, with no notices and no validation, so observers of
      /// those properties are not told about the new values.
      /// </summary>
      public void InitProperties(AccessKind requiredAccessKind, string fullName, string displayName, string contextMenuGroup, long contextMenuGroupWeight)
      {
         _requiredAccessKind = requiredAccessKind;
         _fullName = fullName;
         _displayName = displayName;
         _contextMenuGroup = contextMenuGroup;
         _contextMenuWeight = contextMenuGroupWeight;
      }

      /// <summary>
      /// Sets the owner and its id together without notices; a null owner clears the id.
      /// </summary>
      public void SetOriginalOwnerStereoType(FunctionalScopeConfigurationStereoTypeViewModel originalOwnerStereoType)
      {
         _originalOwnerStereoType = originalOwnerStereoType;
         _originalOwnerStereoTypeId = originalOwnerStereoType?.StereoTypeId;
      }

      /// <summary>
      /// The guards leave this command untouched for a null other, a different FullName, a hidden
      /// other or an already visible self. The result works like a logical OR of visibility: hidden
      /// plus visible gives visible, and hidden plus hidden stays hidden. The field is written
      /// directly, so no parent updates or validation run.
      /// </summary>
      internal void MergeIsHiddenCommand(FunctionalScopeConfigurationCommandViewModel otherCommand)
      {
         if (otherCommand is null)
         {
            return;
         }
         if (FullName != otherCommand.FullName)
         {
            return;
         }
         if (otherCommand.IsHidden)
         {
            return;
         }
         if (!IsHidden)
         {
            return;
         }

         _isHidden = false;
         FirePropertyChanged(nameof(IsHidden));
         FirePropertyChanged(nameof(IsAvailableForParentStereoTypeAccessKind));
         FirePropertyChanged(nameof(IsChecked));
      }

      #endregion

      #region Fields

      private string _displayName;
      private AccessKind _requiredAccessKind;
      private FunctionalScopeConfigurationStereoTypeViewModel _originalOwnerStereoType;
      private EntityId _originalOwnerStereoTypeId;
      private string _fullName;
      private string _contextMenuGroup;
      private long _contextMenuWeight;
      private bool _isHidden;
      /// <summary>
      /// Created once and never replaced, so references to SubElements keep the same list instance.
      /// </summary>
      private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
      private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

      #endregion
   }
}
