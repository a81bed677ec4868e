/*
 * Edits one bookmark mapping of a PowerPoint generation dialog: the bookmark name and kind, the
 * property to insert, the context element it belongs to, and a nested navigation path of child
 * view models. The path lives in a private ViewModelCollection exposed read-only; it is filled by
 * CreateItemInContextNavigationPath, AddChild or CopyFromViewData and written back by
 * CopyToViewData. Validation requires a non-blank bookmark name that is unique among the sibling
 * mappings of the parent dialog, a selected context element, and a property name for text-property
 * bookmarks. InitLocalizedPropertyName builds a readable label by following the first child at
 * each path level. Reading IsValid calls PropagateDialogValidation first.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	[ViewModel(typeof (PowerPointBookmarkMappingViewData))]
	public partial class PowerPointBookmarkMappingViewModel : ValidatingViewModel
	{
		private string _bookmarkName;
		private long _bookmarkKind;
		private string _propertyName;
		private long _propertyKind;
		private long _propertyTypeKind;
		private string _calculatedPropertyFullTypeName;
		private string _parameter;
		private string _contextElementName;
		private string _contextElementStereoTypeName;
		private EntityId _contextElementId;
		private EntityId _contextElementStereoTypeId;
		private string _contextElementTypeFullName;
		private string _propertyLocalizationKey;

		public string BookmarkName
		{
			get { return _bookmarkName; }
			set
			{
				if (_bookmarkName == value) return;
				_bookmarkName = value;
				Validate();
				FirePropertyChanged("BookmarkName");
			}
		}

		public long BookmarkKind
		{
			get { return _bookmarkKind; }
			set
			{
				if (_bookmarkKind == value) return;
				_bookmarkKind = value;
				// BookmarkKindAsEnum is a view of this same field, so its change is announced here
				// as well, before validation reads the new kind.
				FirePropertyChanged("BookmarkKindAsEnum");
				Validate();
				FirePropertyChanged("BookmarkKind");
			}
		}

		public string PropertyName
		{
			get { return _propertyName; }
			set
			{
				if (_propertyName == value) return;
				_propertyName = value;
				Validate();
				FirePropertyChanged("PropertyName");
			}
		}

		public long PropertyKind
		{
			get { return _propertyKind; }
			set
			{
				if (_propertyKind == value) return;
				_propertyKind = value;
				Validate();
				FirePropertyChanged("PropertyKind");
			}
		}

		public long PropertyTypeKind
		{
			get { return _propertyTypeKind; }
			set
			{
				if (_propertyTypeKind == value) return;
				_propertyTypeKind = value;
				Validate();
				FirePropertyChanged("PropertyTypeKind");
			}
		}

		public string CalculatedPropertyFullTypeName
		{
			get { return _calculatedPropertyFullTypeName; }
			set
			{
				if (_calculatedPropertyFullTypeName == value) return;
				_calculatedPropertyFullTypeName = value;
				Validate();
				FirePropertyChanged("CalculatedPropertyFullTypeName");
			}
		}

		public string Parameter
		{
			get { return _parameter; }
			set
			{
				if (_parameter == value) return;
				_parameter = value;
				Validate();
				FirePropertyChanged("Parameter");
			}
		}

		public string ContextElementName
		{
			get { return _contextElementName; }
			// The setter is internal and skips Validate; the error shown under ContextElementName
			// depends on ContextElementId, not on this text.
			internal set
			{
				if (_contextElementName == value) return;
				_contextElementName = value;
				FirePropertyChanged("ContextElementName");
			}
		}

		public string ContextElementStereoTypeName
		{
			get { return _contextElementStereoTypeName; }
			internal set
			{
				if (_contextElementStereoTypeName == value) return;
				_contextElementStereoTypeName = value;
				FirePropertyChanged("ContextElementStereoTypeName");
			}
		}

		public EntityId ContextElementId
		{
			get { return _contextElementId; }
			set
			{
				// Always stores and validates; notifies only when the id differs ignoring version,
				// so a version-only change is silent.
				var old = _contextElementId;
				_contextElementId = value;
				Validate();
				if (old == null && _contextElementId != null || old != null && !old.EqualsIgnoreVersion(_contextElementId))
				{
					FirePropertyChanged("ContextElementId");
				}
			}
		}

		public EntityId ContextElementStereoTypeId
		{
			get { return _contextElementStereoTypeId; }
			// Internal and without validation; like ContextElementId it notifies only on a
			// version-independent change.
			internal set
			{
				var old = _contextElementStereoTypeId;
				_contextElementStereoTypeId = value;
				if (old == null && _contextElementStereoTypeId != null || old != null && !old.EqualsIgnoreVersion(_contextElementStereoTypeId))
				{
					FirePropertyChanged("ContextElementStereoTypeId");
				}
			}
		}

		public string ContextElementTypeFullName
		{
			get { return _contextElementTypeFullName; }
			set
			{
				if (_contextElementTypeFullName == value) return;
				_contextElementTypeFullName = value;
				Validate();
				FirePropertyChanged("ContextElementTypeFullName");
			}
		}

		public string PropertyLocalizationKey
		{
			get { return _propertyLocalizationKey; }
			set
			{
				if (_propertyLocalizationKey == value) return;
				_propertyLocalizationKey = value;
				Validate();
				FirePropertyChanged("PropertyLocalizationKey");
			}
		}

		/// <summary>
		/// The backing store for ContextNavigationPath; outside code sees only the read-only
		/// wrapper, so items enter and leave through the methods of this class.
		/// </summary>
		private readonly ViewModelCollection<PowerPointBookmarkMappingContextNavigationPathViewModel> _contextNavigationPath = new ViewModelCollection<PowerPointBookmarkMappingContextNavigationPathViewModel>();

		public ReadOnlyObservableCollection<PowerPointBookmarkMappingContextNavigationPathViewModel> ContextNavigationPath { get; private set; }

		/// <summary>
		/// With localInitialization the child is created directly and initialised as new under this
		/// model's EntityId with this as parent; otherwise InitViewModel creates it. Either way it
		/// is added with this model as owner and returned.
		/// </summary>
		public PowerPointBookmarkMappingContextNavigationPathViewModel CreateItemInContextNavigationPath(bool localInitialization)
		{
			PowerPointBookmarkMappingContextNavigationPathViewModel newItem;
			if (localInitialization)
			{
				newItem = new PowerPointBookmarkMappingContextNavigationPathViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = this.InitViewModel<PowerPointBookmarkMappingContextNavigationPathViewModel>();
			}
			_contextNavigationPath.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromContextNavigationPath(PowerPointBookmarkMappingContextNavigationPathViewModel item)
		{
			_contextNavigationPath.Remove(item);
		}

		public PowerPointBookmarkMappingViewModel()
		{
			// The read-only wrapper reflects later changes to _contextNavigationPath, so it is
			// created once here and never replaced.
			ContextNavigationPath = new ReadOnlyObservableCollection<PowerPointBookmarkMappingContextNavigationPathViewModel>(_contextNavigationPath);
			ObserveChildren(_contextNavigationPath);
		}

		/// <summary>
		/// Every check runs on each call; ValidateLocalizedPropertyName runs last and reads
		/// BookmarkKindAsEnum.
		/// </summary>
		protected override void Validate()
		{
			ValidateBookmarkName();
			ValidateBookmarkKind();
			ValidatePropertyName();
			ValidatePropertyKind();
			ValidatePropertyTypeKind();
			ValidateCalculatedPropertyFullTypeName();
			ValidateParameter();
			ValidateContextElementName();
			ValidateContextElementStereoTypeName();
			ValidateContextElementId();
			ValidateContextElementStereoTypeId();
			ValidateContextElementTypeFullName();
			ValidatePropertyLocalizationKey();
			ValidateContextNavigationPath();
			ValidateBookmarkKindAsEnum();
			ValidateLocalizedPropertyName();
		}

		private void ValidateBookmarkName()
		{
			string error = null;

			if (string.IsNullOrWhiteSpace(_bookmarkName))
			{
				error = LocalizationManager.Instance.LocalizeString("GenericDialog_Validation_NameIsEmpty");
			}
			else
			{

				// Uniqueness is checked only when the parent is a PowerPointGenerationDialogModel;
				// this mapping is skipped by reference and names compare ordinally, so "Title" and
				// "title" count as distinct. Only this mapping's error is set here.
				var dialog = ParentViewModel as PowerPointGenerationDialogModel;
				if (dialog != null && dialog.PowerPointBookmarkMappings.Any(m => !ReferenceEquals(m, this) && string.Equals(m.BookmarkName, _bookmarkName)))
				{
					error = LocalizationManager.Instance.LocalizeString("PowerPointGenerationDialog_Validation_BookmarkNotUnique");
				}
			}
			SetValidationError("BookmarkName", error);
		}

		private void ValidateLocalizedPropertyName()
		{
			string error = null;

			// Only text-property bookmarks require a property; other kinds accept an empty
			// PropertyName.
			if (string.IsNullOrWhiteSpace(_propertyName) &&
				BookmarkKindAsEnum == PowerPointBookmarkKind.TextProperty)
			{
				error = LocalizationManager.Instance.LocalizeString("GenericDialog_Validation_IsEmpty");
			}

			SetValidationError("LocalizedPropertyName", error);
		}

		private void ValidateBookmarkKind()
		{
			string error = null;

			SetValidationError("BookmarkKind", error);
		}

		private void ValidatePropertyName()
		{
			string error = null;

			SetValidationError("PropertyName", error);
		}

		private void ValidatePropertyKind()
		{
			string error = null;

			SetValidationError("PropertyKind", error);
		}

		private void ValidatePropertyTypeKind()
		{
			string error = null;

			SetValidationError("PropertyTypeKind", error);
		}

		private void ValidateCalculatedPropertyFullTypeName()
		{
			string error = null;

			SetValidationError("CalculatedPropertyFullTypeName", error);
		}

		private void ValidateParameter()
		{
			string error = null;

			SetValidationError("Parameter", error);
		}

		private void ValidateContextElementName()
		{
			string error = null;
			// The missing selection is judged by ContextElementId but reported under
			// ContextElementName.
			if (_contextElementId == null)
			{
				error = LocalizationManager.Instance.LocalizeString("GenericDialog_Validation_NoSelectedElement");
			}

			SetValidationError("ContextElementName", error);
		}

		private void ValidateContextElementStereoTypeName()
		{
			string error = null;

			SetValidationError("ContextElementStereoTypeName", error);
		}

		private void ValidateContextElementId()
		{
			string error = null;

			SetValidationError("ContextElementId", error);
		}

		private void ValidateContextElementStereoTypeId()
		{
			string error = null;

			SetValidationError("ContextElementStereoTypeId", error);
		}

		private void ValidateContextElementTypeFullName()
		{
			string error = null;

			SetValidationError("ContextElementTypeFullName", error);
		}

		private void ValidatePropertyLocalizationKey()
		{
			string error = null;

			SetValidationError("PropertyLocalizationKey", error);
		}

		private void ValidateContextNavigationPath()
		{
			string error = null;

			SetValidationError("ContextNavigationPath", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Navigation-path items are appended after the children the base class reports.
			var result = base.GetChildren();
			result.AddRange(_contextNavigationPath.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children named "ContextNavigationPath" go into the local collection, any other name
			// goes to the base; the parent is set to this model in both cases.
			switch (propertyName)
			{
				case "ContextNavigationPath":
					_contextNavigationPath.Add((PowerPointBookmarkMappingContextNavigationPathViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PowerPointBookmarkMappingViewData) viewData;

			BookmarkName = data.BookmarkName;
			BookmarkKind = data.BookmarkKind;
			PropertyName = data.PropertyName;
			PropertyKind = data.PropertyKind;
			PropertyTypeKind = data.PropertyTypeKind;
			CalculatedPropertyFullTypeName = data.CalculatedPropertyFullTypeName;
			Parameter = data.Parameter;
			ContextElementName = data.ContextElementName;
			ContextElementStereoTypeName = data.ContextElementStereoTypeName;
			ContextElementId = data.ContextElementId;
			ContextElementStereoTypeId = data.ContextElementStereoTypeId;
			ContextElementTypeFullName = data.ContextElementTypeFullName;
			// ContextElementTypeFullName, PropertyLocalizationKey and the path must all be loaded
			// before InitLocalizedPropertyName, which reads them.
			PropertyLocalizationKey = data.PropertyLocalizationKey;

			_contextNavigationPath.CopyFromViewDataCollection(this, data.ContextNavigationPath);
			InitLocalizedPropertyName();
		}

		public PowerPointBookmarkKind BookmarkKindAsEnum
		{
			// A plain cast with no range check: any stored long becomes an enum value, named or
			// not.
			get { return (PowerPointBookmarkKind)_bookmarkKind; }
			set
			{
				if (BookmarkKindAsEnum == value) return;
				// The BookmarkKind setter already validates and notifies for both properties; the
				// next two lines repeat that.
				BookmarkKind = (long)value;
				Validate();
				FirePropertyChanged("BookmarkKindAsEnum");
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Context element names, stereotype id, type name and localization key are not written
			// back; only the property selection, the context element id and the path are.
			var data = (PowerPointBookmarkMappingViewData)viewData;

			data.BookmarkName = BookmarkName;
			data.BookmarkKind = BookmarkKind;
			data.PropertyName = PropertyName;
			data.PropertyKind = PropertyKind;
			data.PropertyTypeKind = PropertyTypeKind;
			data.CalculatedPropertyFullTypeName = CalculatedPropertyFullTypeName;
			data.Parameter = Parameter;
			data.ContextElementId = ContextElementId;
			data.ContextNavigationPath = _contextNavigationPath.GetViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields in a fixed order: own id, context element, stereotype, skipping nulls.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ContextElementId != null)
			{
				yield return ContextElementId;
			}
			if (ContextElementStereoTypeId != null)
			{
				yield return ContextElementStereoTypeId;
			}
		}

		internal void ClearProperty()
		{
			// Resets the property selection and its path only; the bookmark, its kind and the
			// context element stay as they are.
			PropertyName = null;
			PropertyKind = 0;
			PropertyTypeKind = 0;
			Parameter = null;
			LocalizedPropertyName = null;
			_contextNavigationPath.Clear();
		}

		private string _localizedPropertyName;

		public string LocalizedPropertyName
		{
			get { return _localizedPropertyName; }
			// No equality check and no validation: every assignment, even of the same value, fires
			// a notification.
			private set
			{
				_localizedPropertyName = value;
				FirePropertyChanged("LocalizedPropertyName");
			}
		}

		internal void InitLocalizedPropertyName()
		{
			// A blank property or context type yields no label at all.
			if (string.IsNullOrWhiteSpace(PropertyName) || string.IsNullOrWhiteSpace(ContextElementTypeFullName))
			{
				LocalizedPropertyName = null;
				return;
			}

			var mapping = new List<LocalizationKeyInfo>();
			string prefix = ContextElementTypeFullName;
			// Only the first item at each level is followed; prefix ends as the type name of the
			// deepest item reached, or the context element's type when the path is empty.
			var entry = ContextNavigationPath.FirstOrDefault();
			while (entry != null)
			{
				mapping.Add(new LocalizationKeyInfo(entry.LocalizationKey, entry.NavigationProperty, null));
				prefix = entry.EntityOrWrapperTypeFullName;
				entry = entry.ContextNavigationPath.FirstOrDefault();
			}

			string pathLocalized = mapping.GetLocalizedNavigationPath("", ".");
			string propertyLocalized = "";
			if (string.IsNullOrWhiteSpace(prefix))
			{
				propertyLocalized = PropertyName;
			}

			// A stored key takes precedence; otherwise the key is built as prefix and property
			// joined by "|", e.g. "A.Order" and "Cost" give "A.Order|Cost". In both cases
			// PropertyName is passed as the second argument.
			if (!string.IsNullOrWhiteSpace(PropertyLocalizationKey))
			{
				propertyLocalized = PropertyLocalizationKey.GetLocalizedString(PropertyName);
			}
			else
			{
				propertyLocalized = string.Format("{0}|{1}", prefix, PropertyName).GetLocalizedString(PropertyName);
			}

			// With no path text the label is the property text alone; otherwise they are joined
			// with a dot, e.g. "P" and "Q" give "P.Q".
			if (string.IsNullOrWhiteSpace(pathLocalized))
			{
				LocalizedPropertyName = propertyLocalized;
			}
			else
			{
				LocalizedPropertyName = string.Join(".", pathLocalized, propertyLocalized);
			}
		}

		public bool SelfAndChildrenAreValid
		{
			// Returns the base result without the propagation step that IsValid performs.
			get { return base.IsValid; }
		}

		public override bool IsValid
		{
			get
			{
				// Reading this property calls PropagateDialogValidation before returning the base
				// result, so a read is not free of side effects.
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		private void ValidateBookmarkKindAsEnum()
		{
			string error = null;

			SetValidationError("BookmarkKindAsEnum", error);
		}
	}
}
