/*
 * Creates revisions for the elements reached from a state machine's context element through a
 * configured navigation. A helper resolves the start object, a property name, a stereotype filter
 * and an optional second property. ExecuteAction reads that property by reflection, falling back
 * to the wrapped instance or to an extension-method value. Element values and sequences are
 * handled by CreateRevisionOnElementCollection, and wrapper values by
 * CreateRevisionOnWrapperCollection. Both filter by stereotype hierarchy, optionally follow the
 * second property, and pass each result to a new CreateRevisionAction. An unresolved configuration
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
	public class CreateRevisionForReferencesAction : BaseAction
	{
		private const string PARAMETER_NAVIGATION_PATH = "NavigationPath";

		public override string Name
		{
			get { return "CreateRevisionForReferencesAction"; }
		}

		/// <summary>
		/// The action is offered for every state machine, whatever the context stereotypes are.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			return true;
		}

		public override bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction
		{
			get { return true; }
		}

		/// <summary>
		/// Describes the action for configuration: several instances are allowed, there are no
		/// input parameters, and the single static parameter list is built from the state machine's
		/// context entities.
		/// </summary>
		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			var result = new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				InputParameter = new ViewDataCollection<InputParameterData>(),
				SupportedInvokeTypes = SupportedInvokeTypes.ToList()
			};
			var parameterData = StateMachineParameterDataHelper.GetParameterListForContextEntites(session, stateMachine, StateMachineParameterDataHelper.ParameterType.None);
			result.StaticParameterList.Add(parameterData);

			return result;
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			object objectInstance;
			string attributeName;
			IStereoType firstNavigationStereoType;
			string secondNavigationProperty;
			IStereoType secondNavigationStereoType;
			// On success the helper fills the object and property name for the first navigation
			// step, a stereotype filter for that step and an optional second property name; on
			// failure the action simply ends.
			var configurationResult = StateMachineParameterDataHelper.GetConfigurationParameter(session, actionConfiguration, contextElement, out objectInstance, out attributeName, out firstNavigationStereoType, out secondNavigationProperty, out secondNavigationStereoType, StateMachineParameterDataHelper.ParameterType.None);

			if (!configurationResult)
			{
				return;
			}

			// GetProperty only finds public properties on the runtime type, so a null result can
			// still mean the value lives on a wrapped instance or an extension method.
			var propertyInfo = objectInstance.GetType().GetProperty(attributeName);

			// for wrapper
			if (propertyInfo == null && objectInstance is IDomainEntityWrapper)
			{
				// The wrapped instance replaces objectInstance only when it actually has the
				// property, so the later GetValue reads from the object that declares it.
				var wrappedObj = ((IDomainEntityWrapper)objectInstance).GetInstance();
				var wrappedPropertyInfo = wrappedObj.GetType().GetProperty(attributeName);
				if (wrappedPropertyInfo != null)
				{
					objectInstance = wrappedObj;
					propertyInfo = wrappedPropertyInfo;
				}
			}

			if (propertyInfo == null)
			{
				// Neither object declares the property, so the value comes from an extension
				// method; the wrapper path throws if that value is not a sequence of wrappers.
				var extensionValue = EntityHelper.TryGetValueOnExtensionMethod(session, objectInstance, attributeName);
				CreateRevisionOnWrapperCollection(session, objectInstance, extensionValue, attributeName, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, invokeType);
				return;
			}

			// Behaviour from now on
			if (!propertyInfo.PropertyType.IsGenericType)
			{
				// A non-generic property type is treated as a single reference rather than a
				// collection.
				IElement instance = null;
				// attribute of type wrapper
				var value = propertyInfo.GetValue(objectInstance, new object[] { });

				if (value is IElement)
				{
					instance = value as IElement;
				}
				else if (value is IDomainEntityWrapper)
				{
					instance = (value as IDomainEntityWrapper).GetInstance() as IElement;
				}

				// Elements, and values that are neither element nor wrapper (instance stays null
				// and is filtered out), take the element path; only a wrapper that is not an
				// element takes the wrapper path.
				if (value is IElement || !(value is IDomainEntityWrapper))
				{
					CreateRevisionOnElementCollection(session, new[] { instance }, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, invokeType);
				}
				else
				{
					CreateRevisionOnWrapperCollection(session, objectInstance, new[] { (IDomainEntityWrapper)value }, attributeName, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, invokeType);
				}
				return;
			}

			// is IEnumerable
			var valueAsObject = propertyInfo.GetValue(objectInstance, new object[] { });
			// A generic value that is a sequence of IElement goes straight to the element path;
			// anything else goes to the wrapper path, which throws unless it is a sequence of
			// wrappers.
			var valueAsIElementCollection = valueAsObject as IEnumerable<IElement>;
			if (valueAsIElementCollection != null)
			{
				CreateRevisionOnElementCollection(session, valueAsIElementCollection, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, invokeType);
				return;
			}

			CreateRevisionOnWrapperCollection(session, objectInstance, valueAsObject, attributeName, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, invokeType);
		}

		/// <summary>
		/// Creates a revision on each element that passes the stereotype filter, or on the IElement
		/// read from the named second property of each; a non-element value there becomes null and
		/// CreateRevision ignores it.
		/// </summary>
		private static void CreateRevisionOnElementCollection(RiaSession session, IEnumerable<IElement> valueAsIElementCollection, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, InvokeType invokeType)
		{
			var filteredList = valueAsIElementCollection.Where(e => IsValidInContext(e, firstNavigationStereoType));
			if (string.IsNullOrEmpty(secondNavigationProperty))
			{
				foreach (var value in filteredList)
				{
					CreateRevision(session, value, invokeType);
				}
			}
			else
			{
				foreach (var value in filteredList)
				{
					// If an element's type lacks the second property, GetProperty returns null and
					// this call throws.
					var instance = value.GetType().GetProperty(secondNavigationProperty).GetValue(value, new object[] { }) as IElement;
					CreateRevision(session, instance, invokeType);
				}
			}
		}

		/// <summary>
		/// Throws when the value is not a sequence of wrappers. Wrappers are filtered by the
		/// stereotype of their wrapped element. A wrapper type without the second property is
		/// skipped silently, but a property value that resolves to no IElement throws.
		/// </summary>
		private static void CreateRevisionOnWrapperCollection(RiaSession session, object contextObject, object valueAsObject, string firstNavigationProperty, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, InvokeType invokeType)
		{
			var valueAsIDomainEntityWrapperCollection = valueAsObject as IEnumerable<IDomainEntityWrapper>;
			if (valueAsIDomainEntityWrapperCollection == null)
			{
				throw new Exception(string.Format("Unable to navigate from {0}.{1}", contextObject.GetType().FullName, firstNavigationProperty));
			}
			var filteredList = valueAsIDomainEntityWrapperCollection.Where(wr => IsValidInContext(wr.GetInstance() as IElement, firstNavigationStereoType));
			foreach (var value in filteredList)
			{
				if (!string.IsNullOrEmpty(secondNavigationProperty))
				{
					var property = value.GetType().GetProperty(secondNavigationProperty);
					if (property != null)
					{
						var tempInstance = property.GetValue(value, new object[] { });
						IElement elementInstance = null;
						if (tempInstance is IDomainEntityWrapper)
						{
							elementInstance = (tempInstance as IDomainEntityWrapper).GetInstance() as IElement;
						}
						else if (tempInstance is IElement)
						{
							elementInstance = tempInstance as IElement;
						}

						if (elementInstance == null)
						{
							throw new Exception(string.Format("Unable to navigate from {0} to {1}", value.GetType().FullName, secondNavigationProperty));
						}
						CreateRevision(session, elementInstance, invokeType);
					}
				}
				else
				{

					// Without a second property the wrapped element itself gets the revision;
					// wrappers whose instance is not an IElement are skipped.
					var instance = value.GetInstance() as IElement;
					if (instance != null)
					{
						CreateRevision(session, instance, invokeType);
					}
				}
			}
		}

		/// <summary>
		/// Null elements never pass; with no filter all others pass. Otherwise the element's
		/// hierarchical id must start with the filter's: a filter "1.2" accepts "1.2" and "1.2.5",
		/// but also "1.25", because this is a plain prefix test.
		/// </summary>
		private static bool IsValidInContext(IElement contextElement, IStereoType filterStereoType)
		{
			return contextElement != null && (filterStereoType == null || contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(filterStereoType.HierarchicalSuperStereotypeId));
		}

		private static void CreateRevision(RiaSession session, IElement element, InvokeType invokeType)
		{
			// A null target is ignored so that unresolved navigations produce no revision instead
			// of failing.
			if (session == null || element == null)
			{
				return;
			}

			// A fresh CreateRevisionAction per element performs the actual revision.
			var action = new CreateRevisionAction();

			action.CreateRevision(session, element, invokeType);
		}
	}
}
