/*
 * Models one stereotype node in an editable tree of functional access rights. Each node holds an
 * AccessKind flag set, a list of command rows and a list of child stereotypes, and exposes a
 * derived check state, localized text and aggregates for binding. Rights flow downward:
 * SetFunctionScopeAccessKind revises a value, updates this node's commands, then writes the same
 * value into every child that is neither overridden nor a root, recursing through the tree. A
 * child stops inheriting once IsParentAccessKindOverridden is set, and clearing that flag copies
 * the parent's rights, creation flag and command hidden states back. AccumulatedAccessKind and
 * UnitedAccessKind fold the subtree with AND and OR, and observers registered in the constructor
 * re-raise child changes upward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Ties this view model to FunctionalScopeConfigurationStereoTypeViewData; CopyFromViewData and
    /// CopyToViewData cast the view data to that type.
    /// </summary>
    [ViewModel(typeof(FunctionalScopeConfigurationStereoTypeViewData))]
    public class FunctionalScopeConfigurationStereoTypeViewModel : ValidatingViewModel
    {
        //#begin [code] publics.FunctionalScopeConfigurationStereoTypeViewModel
        /// <summary>
        /// Возвращает наименование стереотипа.
        /// </summary>
        public string Name => StereoTypeName;

        /// <summary>
        /// Полное имя для фильтрации (Фильтр по принадлежности к данному свойству осуществляется в представлении)
        /// </summary>
        public string FilterName
        {
            get
            {
                // Builds a space-separated path of names. The parent's FilterName already contains
                // its own ancestors, so a parent named "A" and this node named "B" give "A B".
                // Without a stereotype parent the result is just StereoTypeName.
                var name = StereoTypeName;
                var viewModel = GetParentViewModel<FunctionalScopeConfigurationStereoTypeViewModel>();
                if (viewModel != null)
                {
                    name = string.Join(" ", viewModel.FilterName, name);
                }

                return name;
            }
        }
        //#end publics.FunctionalScopeConfigurationStereoTypeViewModel


        /// <summary>
        /// Является ли элемент выбранным
        /// </summary>
        //#begin [header] IsChecked.FunctionalScopeConfigurationStereoTypeViewModel
        public bool? IsChecked
        {
            get
            {
                // With no command rows the state is the stored _isChecked. Otherwise it is derived
                // from the commands alone, and sub-stereotypes play no part here.
                if (!_genericCommandViews.Any()) return _isChecked;

                // Tri-state result: all commands checked gives true, none checked gives false, and
                // any mix gives null.
                if (_genericCommandViews.All(cmd => cmd.IsChecked)) return true;
                if (_genericCommandViews.All(cmd => !cmd.IsChecked)) return false;
                return null;
            }
            set
            {
                // Null is treated as false, so assigning never leaves a mixed state behind.
                var boolValue = value == true;
                // Stored even when commands exist, so the value still counts if every command is
                // later removed.
                _isChecked = boolValue;

                foreach (var cmd in _genericCommandViews)
                {
                    cmd.IsChecked = boolValue;
                }

                // IsCheckedRecursive also reads the commands, so it is raised together with
                // IsChecked.
                FirePropertyChanged(nameof(IsCheckedRecursive));
                FirePropertyChanged();
            }
        }
        //#end IsChecked.FunctionalScopeConfigurationStereoTypeViewModel

        /// <summary>
        /// Является ли элемент выбранным рекурсивно
        /// </summary>
        //#begin [header] IsCheckedRecursive.FunctionalScopeConfigurationStereoTypeViewModel
        public bool? IsCheckedRecursive
        {
            get
            {
                // A leaf with neither commands nor sub-stereotypes falls back to _isChecked.
                if (!_genericCommandViews.Any() && !_subStereoTypes.Any()) return _isChecked;

                // All() on an empty sequence is true. A node without commands is therefore judged
                // by its sub-stereotypes only, and a node without sub-stereotypes by its commands
                // only. Sub-stereotypes are compared through IsChecked, which reflects only their
                // own commands, not their deeper subtree. Example: all commands checked plus one
                // sub-stereotype whose IsChecked is false gives null.
                var allCmdSelected = _genericCommandViews.All(cmd => cmd.IsChecked);
                if (allCmdSelected && _subStereoTypes.All(st => st.IsChecked == true)) return true;

                var allCmdNonSelected = _genericCommandViews.All(cmd => !cmd.IsChecked);
                if (allCmdNonSelected && _subStereoTypes.All(st => st.IsChecked == false)) return false;

                return null;
            }
            set
            {
                // Same null-to-false rule as IsChecked.
                var boolValue = value == true;
                _isChecked = boolValue;

                foreach (var cmd in _genericCommandViews)
                {
                    cmd.IsChecked = boolValue;
                }

                // Reaches one level only. Each non-overridden sub-stereotype gets IsChecked, which
                // sets that child's commands but does not descend into its own sub-stereotypes.
                // Overridden sub-stereotypes keep their state.
                foreach (var subStereoType in _subStereoTypes)
                {
                    if (!subStereoType.IsParentAccessKindOverridden)
                    {
                        subStereoType.IsChecked = boolValue;
                    }
                }

                FirePropertyChanged(nameof(IsChecked));
                FirePropertyChanged();
            }
        }
        //#end IsCheckedRecursive.FunctionalScopeConfigurationStereoTypeViewModel

        public AccessKind AccessKind
        {
            get { return FunctionScopeAccessKind; }
            set
            {
                // Passes the current value as the old one so command rows can be hidden or
                // revealed against the change. revealInheritingCommands is true, so inheriting
                // descendants may have commands revealed as well as hidden.
                SetFunctionScopeAccessKind(value, AccessKind, true);
                // Если задание прав вручную то запретить смену родителем                
                IsParentAccessKindOverridden = true;
            }
        }

        //#begin [code] publics.FunctionalScopeConfigurationStereoTypeViewModel
        /// <summary>
        /// Локализованное значение перечисления AccessKind для отображения во внешнем интерфейсе
        /// </summary>
        public string LocalizedAccessKind
        {
            get
            {
                // Keeps every enum member whose bits are all present in the current rights
                // according to HasFlag, so a composite member is listed whenever all of its bits
                // are set. None is dropped explicitly.
                var flags = ((AccessKind[])Enum.GetValues(typeof(AccessKind)))
                    .Where(value => FunctionScopeAccessKind.HasFlag(value))
                    .Except(new[] { AccessKind.None })
                    .ToArray();

                // Each member is localized through the key "AccessKind_" plus its member name, and
                // the texts are joined with "|". For example, Read and List give the texts for
                // "AccessKind_Read" and "AccessKind_List" separated by a bar.
                return string.Join("|", flags.Select(flag => LocalizationService.Localize($"AccessKind_{flag}")));
            }
        }
        //#end publics.FunctionalScopeConfigurationStereoTypeViewModel

        #region GenericCommandViews

        /// <summary>
        /// Генерический связанные команды
        /// </summary>
        public ReadOnlyObservableCollection<FunctionalScopeConfigurationCommandViewModel> GenericCommandViews { get; private set; }
        //#begin [header] GenericCommandViews.FunctionalScopeConfigurationStereoTypeViewModel
        /// <summary>
        /// Создает новый или возвращает ссылку на существующий объект связанный по генерическому навигационному свойству
        /// </summary>
        public FunctionalScopeConfigurationCommandViewModel CreateItemInGenericCommandViews(bool localInitialization)
        {
            FunctionalScopeConfigurationCommandViewModel item;
            // With local initialization the row is built here and initialized with this node's
            // EntityId and this node as parent. Otherwise ViewModelService creates it for this
            // parent.
            if (localInitialization)
            {
                item = new FunctionalScopeConfigurationCommandViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<FunctionalScopeConfigurationCommandViewModel>(this, 0);
            }

            // This method leaves the implicit selection row untouched.
            // CreateItemInGenericCommandViewsAndUpdateSelectionView is the variant that keeps that
            // row in step.
            _genericCommandViews.Add(this, item);

            return item;
        }

        /// <summary>
        /// Creating the first command through this variant makes the implicit selection row appear
        /// in SubElements.
        /// </summary>
        public FunctionalScopeConfigurationCommandViewModel CreateItemInGenericCommandViewsAndUpdateSelectionView(bool localInitialization)
        {
            var item = CreateItemInGenericCommandViews(localInitialization);

            UpdateSelectionViewModelPresence();

            return item;
        }

        public void RemoveItemFromGenericCommandViews(FunctionalScopeConfigurationCommandViewModel item)
        {
            _genericCommandViews.Remove(item);
        }

        /// <summary>
        /// Replaces the whole list. Each item is re-parented to this node before it is added, and
        /// the selection row is synced once at the end.
        /// </summary>
        public void SetGenericCommandViews(IEnumerable<FunctionalScopeConfigurationCommandViewModel> items)
        {
            _genericCommandViews.Clear();
            foreach (var item in items)
            {
                item.SetParentViewModel(this);
                _genericCommandViews.Add(item);
            }

            UpdateSelectionViewModelPresence();
        }

        /// <summary>
        /// Keeps _implicitSelectionViewModel in its list exactly while at least one command exists.
        /// The Contains checks make repeated calls leave the list unchanged and prevent a second
        /// copy. Because that list is part of SubElements, the row comes and goes in the tree
        /// together with the commands.
        /// </summary>
        private void UpdateSelectionViewModelPresence()
        {
            if (_genericCommandViews.Any() && !_implicitSelectionViewModels.Contains(_implicitSelectionViewModel))
            {
                _implicitSelectionViewModels.Add(_implicitSelectionViewModel);
            }
            else if (!_genericCommandViews.Any() && _implicitSelectionViewModels.Contains(_implicitSelectionViewModel))
            {
                _implicitSelectionViewModels.Remove(_implicitSelectionViewModel);
            }
        }
        //#end GenericCommandViews.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion
        
        #region FunctionScopeAccessKind
        private readonly ViewModelCollection<FunctionalScopeConfigurationCommandViewModel> _genericCommandViews = new ViewModelCollection<FunctionalScopeConfigurationCommandViewModel>();

        /// <summary>
        /// Функциональные права доступа в Scope для данной позиции
        /// </summary>
        //#begin [header] FunctionScopeAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        public AccessKind FunctionScopeAccessKind
        {
            get
            {
                return _functionScopeAccessKind;
            }
            set
            {
                // Equal values are ignored, so assigning the same rights does not revise,
                // propagate, validate or notify.
                if (_functionScopeAccessKind != value)
                {
                    // The raw value is stored first and then overwritten by the revised one inside
                    // SetFunctionScopeAccessKind. The old value is kept so that command rows can
                    // be compared against it.
                    var oldStereoTypeAccessKind = _functionScopeAccessKind;                    
                    _functionScopeAccessKind = value;

                    // revealInheritingCommands is false. This node's commands are still both
                    // hidden and revealed, but inheriting descendants may only have commands
                    // hidden.
                    SetFunctionScopeAccessKind(value, oldStereoTypeAccessKind, false);

                    // Validation and this property's own notification come after propagation, so
                    // listeners see the final revised value.
                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end FunctionScopeAccessKind.FunctionalScopeConfigurationStereoTypeViewModel

        #region SetFunctionScopeAccessKind

        /// <summary>
        /// Устанавливает право доступа для данного объекта
        /// </summary>
        //#begin [header] SetFunctionScopeAccessKind(AccessKind,AccessKind,bool).FunctionalScopeConfigurationStereoTypeViewModel
        private void SetFunctionScopeAccessKind(AccessKind value, AccessKind oldValue, bool revealInheritingCommands)
        {           
            // Writes the field directly rather than through the FunctionScopeAccessKind setter.
            // This avoids its equality check and validation, and keeps it from calling back into
            // this method.
            _functionScopeAccessKind = ReviseAccessKind(value);

            // Команды всегда можно спрятать, но открыть можно только в том случае если выбранного типа доступа не хватает хотя бы одной из них.
            UpdateChildCommandsAvailability(oldValue, _functionScopeAccessKind);

            // Propagation uses the revised value and runs only after this node's own commands have
            // been updated.
            SetInheritingSubStereoTypesAccessKind(_functionScopeAccessKind, revealInheritingCommands);
            
            // Every property derived from the rights is re-raised. This includes
            // AccumulatedAccessKind and UnitedAccessKind, which a parent's constructor observers
            // listen for on its sub-stereotypes.
            FirePropertyChanged(nameof(AccessKind));
            FirePropertyChanged(nameof(LocalizedAccessKind));
            FirePropertyChanged(nameof(AccumulatedAccessKind));
            FirePropertyChanged(nameof(UnitedAccessKind));
            FirePropertyChanged(nameof(HasAllAccessKind));

            FirePropertyChanged(nameof(FunctionScopeAccessKind));
        }

        /// <summary>
        /// Скорректировать полученный тип доступа по правилам 
        /// </summary>
        private AccessKind ReviseAccessKind(AccessKind value)
        {
            // Rules: None and NotDefined become Search, and Search survives only as the sole flag.
            // Example: Read|List|Search becomes Read|List, Search stays Search, and None becomes
            // Search.
            var revisedValue = value;
            if (revisedValue == AccessKind.None || revisedValue == AccessKind.NotDefined) revisedValue = AccessKind.Search;
            if (value != AccessKind.None && revisedValue != AccessKind.Search)
            {
                revisedValue = revisedValue & ~AccessKind.Search;
            }

            return revisedValue;
        }

        /// <summary>
        /// Each command decides for itself. HideIfNecessary is called before RevealIfPossible, and
        /// both receive this stereotype's old and new rights.
        /// </summary>
        private void UpdateChildCommandsAvailability(AccessKind oldStereoTypeAccessKind, AccessKind newStereoTypeAccessKind)
        {
            foreach (var cmd in _genericCommandViews)
            {
                cmd.HideIfNecessary(oldStereoTypeAccessKind, newStereoTypeAccessKind);
                cmd.RevealIfPossible(oldStereoTypeAccessKind, newStereoTypeAccessKind);
            }
        }

        /// <summary>
        /// Hide-only variant used when propagating without reveal, so a descendant's hidden
        /// commands stay hidden.
        /// </summary>
        private void HideChildCommandsIfNecessary(AccessKind oldStereoTypeAccessKind, AccessKind newStereoTypeAccessKind)
        {
            foreach (var cmd in _genericCommandViews)
            {
                cmd.HideIfNecessary(oldStereoTypeAccessKind, newStereoTypeAccessKind);
            }
        }

        /// <summary>
        /// Применяет к дочерним элементам все наследуемые свойства
        /// </summary>
        /// <param name="accessKind"></param>
        private void SetInheritingSubStereoTypesAccessKind(AccessKind accessKind, bool revealCommands)
        {
            // The value is revised again before it is stored in the children.
            var revisedValue = ReviseAccessKind(accessKind);
            // Overridden children are skipped, and so is their whole subtree, because recursion
            // continues only through children that received the value. Root stereotypes block
            // inheritance in the same way.
            var children = _subStereoTypes
                .Where(stereo => !stereo.IsParentAccessKindOverridden 
                                 // Корневым категориям доступ от родителя не передается
                                 && !stereo.IsRootStereoType);
            
            // Each child's fields are written directly, bypassing its setters, so no validation
            // runs and its IsParentAccessKindOverridden stays as it is. The notifications raised
            // afterwards take the place of the setters' notifications. The creation flag is copied
            // from this node's field, not from an argument.
            foreach (var child in children)
            {
                // Собираем старый тип доступа
                var oldStereoTypeAccessKind = child._functionScopeAccessKind;
                // Задаем новый тот же что и у родительского, переданного в функцию
                child._functionScopeAccessKind = revisedValue;
                // Также обновляем доступность создания элементов для дочерних категорий
                child._stereotypeIsAvailableForCreatingElements = _stereotypeIsAvailableForCreatingElements;

                // With revealCommands the child's commands may be hidden or revealed against the
                // change. Without it they can only be hidden.
                if (revealCommands)
                {
                    child.UpdateChildCommandsAvailability(oldStereoTypeAccessKind, revisedValue);
                }
                else
                {
                    child.HideChildCommandsIfNecessary(oldStereoTypeAccessKind, revisedValue);
                }

                child.FirePropertyChanged(nameof(AccessKind));
                child.FirePropertyChanged(nameof(LocalizedAccessKind));
                child.FirePropertyChanged(nameof(AccumulatedAccessKind));
                child.FirePropertyChanged(nameof(UnitedAccessKind));
                child.FirePropertyChanged(nameof(HasAllAccessKind));
                child.FirePropertyChanged(nameof(FunctionScopeAccessKind));
                // Unlike on this node, StereotypeIsAvailableForCreatingElements is also raised on
                // the child, because its field was copied above.
                child.FirePropertyChanged(nameof(StereotypeIsAvailableForCreatingElements));

                //Рекурсивно аналогично обходим его дерево        
                child.SetInheritingSubStereoTypesAccessKind(accessKind, revealCommands);
            }
        }

        /// <summary>
        /// Удаляет флаги, для которых не установлены требуемые ими флаги
        /// </summary>
        /// <param name="accessKind">Доступ</param>
        private AccessKind EnsureAccessKindIsValidByRemoving(AccessKind accessKind)
        {
            // Removes flags whose prerequisites are missing: List needs Read, and each of Write,
            // Create, Delete and ChangeState needs both Read and List.
            var revisedAccessKind = accessKind;
            // List is checked first, so a missing Read removes List and then the write-type flags
            // too. Example: List|Write without Read loses List, and then loses Write because both
            // prerequisites are gone.
            if (revisedAccessKind.HasFlag(AccessKind.List) && !revisedAccessKind.HasFlag(AccessKind.Read))
            {
                revisedAccessKind = revisedAccessKind & ~AccessKind.List;
            }
            
            if (revisedAccessKind.HasFlag(AccessKind.Write) || revisedAccessKind.HasFlag(AccessKind.Create)
                || revisedAccessKind.HasFlag(AccessKind.Delete) || revisedAccessKind.HasFlag(AccessKind.ChangeState))
            {
                // All four write-type flags are removed together, even if only one of them is
                // present. Example: Read|Write|Delete without List becomes Read.
                if (!revisedAccessKind.HasFlag(AccessKind.Read) || !revisedAccessKind.HasFlag(AccessKind.List))
                {
                    revisedAccessKind = revisedAccessKind & ~AccessKind.Write & ~AccessKind.Create
                        & ~AccessKind.Delete & ~AccessKind.ChangeState;
                }
            }

            return revisedAccessKind;
        }

        /// <summary>
        /// Добавляет флаги, которые требуются установленными флагами
        /// </summary>
        /// <param name="accessKind">Доступ</param>
        private AccessKind EnsureAccessKindIsValidByAdding(AccessKind accessKind)
        {
            // Mirror of the removing rule: instead of dropping dependent flags, it adds their
            // prerequisites, and any such flag also removes Search. Example: Write|Search becomes
            // Write|Read|List, and List alone becomes List|Read.
            var revisedAccessKind = accessKind;
            if (revisedAccessKind.HasFlag(AccessKind.List))
            {
                revisedAccessKind = revisedAccessKind & ~AccessKind.Search;
                revisedAccessKind = revisedAccessKind | AccessKind.Read;
            }
            
            if (revisedAccessKind.HasFlag(AccessKind.Write) || revisedAccessKind.HasFlag(AccessKind.Create)
                || revisedAccessKind.HasFlag(AccessKind.Delete) || revisedAccessKind.HasFlag(AccessKind.ChangeState))
            {
                revisedAccessKind = revisedAccessKind & ~AccessKind.Search;
                revisedAccessKind = revisedAccessKind | AccessKind.Read;
                revisedAccessKind = revisedAccessKind | AccessKind.List;
            }

            return revisedAccessKind;
        }
        #endregion

        #endregion

        #region IsParentAccessKindOverridden

        /// <summary>
        /// Признак того, что права доступа данного объекта переопределены относительно родительского стереотипа
        /// </summary>
        //#begin [header] IsParentAccessKindOverridden.FunctionalScopeConfigurationStereoTypeViewModel
        public bool IsParentAccessKindOverridden
        {
            get
            {
                return _isParentAccessKindOverridden;
            }
            set
            {
                // Only a real change does anything, and only the change to false does more than
                // validate and notify.
                if (_isParentAccessKindOverridden != value)
                {
                    var old = _isParentAccessKindOverridden;
                    _isParentAccessKindOverridden = value;

                    // Clearing the override pulls the parent's state back in. Setting it leaves
                    // the current values as they are.
                    if (!value)
                    {
                        InheritParentStereoTypeConfiguration();
                    }                        

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void InheritParentStereoTypeConfiguration()
        {
            // Without a stereotype parent nothing is copied and the node keeps its own state.
            var parent = ParentViewModel as FunctionalScopeConfigurationStereoTypeViewModel;
            if (parent == null)
                return;

            // Values are copied through the property setters, so when they change they propagate
            // further to this node's own inheriting children. After the copy the creation flag
            // equals the parent's, so its setter does not set the override again.
            StereotypeIsAvailableForCreatingElements = parent.StereotypeIsAvailableForCreatingElements;
            FunctionScopeAccessKind = parent.FunctionScopeAccessKind;

            foreach (var command in this.GenericCommandViews)
            {
                // Commands are matched to the parent's by FullName. A command without a
                // counterpart in the parent keeps its hidden state.
                var parentCommand = parent.GenericCommandViews
                    .FirstOrDefault(cmd => cmd.FullName == command.FullName);
                if (parentCommand != null)
                {
                    command.IsHidden = parentCommand.IsHidden;
                }                
            }
        }

        //#end IsParentAccessKindOverridden.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeName

        /// <summary>
        /// Наименование стереотипа
        /// </summary>
        //#begin [header] StereoTypeName.FunctionalScopeConfigurationStereoTypeViewModel
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                // Notifies only on change. The setter is internal, and CopyFromViewData is where
                // this file assigns it.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged();
                }
            }
        }
        //#end StereoTypeName.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeObjectiFType

        /// <summary>
        /// Объектифовский тип (строка для отображения в UI)
        /// </summary>
        //#begin [header] StereoTypeObjectiFType.FunctionalScopeConfigurationStereoTypeViewModel
        public string StereoTypeObjectiFType
        {
            get
            {
                return _stereoTypeObjectiFType;
            }
            internal set
            {
                // Same change-only pattern as StereoTypeName, also assigned from CopyFromViewData.
                if (_stereoTypeObjectiFType != value)
                {
                    _stereoTypeObjectiFType = value;

                    FirePropertyChanged();
                }
            }
        }
        //#end StereoTypeObjectiFType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeId

        /// <summary>
        /// Id стереотипа
        /// </summary>
        //#begin [header] StereoTypeId.FunctionalScopeConfigurationStereoTypeViewModel
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }            
            set
            {
                // Validation runs on every assignment, but notification happens only when the id
                // changes without regard to version. A null id replaced by a non-null one also
                // notifies, while a version-only change stays silent.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged();
            }
        }
        //#end StereoTypeId.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeHierarchy

        /// <summary>
        /// Иерархия стереотипов всех наследующихся вплоть и текущего стереотипа
        /// </summary>
        //#begin [header] StereoTypeHierarchy.FunctionalScopeConfigurationStereoTypeViewModel
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Change-only; validates and then notifies.
                if (_stereoTypeHierarchy != value)
                {
                    var old = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end StereoTypeHierarchy.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region SubStereoTypes

        /// <summary>
        /// Дочерние наследующиеся стереотипы для зарегистрированного в Scope стереотипа
        /// </summary>
        private readonly ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel> _subStereoTypes = new ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel>();

        /// <summary>
        /// Read-only view over _subStereoTypes, created in the constructor. All changes go through
        /// the private collection.
        /// </summary>
        public ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel> SubStereoTypes { get; private set; }

        /// <summary>
        /// Создает новый или возвращает ссылку на существующий объект связанный по navigationalProperty
        /// </summary>
        //#begin [header] SubStereoTypes(bool).FunctionalScopeConfigurationStereoTypeViewModel
        public FunctionalScopeConfigurationStereoTypeViewModel CreateItemInSubStereoTypes(bool localInitialization)
        {
            FunctionalScopeConfigurationStereoTypeViewModel item;
            // Same creation pattern as CreateItemInGenericCommandViews, with the new child
            // stereotype parented to this node. No rights are copied into it here.
            if (localInitialization)
            {
                item = new FunctionalScopeConfigurationStereoTypeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<FunctionalScopeConfigurationStereoTypeViewModel>(this, 0);
            }

            _subStereoTypes.Add(this, item);

            return item;
        }        
        
        /// <summary>
        /// Удаляет элемент из коллекции по генерическиму навигационному свойству. 
        /// </summary>
        //#begin [header] RemoveItemFromSubStereoTypes.FunctionalScopeConfigurationStereoTypeViewModel
        public void RemoveItemFromSubStereoTypes(FunctionalScopeConfigurationStereoTypeViewModel item)
        {
            // Only detaches the item from the collection.
            _subStereoTypes.Remove(item);
        }
        //#end RemoveItemFromSubStereoTypes.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsRootStereoType

        /// <summary>
        /// Является ли стереотип корневым в иерархии стереотипов
        /// </summary>
        //#begin [header] IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        public bool IsRootStereoType
        {
            get
            {
                return _isRootStereoType;
            }
            set
            {
                // Root status is read by SetInheritingSubStereoTypesAccessKind, which never pushes
                // a parent's rights into a root or, through it, into the root's subtree.
                if (_isRootStereoType != value)
                {
                    var old = _isRootStereoType;
                    _isRootStereoType = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel

        #endregion

        #region IsForbiddenStereoType

        /// <summary>
        /// Является ли стереотип запрещенным при вызове операции доступа к Scope
        /// </summary>
        //#begin [header] IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        public bool IsForbiddenStereoType
        {
            get
            {
                return _isForbiddenStereoType;
            }
            set
            {
                // Read by UpdateIsParentAccessKindOverridden: a child of a forbidden parent is not
                // marked overridden because of command hiding.
                if (_isForbiddenStereoType != value)
                {
                    var old = _isForbiddenStereoType;
                    _isForbiddenStereoType = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region Position

        /// <summary>
        /// Позиция в системе
        /// </summary>
        //#begin [properties] Position.FunctionalScopeConfigurationStereoTypeViewModel
        public long Position
        {
            get
            {
                // Always long.MaxValue, whatever the node's state.
                return long.MaxValue;
            }
        }
        //#end Position.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region AccumulatedAccessKind

        /// <summary>
        /// Накопленный тип доступа, используется для вывода в UI.
        /// </summary>
        //#begin [header] AccumulatedAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        public AccessKind AccumulatedAccessKind => 
            SubStereoTypes.Aggregate(FunctionScopeAccessKind, (acc, cur) => acc & cur.AccumulatedAccessKind);

        /// <summary>
        /// Обновляет накопленный доступ к Scope для текущего стереотипа
        /// </summary>
        /// <param name="updatingFlag">Обновляемый флаг</param>
        /// <param name="newValue">Новое значение флага (разрешить/запретить)</param>
        internal void UpdateAccumulatedAccessKind(AccessKind updatingFlag, AccessKind newValue)
        {
            // Sets or clears a single flag on this node, then recursively on every sub-stereotype,
            // overridden or not. The flag is set only when newValue contains all of its bits.
            // Example: starting from Read|List|Write, clearing List gives Read|Write, and the
            // removing rule then drops Write for lack of List, leaving Read.
            var old = FunctionScopeAccessKind;
            var newValue1 = FunctionScopeAccessKind;
            if ((newValue & updatingFlag) == updatingFlag)
                newValue1 = newValue1 | updatingFlag;
            else
                newValue1 = newValue1 & ~updatingFlag;

            newValue1 = EnsureAccessKindIsValidByRemoving(newValue1);

            // Applied with reveal enabled. ReviseAccessKind still runs inside, so setting Read on
            // a node holding only Search ends at Read.
            SetFunctionScopeAccessKind(newValue1, old, true);

            // Inheriting children already received the value through propagation, so repeating the
            // flag change on them gives the same result. The recursion also applies the change to
            // overridden children's own rights.
            foreach (var subStereo in SubStereoTypes)
            {
                subStereo.UpdateAccumulatedAccessKind(updatingFlag, newValue);
            }           

            // AccumulatedAccessKind ANDs this node's rights with every descendant's and
            // UnitedAccessKind ORs them. For example, Read|List here and Read in the only child
            // give Read and Read|List.
            FirePropertyChanged(nameof(UnitedAccessKind));
            FirePropertyChanged(nameof(AccumulatedAccessKind));
        }
        //#end AccumulatedAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region UnitedAccessKind

        /// <summary>
        /// Объединенный тип доступа
        /// </summary>
        //#begin [header] UnitedAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        public AccessKind UnitedAccessKind => 
            SubStereoTypes.Aggregate(FunctionScopeAccessKind, (acc, cur) => acc | cur.UnitedAccessKind);

        /// <summary>
        /// Обновляет объединенный доступ к Scope для текущего стереотипа
        /// </summary>
        internal void UpdateUnitedAccessKind(AccessKind newValue)
        {            
            // Intersects this node's rights with newValue, so it can only remove flags, then
            // recurses into every sub-stereotype. Example: Read|List|Write intersected with
            // Read|Write gives Read|Write, which the removing rule reduces to Read.
            var old = FunctionScopeAccessKind;
            var newValue1 = FunctionScopeAccessKind;
            newValue1 &= newValue;

            newValue1 = EnsureAccessKindIsValidByRemoving(newValue1);

            // Reveal is disabled, so inheriting descendants can only have commands hidden. This
            // node's own commands are still updated both ways.
            SetFunctionScopeAccessKind(newValue1, old, false);

            foreach (var subStereo in SubStereoTypes)
            {
                subStereo.UpdateUnitedAccessKind(newValue);
            }
            
            FirePropertyChanged(nameof(AccumulatedAccessKind));
            FirePropertyChanged(nameof(UnitedAccessKind));
        }
        //#end UnitedAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region HasAllAccessKind

        /// <summary>
        /// Есть ли все типы доступа
        /// </summary>
        //#begin [header] HasAllAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        public bool HasAllAccessKind
        {
            get
            {
                // True only when the rights equal All exactly. Any other combination gives false.
                return FunctionScopeAccessKind == AccessKind.All;
            }
            set
            {
                // Unchecking does not restore the earlier rights; it drops to Search.
                var newAccessKind = value ? AccessKind.All : AccessKind.Search;
                SetFunctionScopeAccessKind(newAccessKind, FunctionScopeAccessKind, true);
                // Unlike the AccessKind setter, this marks the node overridden only when the
                // result differs from the parent's rights. Checking the box to match the parent
                // therefore keeps the node inheriting.
                var parentStereoViewModel = GetParentViewModel<FunctionalScopeConfigurationStereoTypeViewModel>();
                if ((parentStereoViewModel != null) && (FunctionScopeAccessKind != parentStereoViewModel.FunctionScopeAccessKind))
                {
                    IsParentAccessKindOverridden = true;
                }
            }
        }
        //#end HasAllAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region Constructor

        public FunctionalScopeConfigurationStereoTypeViewModel()
        {
            // The read-only views must exist before InitSubElements, which adds them to the
            // composite list.
            SubStereoTypes = new ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel>(_subStereoTypes);
            GenericCommandViews = new ReadOnlyObservableCollection<FunctionalScopeConfigurationCommandViewModel>(_genericCommandViews);

            // The creation-availability row and the implicit selection row are single instances
            // created once. Their lists start empty and only ever receive that one instance.
            _availableForCreatingElementsViewModel = new FunctionalScopeConfigurationAvailableForCreatingElementsViewModel(this);
            _availableForCreatingElementsViewModels = new ObservableCollection<FunctionalScopeConfigurationAvailableForCreatingElementsViewModel>();
            _implicitSelectionViewModel = new FunctionalScopeConfigurationSelectionViewModel(this);
            _implicitSelectionViewModels = new ObservableCollection<FunctionalScopeConfigurationSelectionViewModel>();

            InitSubElements();

            // Re-raises IsChecked and IsCheckedRecursive when a command's IsChecked changes, since
            // both are derived from the commands.
            _genericCommandViews.Observe(this, () =>
            {
                FirePropertyChanged(nameof(IsChecked));
                FirePropertyChanged(nameof(IsCheckedRecursive));
            }, new[] { nameof(IsChecked) });

            // A sub-stereotype's IsChecked affects only IsCheckedRecursive here, but both
            // properties are re-raised.
            _subStereoTypes.Observe(this, () =>
            {
                FirePropertyChanged(nameof(IsChecked));
                FirePropertyChanged(nameof(IsCheckedRecursive));
            }, new[] { nameof(IsChecked) });

            // Together with the next observer, this bubbles aggregate changes upward: a child
            // re-raising AccumulatedAccessKind or UnitedAccessKind makes this node re-raise its
            // own, and so on up the tree.
            _subStereoTypes.Observe(this, () =>
            {
                FirePropertyChanged(nameof(AccumulatedAccessKind));
            }, new[] { nameof(AccumulatedAccessKind) });

            _subStereoTypes.Observe(this, () =>
            {
                FirePropertyChanged(nameof(UnitedAccessKind));
            }, new[] { nameof(UnitedAccessKind) });
        }

        #endregion
        
        #region SubElements

        //#begin [header] SubElements.FunctionalScopeConfigurationStereoTypeViewModel
        /// <summary>
        /// Элемент выбора доступности создания элементов (для отображения в представлении)
        /// </summary>
        private readonly FunctionalScopeConfigurationAvailableForCreatingElementsViewModel _availableForCreatingElementsViewModel;

        /// <summary>
        /// Holds either nothing or _availableForCreatingElementsViewModel, as decided by
        /// UpdateIsAvailableForCreatingElementsViewModel.
        /// </summary>
        private readonly ObservableCollection<FunctionalScopeConfigurationAvailableForCreatingElementsViewModel> _availableForCreatingElementsViewModels;

        /// <summary>
        /// Элемент неявного выбора команд (для отображения в представлении)
        /// </summary>
        private readonly FunctionalScopeConfigurationSelectionViewModel _implicitSelectionViewModel;

        /// <summary>
        /// Holds either nothing or _implicitSelectionViewModel, as decided by
        /// UpdateSelectionViewModelPresence.
        /// </summary>
        private readonly ObservableCollection<FunctionalScopeConfigurationSelectionViewModel> _implicitSelectionViewModels;

        /// <summary>
        /// Пользовательский контейнер с данными (для отображения в представлении)
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Критерий сортировки: по стереотипам или по командам (для отображения в представлении)
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        /// <summary>
        /// Для отображения в представлении.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Для отображения в представлении.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Change-only notification; the value is not used elsewhere in this class.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Создаёт и инициализирует контейнер (для отображения в представлении)
        /// </summary>
        private void InitSubElements()
        {
            // Lists are added in this order: creation-availability row, implicit selection row,
            // commands, then sub-stereotypes.
            var composite = new ObservableCompositeList();
            composite.AddList(_availableForCreatingElementsViewModels);
            composite.AddList(_implicitSelectionViewModels);
            composite.AddList(GenericCommandViews);
            composite.AddList(SubStereoTypes);
            _subElements = composite;
        }
        //#end SubElements.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        //#begin [code] resetIsDirtyRecursive.FunctionalScopeConfigurationStereoTypeViewModel
        public void ResetIsDirtyRecursive()
        {
            // Clears the dirty flag on this node and its direct commands, then recurses into every
            // sub-stereotype.
            IsDirty = false;
            foreach (var command in GenericCommandViews)
            {
                command.IsDirty = false;
            }

            foreach (var subStereo in SubStereoTypes)
            {
                subStereo.ResetIsDirtyRecursive();
            }            
        }
        //#end resetIsDirtyRecursive.FunctionalScopeConfigurationStereoTypeViewModel

        //#begin [code] updateLeastRequiredAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        public void UpdateLeastRequiredAccessKind(AccessKind leastRequiredAccessKind)
        {
            // Raises the rights to at least leastRequiredAccessKind while keeping the existing
            // flags. Search is removed first if the requirement is anything other than None or
            // Search, and the adding rule then pulls in prerequisites. Example: current Search
            // with requirement Write gives Write, then Write|Read|List.
            var updatedAccessKind = _functionScopeAccessKind;
            if (leastRequiredAccessKind != AccessKind.None && leastRequiredAccessKind != AccessKind.Search)
            {
                updatedAccessKind = updatedAccessKind & ~AccessKind.Search;
            }

            // Written directly, without ReviseAccessKind and without updating this node's
            // commands. Inheriting descendants receive the value with hide-only command updates.
            _functionScopeAccessKind = EnsureAccessKindIsValidByAdding(updatedAccessKind | leastRequiredAccessKind);
            SetInheritingSubStereoTypesAccessKind(_functionScopeAccessKind, false);

            FirePropertyChanged(nameof(AccessKind));
            FirePropertyChanged(nameof(LocalizedAccessKind));
            FirePropertyChanged(nameof(AccumulatedAccessKind));
            FirePropertyChanged(nameof(UnitedAccessKind));
            FirePropertyChanged(nameof(HasAllAccessKind));
            FirePropertyChanged(nameof(FunctionScopeAccessKind));
        }
        //#end updateLeastRequiredAccessKind.FunctionalScopeConfigurationStereoTypeViewModel

        private void UpdateStereotypeIsAvailableForCreatingElements(bool newValue)
        {
            // Pushes the creation flag only to non-overridden direct sub-stereotypes, whose
            // setters repeat this for their own children. The calling setter assigns this node's
            // field first, so each child sees a parent value equal to its new one and is not
            // marked overridden.
            var subStereos = SubStereoTypes
                .Where(stereo => !stereo.IsParentAccessKindOverridden);

            foreach (var viewModel in subStereos)
            {
                viewModel.StereotypeIsAvailableForCreatingElements = newValue;
            }
        }

        /// <summary>
        /// Copies a command's hidden state to the command with the same FullName in each
        /// non-overridden direct sub-stereotype. Sub-stereotypes without that command are skipped.
        /// </summary>
        public void UpdateCommandIsHiddenOfSubStereoTypes(FunctionalScopeConfigurationCommandViewModel sourceCommand, bool newValue)
        {
            var subStereos = SubStereoTypes
                .Where(stereo => !stereo.IsParentAccessKindOverridden);

            foreach (var viewModel in subStereos)
            {
                var subCommand = viewModel.GenericCommandViews
                    .FirstOrDefault(cmd => cmd.FullName == sourceCommand.FullName);
                if (subCommand != null)
                {
                    subCommand.IsHidden = newValue;
                }
            }
        }

        /// <summary>
        /// Marks this node overridden when one of its commands is hidden differently from the
        /// parent's command of the same FullName. It returns without change when the node is
        /// already overridden, has no stereotype parent, has a forbidden parent, or the parent has
        /// no such command.
        /// </summary>
        public void UpdateIsParentAccessKindOverridden(FunctionalScopeConfigurationCommandViewModel sourceCommand, bool sourceCommandIsHidden)
        {
            if (IsParentAccessKindOverridden)
                return;

            var parent = this.ParentViewModel as FunctionalScopeConfigurationStereoTypeViewModel;
            if (parent == null || parent.IsForbiddenStereoType)
                return;

            var owningCommand = parent.GenericCommandViews
                .FirstOrDefault(cmd => cmd.FullName == sourceCommand.FullName);
            if (owningCommand == null)
                return;

            // Only a difference counts; matching the parent's state never clears an existing
            // override.
            if (owningCommand.IsHidden != sourceCommandIsHidden)
            {
                this.IsParentAccessKindOverridden = true;
            }
        }

        #region IsExpanded

        /// <summary>
        /// Состояние развернутости элемента коллекции Scope для системного поиска (для отображения в представлении)
        /// </summary>
        //#begin [header] IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // Change-only; used only by the view.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged();
                }
            }
        }
        //#end IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        //#begin [code] validate.FunctionalScopeConfigurationStereoTypeViewModel
        protected override void Validate()
        {
            // если метод сгенерирован, то нужно закомментировать строку "//#begin [Validate]", для того что бы не сгенерированный код сохранился при перегенерировании
            ValidateFunctionScopeAccessKind();
            // Every validator called from here passes null as the error text for its property to
            // SetValidationError. All of them run on each Validate call, whichever property
            // triggered it.
            ValidateIsParentAccessKindOverridden();
            ValidateStereoTypeName();
            ValidateStereoTypeObjectiFType();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateSubStereoTypes();
            ValidateGenericCommandViews();
            ValidateIsChecked();
            ValidateAccessKind();
            ValidateSubElementsSortCriteria();
            ValidateIsRootStereoType();
            ValidateIsForbiddenStereoType();
            ValidateHasAllAccessKind();
            ValidateIsExpanded();
            ValidateIsCheckedRecursive();
            ValidateStereotypeIsAvailableForCreatingElements();
            ValidateIsStereoTypeAvailableForCreatingElementsVisible();
            ValidateGenericCommandViewsForExport();
        }

        #region FunctionScopeAccessKind

        /// <summary>
        /// Функциональные права доступа в Scope для данной позиции
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateFunctionScopeAccessKind()
        {
            string errorText = null;
            SetValidationError(nameof(FunctionScopeAccessKind), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsParentAccessKindOverridden

        /// <summary>
        /// Признак того, что права доступа данного объекта переопределены относительно родительского стереотипа
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsParentAccessKindOverridden()
        {
            string errorText = null;
            SetValidationError(nameof(IsParentAccessKindOverridden), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeName

        /// <summary>
        /// Наименование стереотипа
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateStereoTypeName()
        {
            string errorText = null;
            SetValidationError(nameof(StereoTypeName), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeObjectiFType

        /// <summary>
        /// Объектифовский тип
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateStereoTypeObjectiFType()
        {
            string errorText = null;
            SetValidationError(nameof(StereoTypeObjectiFType), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeId

        /// <summary>
        /// Id стереотипа
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateStereoTypeId()
        {
            string errorText = null;
            SetValidationError(nameof(StereoTypeId), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeHierarchy

        /// <summary>
        /// Иерархия стереотипов всех наследующихся вплоть и текущего стереотипа
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateStereoTypeHierarchy()
        {
            string errorText = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region SubStereoTypes

        /// <summary>
        /// Дочерние наследующиеся стереотипы для зарегистрированного в Scope стереотипа
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateSubStereoTypes()
        {
            string errorText = null;
            SetValidationError(nameof(SubStereoTypes), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region GenericCommandViews

        /// <summary>
        /// Генерический связанные команды
        /// </summary>
        //#begin [ValidateMethod] ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateGenericCommandViews()
        {
            string errorText = null;
            SetValidationError(nameof(GenericCommandViews), errorText);
        }
        //#end ValidateValidator.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        //#end [code] validate.FunctionalScopeConfigurationStereoTypeViewModel

        #region GetChildren
        //#begin [code] getChildren.FunctionalScopeConfigurationStereoTypeViewModel
        protected override List<ViewModel> GetChildren()
        {
            // After the base class's children, sub-stereotypes come before commands.
            var list = base.GetChildren();
            list.AddRange(_subStereoTypes);
            list.AddRange(_genericCommandViews);
            return list;
        }
        //#end [code] getChildren.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region AddChild
        //#begin [code] addChild.FunctionalScopeConfigurationStereoTypeViewModel
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by collection property name. A child of the wrong type for that name
            // makes the cast throw InvalidCastException, and any other name goes to the base
            // class.
            if (propertyName == nameof(SubStereoTypes))
            {
                _subStereoTypes.Add((FunctionalScopeConfigurationStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == nameof(GenericCommandViews))
            {
                _genericCommandViews.Add((FunctionalScopeConfigurationCommandViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set after the child is stored, on every route including the base
            // one.
            childViewModel.SetParentViewModel(this);
        }
        //#end [code] addChild.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region CopyFromViewData
        //#begin [code] copyFromViewData.FunctionalScopeConfigurationStereoTypeViewModel
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Any view data of another type makes this cast throw InvalidCastException.
            var data = (FunctionalScopeConfigurationStereoTypeViewData)viewData;
            // Rights are assigned before IsParentAccessKindOverridden. If the flag changes from
            // true to false here, the parent's rights are copied over the value just loaded.
            FunctionScopeAccessKind = data.FunctionScopeAccessKind;
            IsParentAccessKindOverridden = data.IsParentAccessKindOverridden;
            StereoTypeName = data.StereoTypeName;
            StereoTypeObjectiFType = data.StereoTypeObjectiFType;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            IsRootStereoType = data.IsRootStereoType;
            IsForbiddenStereoType = data.IsForbiddenStereoType;
            // Going through the setter means a loaded creation flag that differs from the parent's
            // marks this node overridden. The flag is also pushed to existing non-overridden
            // sub-stereotypes.
            StereotypeIsAvailableForCreatingElements = data.StereotypeIsAvailableForCreatingElements;
            // Must be assigned before UpdateIsAvailableForCreatingElementsViewModel below, which
            // reads it.
            IsStereoTypeAvailableForCreatingElementsVisible = data.IsStereoTypeAvailableForCreatingElementsVisible;

            // Children are loaded after the scalar properties, so propagation triggered by the
            // setters above reaches only children that were present before this call.
            _subStereoTypes.CopyFromViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(this, data.SubStereoTypes);
            _genericCommandViews.CopyFromViewDataCollection<FunctionalScopeConfigurationCommandViewData>(this, data.GenericCommandViews);

            // The stored check state is reset on every load. When commands exist, IsChecked is
            // derived from them anyway.
            _isChecked = false;
            UpdateSelectionViewModelPresence();
            UpdateIsAvailableForCreatingElementsViewModel();
        }

        /// <summary>
        /// When the flag is hidden the list is emptied. Otherwise the single row is added once, and
        /// the Count check keeps a second copy out.
        /// </summary>
        private void UpdateIsAvailableForCreatingElementsViewModel()
        {
            if (!IsStereoTypeAvailableForCreatingElementsVisible)
            {
                _availableForCreatingElementsViewModels.Clear();
                return;
            }

            if (_availableForCreatingElementsViewModels.Count > 0)
                return;

            _availableForCreatingElementsViewModels.Add(_availableForCreatingElementsViewModel);
        }
        //#end [code] copyFromViewData.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region CopyToViewData
        //#begin [code] copyToViewData.FunctionalScopeConfigurationStereoTypeViewModel
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (FunctionalScopeConfigurationStereoTypeViewData)viewData;
            // Only the rights, the override flag, the id, the creation flag and both child
            // collections are written back. Name, type, hierarchy, root, forbidden and visibility
            // values are not.
            data.FunctionScopeAccessKind = FunctionScopeAccessKind;
            data.IsParentAccessKindOverridden = IsParentAccessKindOverridden;
            data.StereoTypeId = StereoTypeId;
            data.StereotypeIsAvailableForCreatingElements = StereotypeIsAvailableForCreatingElements;

            data.SubStereoTypes = _subStereoTypes.GetViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>();
            data.GenericCommandViews = _genericCommandViews.GetViewDataCollection<FunctionalScopeConfigurationCommandViewData>();

            // Если признак не отображается, то создавать можно
            if (!IsStereoTypeAvailableForCreatingElementsVisible)
            {
                // A node whose creation checkbox is not shown always saves true, whatever its
                // field holds.
                data.StereotypeIsAvailableForCreatingElements = true;
            }
        }
        //#end [code] copyToViewData.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region GetObservedEntityIds
        //#begin [code] getObservedEntityIds.FunctionalScopeConfigurationStereoTypeViewModel
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, skipping any that are null.
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
        //#end [code] getObservedEntityIds.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region custom
        //#begin [custom] FunctionalScopeConfigurationStereoTypeViewModel         

        #region IsChecked

        /// <summary>
        /// Является ли элемент выбранным
        /// </summary>
        //#begin [custom] methodHeader.IsChecked.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isChecked;
        //#end methodHeader.IsChecked.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region FunctionScopeAccessKind

        //#begin [custom] fieldHeader.FunctionScopeAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        private AccessKind _functionScopeAccessKind;        
        //#end fieldHeader.FunctionScopeAccessKind.FunctionalScopeConfigurationStereoTypeViewModel

        #endregion

        #region IsParentAccessKindOverridden
        //#begin [custom] fieldHeader.IsParentAccessKindOverridden.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isParentAccessKindOverridden;
        //#end fieldHeader.IsParentAccessKindOverridden.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeName
        //#begin [custom] fieldHeader.StereoTypeName.FunctionalScopeConfigurationStereoTypeViewModel
        private string _stereoTypeName;
        //#end fieldHeader.StereoTypeName.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeObjectiFType
        //#begin [custom] fieldHeader.StereoTypeObjectiFType.FunctionalScopeConfigurationStereoTypeViewModel
        private string _stereoTypeObjectiFType;
        //#end fieldHeader.StereoTypeObjectiFType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeId
        //#begin [custom] fieldHeader.StereoTypeId.FunctionalScopeConfigurationStereoTypeViewModel
        private EntityId _stereoTypeId;
        //#end fieldHeader.StereoTypeId.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region StereoTypeHierarchy
        //#begin [custom] fieldHeader.StereoTypeHierarchy.FunctionalScopeConfigurationStereoTypeViewModel
        private string _stereoTypeHierarchy;
        //#end fieldHeader.StereoTypeHierarchy.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsRootStereoType
        //#begin [custom] fieldHeader.IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isRootStereoType;
        //#end fieldHeader.IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsForbiddenStereoType
        //#begin [custom] fieldHeader.IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isForbiddenStereoType;
        //#end fieldHeader.IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsExpanded

        /// <summary>
        /// Состояние развернутости элемента коллекции Scope для системного поиска (для отображения в представлении)
        /// </summary>
        //#begin [custom] methodHeader.IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isExpanded;
        //#end methodHeader.IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region ValidationMethods

        #region IsChecked
        //#begin [custom] ValidateMethod.IsChecked.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsChecked()
        {
            // The custom validators follow the same pattern, passing null as the error text for
            // the named property.
            String errorText = null;
            SetValidationError(nameof(IsChecked), errorText);
        }
        //#end ValidateMethod.IsChecked.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region AccessKind
        //#begin [custom] ValidateMethod.AccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateAccessKind()
        {
            String errorText = null;
            SetValidationError(nameof(AccessKind), errorText);
        }
        //#end ValidateMethod.AccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region SubElementsSortCriteria
        //#begin [custom] ValidateMethod.SubElementsSortCriteria.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateSubElementsSortCriteria()
        {
            String errorText = null;
            SetValidationError(nameof(SubElementsSortCriteria), errorText);
        }
        //#end ValidateMethod.SubElementsSortCriteria.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsRootStereoType
        //#begin [custom] ValidateMethod.IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsRootStereoType()
        {
            String errorText = null;
            SetValidationError(nameof(IsRootStereoType), errorText);
        }
        //#end ValidateMethod.IsRootStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsForbiddenStereoType
        //#begin [custom] ValidateMethod.IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsForbiddenStereoType()
        {
            String errorText = null;
            SetValidationError(nameof(IsForbiddenStereoType), errorText);
        }
        //#end ValidateMethod.IsForbiddenStereoType.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region HasAllAccessKind
        //#begin [custom] ValidateMethod.HasAllAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateHasAllAccessKind()
        {
            String errorText = null;
            SetValidationError(nameof(HasAllAccessKind), errorText);
        }
        //#end ValidateMethod.HasAllAccessKind.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsExpanded
        //#begin [custom] ValidateMethod.IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsExpanded()
        {
            String errorText = null;
            SetValidationError(nameof(IsExpanded), errorText);
        }
        //#end ValidateMethod.IsExpanded.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #region IsCheckedRecursive
        //#begin [custom] ValidateMethod.IsCheckedRecursive.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsCheckedRecursive()
        {
            String errorText = null;
            SetValidationError(nameof(IsCheckedRecursive), errorText);
        }
        //#end ValidateMethod.IsCheckedRecursive.FunctionalScopeConfigurationStereoTypeViewModel
        #endregion

        #endregion

        /// <summary>
        /// Показывает можно ли создавать элементы данной категории в рамках текущего контекста BackstageEntityAccessViewModel
        /// Используется для включения/выключения галки "Available for creating elements" на режиме отображения схемы доступа относительно всей системы
        /// Примечание! Явное включение/выключения данного признака не выставляет IsParentAccessKindOverridden на дочерних элементах
        /// (т.к. используется только просмотре схемы подмножемтва категорий и можно включить все создание одной галочкой сразу для всех отмеченных категорий)
        /// </summary>
        //#begin [custom] propertyHeader.StereotypeIsAvailableForCreatingElements.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _stereotypeIsAvailableForCreatingElements;

        public bool StereotypeIsAvailableForCreatingElements
        {
            get
            {
                return _stereotypeIsAvailableForCreatingElements;
            }
            set
            {
                if (_stereotypeIsAvailableForCreatingElements != value)
                {
                    _stereotypeIsAvailableForCreatingElements = value;

                    UpdateStereotypeIsAvailableForCreatingElements(value);

                    // After propagating, the node compares itself with its parent. A value
                    // differing from the parent's marks it overridden, which stops further
                    // inheritance of rights and of this flag. Example: with the parent at false,
                    // setting true creates the override, and setting false again does not clear
                    // it.
                    var parent = ParentViewModel as FunctionalScopeConfigurationStereoTypeViewModel;
                    if (parent != null && parent.StereotypeIsAvailableForCreatingElements != value)
                    {
                        IsParentAccessKindOverridden = true;
                    }

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end propertyHeader.StereotypeIsAvailableForCreatingElements.FunctionalScopeConfigurationStereoTypeViewModel

        /// <summary>
        /// Показывает можно ли показывать для данной категории выбор показа доступности создания элементов данной категории
        /// в рамках текущего контекста BackstageEntityAccessViewModel
        /// Например, при показе схемы относительно стереотипа, у него этот атрибут false, а у всех дочерних - true
        /// </summary>        
        //#begin [custom] propertyHeader.IsStereoTypeAvailableForCreatingElementsVisible.FunctionalScopeConfigurationStereoTypeViewModel
        private bool _isStereoTypeAvailableForCreatingElementsVisible;

        public bool IsStereoTypeAvailableForCreatingElementsVisible
        {
            get
            {
                return _isStereoTypeAvailableForCreatingElementsVisible;
            }
            set
            {
                // Only validates and notifies. The creation-availability row is brought in line
                // with this flag by UpdateIsAvailableForCreatingElementsViewModel, which
                // CopyFromViewData calls.
                if (_isStereoTypeAvailableForCreatingElementsVisible != value)
                {
                    _isStereoTypeAvailableForCreatingElementsVisible = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        //#end propertyHeader.IsStereoTypeAvailableForCreatingElementsVisible.FunctionalScopeConfigurationStereoTypeViewModel
        //#begin [ValidateMethod] StereotypeIsAvailableForCreatingElements.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateStereotypeIsAvailableForCreatingElements()
        {
            String errorText = null;
            SetValidationError(nameof(StereotypeIsAvailableForCreatingElements), errorText);
        }
        //#end ValidateMethod.StereotypeIsAvailableForCreatingElements.FunctionalScopeConfigurationStereoTypeViewModel
        //#begin [ValidateMethod] IsStereoTypeAvailableForCreatingElementsVisible.FunctionalScopeConfigurationStereoTypeViewModel
        private void ValidateIsStereoTypeAvailableForCreatingElementsVisible()
        {
            String errorText = null;
            SetValidationError(nameof(IsStereoTypeAvailableForCreatingElementsVisible), errorText);
        }
        //#end ValidateMethod.IsStereoTypeAvailableForCreatingElementsVisible.FunctionalScopeConfigurationStereoTypeViewModel

        //#begin [custom] checkXml.FunctionalScopeConfigurationStereoTypeViewModel
        #region GenericCommandViewsForExport
        /// <summary>
        /// Вспомогательная коллекция для экспорта конфигурации блоков в файл
        /// </summary>
        internal List<FunctionalScopeConfigurationCommandViewModel> GenericCommandViewsForExport { get; set; }
        #region GenericCommandViewsForExportValidation
        /// <summary>
        /// Passes null as the error text for GenericCommandViewsForExport, as the other validators
        /// do for their properties.
        /// </summary>
        private void ValidateGenericCommandViewsForExport()
        {
            String errorText = null;
            SetValidationError(nameof(GenericCommandViewsForExport), errorText);
        }
        #endregion
        #endregion
        //#end [custom] checkXml.FunctionalScopeConfigurationStereoTypeViewModel
        //#end [custom] FunctionalScopeConfigurationStereoTypeViewModel
        #endregion
    }
}
