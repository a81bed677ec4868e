/*
 * Derives from a form layout the properties it needs loaded. A depth-first walk collects each
 * distinct property named by control bindings or condition targets, along with its relationship
 * kind, read-only state and optional selection query id. A second walk lists data extension
 * properties, found by reflection on each control type. The private GetRequestedProperties fills
 * one shared FoundBinding list. The public GetRequestedProperties turns that list into request
 * view data, and GetBindings reduces it to the raw bindings. The layout itself is the root control
 * of both walks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions
{
	public static class FormLayoutViewDataExtensions
	{
		/// <summary>
		/// Read-only record of one found property. A null list of additional properties is replaced
		/// by an empty list.
		/// </summary>
		private struct FoundBinding
		{
			private readonly BindingViewData _bindingViewData;
			private readonly RelationshipPropertyKind _relationshipPropertyKind;
			private readonly EntityId _queryInstanceEntityId;
			private readonly List<string> _requestedAdditionalProperties;
			private readonly bool _isReadOnlyBinding;
			private readonly bool _isBoundToMultipleValueControl;

			public FoundBinding(
				BindingViewData bindingViewData, 
				RelationshipPropertyKind relationshipPropertyKind = RelationshipPropertyKind.None, 
				EntityId queryInstanceEntityId = null, 
				List<string> requestedAdditionalProperties = null, 
				bool isReadOnlyBinding = false, 
				bool isBoundToMultipleValueControl = false)
			{
				_bindingViewData = bindingViewData;
				_relationshipPropertyKind = relationshipPropertyKind;
				_queryInstanceEntityId = queryInstanceEntityId;
				_requestedAdditionalProperties = requestedAdditionalProperties ?? new List<string>();
				_isReadOnlyBinding = isReadOnlyBinding;
				_isBoundToMultipleValueControl = isBoundToMultipleValueControl;
			}

			public BindingViewData BindingViewData => _bindingViewData;

			public RelationshipPropertyKind RelationshipPropertyKind => _relationshipPropertyKind;

			public EntityId QueryInstanceEntityId => _queryInstanceEntityId;

			public List<string> RequestedAdditionalProperties => _requestedAdditionalProperties;

			public bool IsReadOnlyBinding => _isReadOnlyBinding;

			public bool IsBoundToMultipleValueControl => _isBoundToMultipleValueControl;
		}

		public static string Serialize(this FormLayoutViewData formLayout, bool serializeDesignerProperties)
		{
			return FormToXmlSerializer.Serialize(formLayout, serializeDesignerProperties, false);
		}

		/// <summary>
		/// Each found binding becomes one RequestedPropertyViewData, in traversal order, and data
		/// extensions are appended afterwards. The formElementReferences argument is only used to
		/// look up query ids for reference controls.
		/// </summary>
		public static RequestedPropertiesViewData GetRequestedProperties(
			this FormLayoutViewData formLayout,
			FormElementReferencesViewData formElementReferences)
		{
			var result = new RequestedPropertiesViewData
			{
				RequestedProperties = new ViewDataCollection<RequestedPropertyViewData>(),
				RequestedDataExtensions = new ViewDataCollection<RequestedDataExtensionData>()
			};

			var foundBindings = new List<FoundBinding>();
			GetRequestedProperties(formLayout, foundBindings, formElementReferences);
			foreach (FoundBinding foundBinding in foundBindings)
			{
				// RecursiveSearch is not stored in FoundBinding. It is true exactly when a
				// selection query id was found for the control.
				var requestedProperty = new RequestedPropertyViewData
				{
					PropertyName = foundBinding.BindingViewData.Name,
					RelationshipPropertyType = foundBinding.RelationshipPropertyKind,
					ContextIsSource = foundBinding.BindingViewData.ContextIsSource,
					QueryInstanceId = foundBinding.QueryInstanceEntityId,
					RecursiveSearch = foundBinding.QueryInstanceEntityId != null,
					RequestedAdditionalProperties = foundBinding.RequestedAdditionalProperties,
					IsReadOnlyBinding = foundBinding.IsReadOnlyBinding,
					IsBoundToMultipleValueControl = foundBinding.IsBoundToMultipleValueControl,
				};
				result.RequestedProperties.Add(requestedProperty);
			}

			// Extensions are not deduplicated, so a key appears once for each control that
			// declares it.
			foreach (RequestedDataExtensionData requestedDataExtension in GetRequestedDataExtensions(formLayout))
			{
				result.RequestedDataExtensions.Add(requestedDataExtension);
			}

			return result;
		}

		/// <summary>
		/// Runs the same walk without element references, so no query ids are looked up. Because
		/// this is an iterator, the tree is walked only when enumeration starts, and again on every
		/// enumeration.
		/// </summary>
		public static IEnumerable<BindingViewData> GetBindings(this FormLayoutViewData formLayout)
		{
			var foundBindings = new List<FoundBinding>();
			GetRequestedProperties(formLayout, foundBindings, null);
			foreach (FoundBinding foundBinding in foundBindings)
			{
				if (foundBinding.BindingViewData != null)
				{
					yield return foundBinding.BindingViewData;
				}
			}
		}

		/// <summary>
		/// Yields every public property of the control's runtime type that carries both DataMember
		/// and ViewDataChildView attributes and whose type is assignable to
		/// FormDataExtensionViewData. Inherited attributes count.
		/// </summary>
		private static IEnumerable<RequestedDataExtensionData> GetRequestedDataExtensions(FormControlViewData formControl)
		{
			foreach (PropertyInfo propertyInfo in formControl.GetType().GetProperties())
			{
				object[] attributes = propertyInfo.GetCustomAttributes(true);
				if (attributes.Any(attr => attr is DataMemberAttribute))
				{
					if (attributes.Any(attr => attr is Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute) && typeof(FormDataExtensionViewData).IsAssignableFrom(propertyInfo.PropertyType))
					{
						yield return new RequestedDataExtensionData { Key = propertyInfo.Name, ViewDataTypeFullName = propertyInfo.PropertyType.FullName };
					}
				}
			}

			// A panel's controls are visited. Only a control that is not a panel is checked for
			// tab pages.
			var panel = formControl as FormControlPanelViewData;
			if (panel != null)
			{
				foreach (FormControlViewData childControl in panel.Controls.Items)
				{
					foreach (RequestedDataExtensionData requestedDataExtensionData in GetRequestedDataExtensions(childControl))
					{
						yield return requestedDataExtensionData;
					}
				}
			}
			else
			{
				var tabControl = formControl as FormControlTabControlViewData;
				if (tabControl != null)
				{
					foreach (FormControlTabPageViewData tabPage in tabControl.TabPages.Items)
					{
						foreach (RequestedDataExtensionData requestedDataExtensionData in GetRequestedDataExtensions(tabPage))
						{
							yield return requestedDataExtensionData;
						}
					}
				}
			}
		}

		/// <summary>
		/// bindingPropertyNames is shared by the whole recursion and serves as both result and
		/// seen-set. An entry found earlier suppresses later duplicates anywhere in the tree. Each
		/// check is a linear scan.
		/// </summary>
		private static void GetRequestedProperties(FormControlViewData formControl, List<FoundBinding> bindingPropertyNames, FormElementReferencesViewData formElementReferences)
		{
			// These are reset for each control, but not for each binding. A kind or variation list
			// set by one binding stays for the control's later bindings and conditions.
			RelationshipPropertyKind relationshipPropertyKind = RelationshipPropertyKind.None;
			List<string> requestedAdditionalProperties = null;

			if (formControl.Bindings != null)
			{
				foreach (BindingViewData binding in formControl.Bindings.Items)
				{
					// A binding is new unless an earlier entry has both the same name and the same
					// ContextIsSource. For example, "Title" bound once with true and once with
					// false gives two entries.
					if (bindingPropertyNames.All(target => target.BindingViewData.Name != binding.Name || target.BindingViewData.ContextIsSource != binding.ContextIsSource))
					{
						// A single-reference control with Key "Property" gives Single, and a
						// multi-reference control gives Multiple. A variations control gives
						// Multiple for any key and also asks for VariationPoint.Name.
						if (formControl is FormControlReferenceViewData && binding.Key == "Property")
						{
							relationshipPropertyKind = RelationshipPropertyKind.Single;
						}
						else if (formControl is FormControlReferencesViewData && binding.Key == "Property")
						{
							relationshipPropertyKind = RelationshipPropertyKind.Multiple;
						}
						else if (formControl is FormControlVariationsViewData)
						{
							// because the variation control doesn't use bindings, we need some default values here
							relationshipPropertyKind = RelationshipPropertyKind.Multiple;
							requestedAdditionalProperties = new List<string> { "VariationPoint.Name" };
						}

						FormReferenceQueryInstanceIdViewData referenceQueryInstanceIdViewData = null;
						if (formElementReferences != null)
						{
							// Only References and ReferringElements controls take the first
							// Selection reference whose ControlName equals their own name. For
							// example, a control "Orders" matches ControlName "Orders". Without a
							// match the id stays null.
							if (formControl is FormControlReferencesViewData || formControl is FormControlReferringElementsViewData)
							{
								referenceQueryInstanceIdViewData = formElementReferences.ChildFormReferences.Items.FirstOrDefault(formRef => formRef.ReferenceKind == FormReferenceKind.Selection && formRef.ControlName == formControl.Name);
							}
						}

						bool isReadOnlyBinding = false;
						// Checked-list boxes mark the binding as multi-valued. Text, date-time,
						// link and memo boxes copy their IsReadOnly flag. Every other control
						// gives false.
						bool isBoundToMultipleValueControl = formControl is FormControlCheckedListBoxViewData;

						var textBoxViewData = formControl as FormControlTextBoxViewData;
						var dateTimeBoxViewData = formControl as FormControlDateTimeBoxViewData;
						var linkViewData = formControl as FormControlLinkViewData;
						var memoViewData = formControl as FormControlMemoViewData;
						if (textBoxViewData != null)
						{
							isReadOnlyBinding = textBoxViewData.IsReadOnly;
						}
						if (dateTimeBoxViewData != null)
						{
							isReadOnlyBinding = dateTimeBoxViewData.IsReadOnly;
						}
						if (linkViewData != null)
						{
							isReadOnlyBinding = linkViewData.IsReadOnly;
						}
						if (memoViewData != null)
						{
							isReadOnlyBinding = memoViewData.IsReadOnly;
						}

						bindingPropertyNames.Add(new FoundBinding(binding, relationshipPropertyKind, referenceQueryInstanceIdViewData?.QueryInstanceId, requestedAdditionalProperties, isReadOnlyBinding, isBoundToMultipleValueControl));
					}
				}
			}

			if (formControl.Conditions != null)
			{
				foreach (ConditionTargetViewData conditionViewData in formControl.Conditions.Items)
				{
					foreach (ConditionViewData condition in conditionViewData.Conditions.Items)
					{
						// Only the name is compared here, not ContextIsSource, so a condition
						// never adds an entry beside an existing one of the same name.
						if (bindingPropertyNames.All(target => target.BindingViewData.Name != condition.BoundPropertyName))
						{
							if (formControl is FormControlReferenceViewData && condition.BoundPropertyName == "Property")
							{
								relationshipPropertyKind = RelationshipPropertyKind.Single;
							}
							else if (formControl is FormControlReferencesViewData && condition.BoundPropertyName == "Property")
							{
								relationshipPropertyKind = RelationshipPropertyKind.Multiple;
							}
							else if (formControl is FormControlVariationsViewData)
							{
								// because the variation control doesn't use bindings, we need some default values here
								relationshipPropertyKind = RelationshipPropertyKind.Multiple;
								requestedAdditionalProperties = new List<string> { "VariationPoint.Name" };
							}

							FormReferenceQueryInstanceIdViewData referenceQueryInstanceIdViewData = null;
							if (formElementReferences != null)
							{
								if (formControl is FormControlReferencesViewData || formControl is FormControlReferringElementsViewData)
								{
									referenceQueryInstanceIdViewData = formElementReferences.ChildFormReferences.Items.FirstOrDefault(formRef => formRef.ReferenceKind == FormReferenceKind.Selection && formRef.ControlName == formControl.Name);
								}
							}

							// Wraps a new BindingViewData that holds just the name, with the
							// read-only and multi-value flags left false.
							bindingPropertyNames.Add(new FoundBinding(new BindingViewData { Name = condition.BoundPropertyName }, relationshipPropertyKind, referenceQueryInstanceIdViewData?.QueryInstanceId, requestedAdditionalProperties));
						}
					}
				}
			}

			var panel = formControl as FormControlPanelViewData;
			if (panel != null)
			{
				foreach (FormControlViewData childControl in panel.Controls.Items)
				{
					GetRequestedProperties(childControl, bindingPropertyNames, formElementReferences);
				}
				return;
			}

			var tabControl = formControl as FormControlTabControlViewData;
			if (tabControl != null)
			{
				foreach (FormControlTabPageViewData tabPage in tabControl.TabPages.Items)
				{
					GetRequestedProperties(tabPage, bindingPropertyNames, formElementReferences);
				}
				return;
			}
		}
	}
}
