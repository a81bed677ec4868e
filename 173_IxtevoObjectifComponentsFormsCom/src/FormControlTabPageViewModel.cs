using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// <c>ViewModel</c> class for a <c>FormControl</c> of kind <c>TabPage</c>.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(FormControlTabPageViewData))]
	[FormControl(UsabilityKind.NoToolBoxEntry, long.MaxValue, null, ToolboxGroupKind.Undefined, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
	public class FormControlTabPageViewModel : FormControlPanelViewModel
	{
		private string _header;
		private string _metaTypePath;
		private string _propertyTypeGroup;
		private string _visibilityProperty;
		private string _visibilityPropertyValue;
		private TabPageVisibilityBehaviour _visibilityBehaviour;

		/// <summary>
		/// Caption of the <c>TabPage</c>.
		/// </summary>
		[DefaultCustomizableProperty(PropertyGroupKind.Common, null, ValueSourceKind.Manual | ValueSourceKind.Localization, null, null, RelationshipPropertyKind.None, RelationshipPropertyDirectionKind.None, PreferedControlKind.None)]
		public string Header { get { return _header; } set { if (_header != value) { _header = value; Validate(); FirePropertyChanged("Header"); } } }

		public FormControlTabPageViewModel()
		{
			_header = "TabPage";
		}

		protected override void Validate()
		{
			// Base validation runs before the checks for this page's own properties.
			base.Validate();
			ValidateHeader();
			ValidateMetaTypePath();
			ValidatePropertyTypeGroup();
			ValidateVisibilityProperty();
			ValidateVisibilityPropertyValue();
			ValidateVisibilityBehaviour();
		}

		private void ValidateHeader()
		{
			string error = null;
			// The error is always null, so validation never blocks this caption; any real rule
			// would go here.
			SetValidationError("Header", error);
		}		/// <summary>
		/// Copy all properties from a <c>ViewData</c> object to the <c>ViewModel</c>.
		/// </summary>
		/// <param name="viewData">The <c>ViewData</c> object from which to copy the props.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			// The cast throws on a record of another type, before any property of this page has
			// been changed.
			FormControlTabPageViewData formControlTabPageViewData = (FormControlTabPageViewData) viewData;
			// Assigned through the setters, so each changed value runs all validation and raises
			// its own change event, in this order.
			Header = formControlTabPageViewData.Header;
			MetaTypePath = formControlTabPageViewData.MetaTypePath;
			PropertyTypeGroup = formControlTabPageViewData.PropertyTypeGroup;
			// The property name and the value it is compared to are copied as separate strings; no
			// check here ties one to the other.
			VisibilityProperty = formControlTabPageViewData.VisibilityProperty;
			VisibilityPropertyValue = formControlTabPageViewData.VisibilityPropertyValue;
			VisibilityBehaviour = formControlTabPageViewData.VisibilityBehaviour;
		}

		/// <summary>
		/// Copy all properties from the <c>ViewModel</c> to a <c>ViewData</c> object.
		/// </summary>
		/// <param name="viewData">The <c>ViewData</c> object to which to copy the props.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			FormControlTabPageViewData formControlTabPageViewData = (FormControlTabPageViewData) viewData;
			formControlTabPageViewData.Header = Header;
			formControlTabPageViewData.MetaTypePath = MetaTypePath;
			formControlTabPageViewData.PropertyTypeGroup = PropertyTypeGroup;
			formControlTabPageViewData.VisibilityProperty = VisibilityProperty;
			formControlTabPageViewData.VisibilityPropertyValue = VisibilityPropertyValue;
			formControlTabPageViewData.VisibilityBehaviour = VisibilityBehaviour;
		}

		/// <summary>
		/// Collect the Ids of all entities that are relevant for this ViewModel
		/// (i.e. all ids that must be traversed when collecting changes to
		/// be saved at server).
		/// </summary>
		/// <returns>List of relevant ids.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only a non-null id of this page is reported, before the ids collected by the base.
			if (!(this.EntityId == null))
				yield return this.EntityId;
			foreach (EntityId entityId in base.GetObservedEntityIds())
				yield return entityId;
		}

		/// <summary>
		/// Gets a list of properties that should be hidden in the GUI..
		/// </summary>
		internal override List<string> HiddenProperties
		{
			get
			{
				// A new list is built on every read, so a caller changing it does not affect later
				// reads; these size, alignment and enabled settings are kept out of the editor for
				// a tab page.
				return new List<string>()
				{
					"IsEnabled"
					, "Width"
					, "Height"
					, "HorizontalAlignment"
					, "VerticalAlignment"
					, "HorizontalSizing"
					, "VerticalSizing"
				};
			}
		}
		/// <summary>
		/// Binding to specific MetaType definition.
		/// </summary>
		public string MetaTypePath { get { return _metaTypePath; } set { if (_metaTypePath != value) { _metaTypePath = value; Validate(); FirePropertyChanged("MetaTypePath"); } } }
		/// <summary>
		/// Binding to property type group of master reference within the StepContext.
		/// </summary>
		public string PropertyTypeGroup { get { return _propertyTypeGroup; } set { if (_propertyTypeGroup != value) { _propertyTypeGroup = value; Validate(); FirePropertyChanged("PropertyTypeGroup"); } } }
		/// <summary>
		/// Property for evaluation of the visibility property value.
		/// </summary>
		public string VisibilityProperty { get { return _visibilityProperty; } set { if (_visibilityProperty != value) { _visibilityProperty = value; Validate(); FirePropertyChanged("VisibilityProperty"); } } }
		/// <summary>
		/// The value to be compared to VisibilityProperty.
		/// </summary>
		public string VisibilityPropertyValue { get { return _visibilityPropertyValue; } set { if (_visibilityPropertyValue != value) { _visibilityPropertyValue = value; Validate(); FirePropertyChanged("VisibilityPropertyValue"); } } }
		/// <summary>
		/// Controls the behaviour of the component regarding to visibility.
		/// </summary>
		public TabPageVisibilityBehaviour VisibilityBehaviour { get { return _visibilityBehaviour; } set { if (_visibilityBehaviour != value) { _visibilityBehaviour = value; Validate(); FirePropertyChanged("VisibilityBehaviour"); } } }
		private void ValidateMetaTypePath()
		{
			string error = null;
			// Always clears the error; no rule is enforced yet on the type path.
			SetValidationError("MetaTypePath", error);
		}

		private void ValidatePropertyTypeGroup()
		{
			string error = null;
			SetValidationError("PropertyTypeGroup", error);
		}

		private void ValidateVisibilityProperty()
		{
			string error = null;
			SetValidationError("VisibilityProperty", error);
		}

		private void ValidateVisibilityPropertyValue()
		{
			string error = null;
			SetValidationError("VisibilityPropertyValue", error);
		}

		private void ValidateVisibilityBehaviour()
		{
			string error = null;
			// Always clears the error, whatever the visibility behaviour is.
			SetValidationError("VisibilityBehaviour", error);
		}
		// override to use Preferred Stretching
		public override StretchingKind PreferedStretching
		{
			get
			{
				// Always stretches in both directions, matching the group box.
				return StretchingKind.Both;
			}
		}
	}
}
