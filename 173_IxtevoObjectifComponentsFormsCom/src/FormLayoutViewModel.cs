using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Represents layout of a <seealso cref="FormControl"/>.
	/// </summary>
	public partial class FormLayoutViewModel
	{
		/// <summary>
		/// Returns whether the layout contains no controls.
		/// </summary>
		public bool IsEmpty
		{
			// Only direct controls are counted; buttons do not count.
			get { return Controls.Count == 0; }
		}

		#region HiddenProperties
		internal override List<string> HiddenProperties
		{
			get
			{
				// A new list is built on every call, so changing the returned list does not affect
				// later calls.
				return new List<string>
				{
					"IsEnabled",
					"IsVisible",
					"ToolTip",
					"HorizontalAlignment",
					"VerticalAlignment",
					"HorizontalSizing",
					"VerticalSizing",
					"MarginTop",
					"MarginBottom",
					"MarginLeft",
					"MarginRight"
				};
			}
		}
		#endregion
		
		#region FrequentlyUsedPropertiesFromBaseClass
		internal override List<string> FrequentlyUsedPropertiesFromBaseClass
		{
			get
			{
				return new List<string>
				{
					"Width",
					"Height"
				};
			}
		}
		#endregion

		#region MinWidth

		/// <summary>
		/// These redeclare MinWidth and MinHeight and forward to the base properties without
		/// changing their behaviour.
		/// </summary>
		new public long? MinWidth
		{
			get { return base.MinWidth; }
			set { base.MinWidth = value; }
		}
        #endregion
		#region MinHeight

		new public long? MinHeight
		{
			get { return base.MinHeight; }
			set { base.MinHeight = value; }
		}

        #endregion

		public IEnumerable<FormControlViewModel> GetRelatedControlsForReference(QueryRelationshipPropertyViewModel relationshipProp)
		{
			// The dot is appended so that a key such as "A" does not match a property named
			// "AB.x".
			string prefix = string.Concat(relationshipProp.Key, ".");

			return TryFindChildren(control => control.QueriedProperties.Any(prop => prop.PropertyName.StartsWith(prefix)));
		}

		#region Culture
		public override void OnCurrentCultureChanged()
		{
			base.OnCurrentCultureChanged();
			foreach (var button in Buttons)
			{
				button.OnCurrentCultureChanged();
			}
		}
		#endregion

		#region Custom properties of FormLayout only
		/// <summary>
		/// ForceModalFormLayout must be used in the following cases:
		/// - form layout opens as "popup" by button clicking sth that does NOT  ensure the opening of a full page form layout modal
		/// - form layout opens as "popup" with programmatic URL call OpenPageInNewWindow()
		/// - QueryForms that open the form layout themselves (no calling of OpenPage[...]!); HowTo test: Select multiple and right click, select "Attributes"
		/// - Wizard inside FormLayout and opened as modal
		/// - ToolConfigurer for Reporting (Test manually then!) 
		/// The reason is that the same form layout might open in full page or modal view and this must be forced properly in these cases!
		/// </summary>
		internal void ForceModalFormLayout()
		{
			// Through the setter, this runs Validate and raises a notification only when the value
			// actually changes.
			ContainerType = FormLayoutContainerKind.ModalDialog;
		}
		#endregion
	}
}
