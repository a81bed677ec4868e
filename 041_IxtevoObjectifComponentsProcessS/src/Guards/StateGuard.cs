/*
 * Checks the current states of elements reached from a context object. GetGuard describes the
 * guard's configuration: a context navigation with allowed states, an element-count choice of All,
 * One or AtLeastOne, and an operation of In or NotIn. Evaluate reads those parameters and follows
 * the first navigation by reflection, through a wrapper's instance or through an extension-method
 * lookup. It then hands off to a single-element, element-collection or wrapper-collection check,
 * each of which ends in CheckState. The failure message is composed before the check and kept in
 * an instance field that ErrorMessage exposes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
	public class StateGuard
		: IGuard
	{
		#region [IGuard implementation]
		public string Name { get { return "StateGuard"; } }

		/// <summary>
		/// Accepts every configuration; the result never depends on the arguments.
		/// </summary>
		public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			return true;
		}

		/// <summary>
		/// Builds the editor description as three parameter lists in a fixed order: context
		/// navigation with states, then element count, then operation. Each fixed option uses the
		/// same constant for Id and Value, and Evaluate matches against that constant.
		/// </summary>
		public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			ProcessConfigurationTypeData guard = new ProcessConfigurationTypeData()
			{
				Id = this.Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>()
			};
			StaticParameterListData elementListData = StateMachineParameterDataHelper.GetParameterListForContextEntites(session, stateMachine, StateMachineParameterDataHelper.ParameterType.State, true);
			StaticParameterListData elementCountListData = new StaticParameterListData()
			{
				Id = PARAMETER_ELEMENTCOUNT,
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
			};
			elementCountListData.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_ALL, Value = PARAMETERVALUE_ELEMENTCOUNT_ALL });
			elementCountListData.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_ONE, Value = PARAMETERVALUE_ELEMENTCOUNT_ONE });
			elementCountListData.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_AT_LEAST_ONE, Value = PARAMETERVALUE_ELEMENTCOUNT_AT_LEAST_ONE });

			StaticParameterListData operationListData = new StaticParameterListData()
			{
				Id = PARAMETER_OPERATION,
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
			};
			operationListData.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_OPERATION_IN, Value = PARAMETERVALUE_OPERATION_IN });
			operationListData.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_OPERATION_NOTIN, Value = PARAMETERVALUE_OPERATION_NOTIN });

			guard.StaticParameterList.Add(elementListData);
			guard.StaticParameterList.Add(elementCountListData);
			guard.StaticParameterList.Add(operationListData);
			return guard;
		}

		public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
		{
			object contextObject = null;
			// When the configuration's context does not match this element, the guard does not
			// apply and passes. ErrorMessage keeps whatever an earlier call left in it.
			if (!StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, guardConfiguration, contextElement, ref contextObject))
			{
				return true;
			}

			string firstNavigationProperty = null;
			IStereoType firstNavigationStereoType = null;
			string secondNavigationProperty = null;
			IStereoType secondNavigationStereoType = null;
			IList<string> stateList = null;

			// On success this fills in the context object, up to two navigation property names
			// with their stereotypes, and the allowed state list. On failure the else branch sets
			// an invalid-configuration message and the method returns false.
			if (StateMachineParameterDataHelper.GetConfigurationParameter(session, guardConfiguration, contextElement, out contextObject, out firstNavigationProperty, out firstNavigationStereoType, out secondNavigationProperty, out secondNavigationStereoType, out stateList, StateMachineParameterDataHelper.ParameterType.State))
			{

				// A missing ElementCount or Operation parameter fails the guard with a message
				// naming the context state machine.
				var elementCountParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ELEMENTCOUNT);
				if (elementCountParameter == null)
				{
					this._errorMessage = string.Format("_MESSAGE_|StateGuard_Validation_InvalidConfiguration_ElementCount|{0}",
													   contextElement.GetContextStateMachine(session, contextElement.GetElementContext(session)).Name);
					return false;
				}
				var operationParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);
				if (operationParameter == null)
				{
					this._errorMessage = string.Format("_MESSAGE_|StateGuard_Validation_InvalidConfiguration_Operation|{0}",
													   contextElement.GetContextStateMachine(session, contextElement.GetElementContext(session)).Name);
					return false;
				}
				// Both values are cast to string, so a parameter holding a non-string value throws
				// InvalidCastException.
				string elementCountValue = (string)elementCountParameter.Value;
				string operationValue = (string)operationParameter.Value;

				ElementCount elementCount;
				switch (elementCountValue)
				{
					case PARAMETERVALUE_ELEMENTCOUNT_ALL:
						elementCount = ElementCount.All;
						break;
					case PARAMETERVALUE_ELEMENTCOUNT_ONE:
						elementCount = ElementCount.One;
						break;
					case PARAMETERVALUE_ELEMENTCOUNT_AT_LEAST_ONE:
						elementCount = ElementCount.AtLeastOne;
						break;
					// An unrecognized count value makes the guard pass without setting a new
					// message.
					default:
						return true;
				}
				// Any operation value other than NotIn, including null, is treated as In.
				bool negate = operationValue == PARAMETERVALUE_OPERATION_NOTIN;

				// The message is computed before the result is known, so it is set even when the
				// guard then passes.
				this._errorMessage = StateGuard.GetErrorMessageOnEvaluate(contextObject,
																		  firstNavigationProperty,
																		  firstNavigationStereoType,
																		  secondNavigationProperty,
																		  secondNavigationStereoType,
																		  elementCount,
																		  negate,
																		  stateList);

				// The first navigation is resolved in this order: a public property on the context
				// object, then the same property on a wrapper's inner instance (which then
				// replaces the context object), then an extension-method value.
				PropertyInfo firstNavigationPropertyInfo = contextObject.GetType().GetProperty(firstNavigationProperty);
				if (firstNavigationPropertyInfo == null && contextObject is IDomainEntityWrapper)
				{
					var instance = ((IDomainEntityWrapper)contextObject).GetInstance();
					var otherPropertyInfo = instance.GetType().GetProperty(firstNavigationProperty);
					if (otherPropertyInfo != null)
					{
						//use instance instead of wrapper to navigate
						contextObject = instance;
						firstNavigationPropertyInfo = otherPropertyInfo;
					}
				}

				if (firstNavigationPropertyInfo == null)
				{
					// Without a property there is no type to inspect, so the value must be a
					// wrapper collection; anything else throws inside
					// CheckStateOnWrapperCollection.
					object valueAsObject = EntityHelper.TryGetValueOnExtensionMethod(session, contextObject, firstNavigationProperty);
					return StateGuard.CheckStateOnWrapperCollection(contextObject,
																	valueAsObject,
																	firstNavigationProperty,
																	firstNavigationStereoType,
																	secondNavigationProperty,
																	secondNavigationStereoType,
																	stateList,
																	elementCount,
																	negate);
				}
				else if (!firstNavigationPropertyInfo.PropertyType.IsGenericType)
				{
					// A non-generic property is a single reference, so the count setting and
					// second navigation are ignored. A value that is neither an element nor a
					// wrapper, including null, reaches the final return false.
					object navigatedObject = firstNavigationPropertyInfo.GetValue(contextObject, null);
					if (navigatedObject is IElement)
					{
						return StateGuard.CheckState(navigatedObject as IElement,
													 firstNavigationStereoType,
													 stateList,
													 negate);
					}
					else if (navigatedObject is IDomainEntityWrapper)
					{
						return StateGuard.CheckState((navigatedObject as IDomainEntityWrapper).GetInstance() as IElement,
													 firstNavigationStereoType,
													 stateList,
													 negate);
					}
				}
				else
				{
					// A generic property is treated as a collection. Element collections are
					// checked directly; any other value must be a wrapper collection, or an
					// exception is thrown.
					object valueAsObject = firstNavigationPropertyInfo.GetValue(contextObject, null);
					IEnumerable<IElement> valueAsIElementCollection = valueAsObject as IEnumerable<IElement>;
					if (valueAsIElementCollection != null)
					{
						return StateGuard.CheckStateOnElementCollection(valueAsIElementCollection,
																		firstNavigationStereoType,
																		secondNavigationProperty,
																		secondNavigationStereoType,
																		stateList,
																		elementCount,
																		negate);
					}
					else
					{
						return StateGuard.CheckStateOnWrapperCollection(contextObject,
																		valueAsObject,
																		firstNavigationProperty,
																		firstNavigationStereoType,
																		secondNavigationProperty,
																		secondNavigationStereoType,
																		stateList,
																		elementCount,
																		negate);
					}
				}
			}
			else
			{
				this._errorMessage = string.Format("_MESSAGE_|StateGuard_Validation_InvalidConfiguration|{0}",
												   contextElement.GetContextStateMachine(session, contextElement.GetElementContext(session)).Name);
			}
			return false;
		}
		#endregion

		/// <summary>
		/// First keeps only the elements valid for the first navigation's stereotype. Without a
		/// second navigation, All needs every kept element to pass CheckState, while One and
		/// AtLeastOne need at least one. An empty kept list passes for All and fails for the other
		/// two. With a second navigation, each kept element's property is read by reflection and
		/// only targets that are elements are tested.
		/// </summary>
		private static bool CheckStateOnElementCollection(IEnumerable<IElement> valueAsIElementCollection,
														  IStereoType firstNavigationStereoType,
														  string secondNavigationProperty,
														  IStereoType secondNavigationStereoType,
														  IList<string> stateNames,
														  ElementCount elementCount,
														  bool negate)
		{
			// Where is deferred, so the stereotype filter runs again each time firstList is
			// enumerated (Any, All or the loop).
			IEnumerable<IElement> firstList = valueAsIElementCollection.Where(e => StateGuardHelper.IsValidInContext(e, firstNavigationStereoType));
			if (elementCount == ElementCount.AtLeastOne && !firstList.Any())
				return false;

			if (string.IsNullOrEmpty(secondNavigationProperty))
			{
				if (elementCount == ElementCount.All)
					return firstList.All(e => StateGuard.CheckState(e, null, stateNames, negate));
				else
					return firstList.Any(e => StateGuard.CheckState(e, null, stateNames, negate));
			}

			// Stays true while no element target has been tested. Non-element targets, null among
			// them, are skipped rather than failing.
			bool allMustBeNull = true;
			foreach (IElement obj in firstList)
			{
				object objectOnWhichToTest = obj.GetType().GetProperty(secondNavigationProperty).GetValue(obj, null);
				if (objectOnWhichToTest is IElement)
				{
					allMustBeNull = false;
					bool result = StateGuard.CheckState(objectOnWhichToTest as IElement, secondNavigationStereoType, stateNames, negate);
					// All stops at the first failing target; One and AtLeastOne stop at the first
					// passing one.
					if (elementCount == ElementCount.All && !(result))
						return false;
					else if (elementCount != ElementCount.All && result)
						return true;
				}
			}
			// Reached only when no early return fired. All passes because no target failed; the
			// other counts pass only if no target was tested at all. For example, with One and
			// three items whose second property is null, allMustBeNull stays true and the result
			// is true.
			return elementCount == ElementCount.All || allMustBeNull;
		}

		/// <summary>
		/// Applies the same counting rules as the element-collection check to wrappers, filtering
		/// each by its inner instance's stereotype. The second navigation property is looked up on
		/// the wrapper type, and a wrapper that lacks it is skipped. Its value may be a wrapper,
		/// which is unwrapped, or an element. Without a second navigation, each instance that is an
		/// element is tested with no stereotype filter.
		/// </summary>
		private static bool CheckStateOnWrapperCollection(object contextObject,
																  object valueAsObject,
																  string firstNavigationProperty,
																  IStereoType firstNavigationStereoType,
																  string secondNavigationProperty,
																  IStereoType secondNavigationStereoType,
																  IList<string> stateNames,
																  ElementCount elementCount,
																  bool negate)
		{
			IEnumerable<IDomainEntityWrapper> valueAsWrapperCollection = valueAsObject as IEnumerable<IDomainEntityWrapper>;
			// A value that is not a wrapper collection, including null, throws with the context
			// type name and property name.
			if (!(valueAsObject is IEnumerable<IDomainEntityWrapper>))
			{
				throw new Exception(String.Format("Unable to navigate from {0}.{1}", contextObject.GetType().FullName, firstNavigationProperty));
			}

			bool allMustBeNull = true;
			IEnumerable<IDomainEntityWrapper> firstList = valueAsWrapperCollection.Where(wr => StateGuardHelper.IsValidInContext(wr.GetInstance() as IElement, firstNavigationStereoType));
			if (elementCount == ElementCount.AtLeastOne && !firstList.Any())
				return false;
			foreach (IDomainEntityWrapper obj in firstList)
			{
				if (!string.IsNullOrEmpty(secondNavigationProperty))
				{
					PropertyInfo secondNavigationPropertyInfo = obj.GetType().GetProperty(secondNavigationProperty);
					if (secondNavigationPropertyInfo == null)
						continue;

					object objectOnWhichToTest = secondNavigationPropertyInfo.GetValue(obj, null);
					IElement navigatedList = null;
					if (objectOnWhichToTest is IDomainEntityWrapper)
						navigatedList = (objectOnWhichToTest as IDomainEntityWrapper).GetInstance() as IElement;
					else if (objectOnWhichToTest is IElement)
						navigatedList = objectOnWhichToTest as IElement;

					// A null target is skipped like on the element-collection path; a present
					// non-element target throws, whereas the element-collection path skips it.
					if (objectOnWhichToTest == null)
						continue;
					if (navigatedList == null)
						throw new Exception(string.Format("Unable to navigate from {0} to {1}", obj.GetType().FullName, secondNavigationProperty));

					allMustBeNull = false;
					bool result = StateGuard.CheckState(navigatedList, secondNavigationStereoType, stateNames, negate);
					if (elementCount == ElementCount.All && !(result))
						return false;
					else if (elementCount != ElementCount.All && result)
						return true;
				}
				else
				{
					IElement entity = obj.GetInstance() as IElement;
					if (entity != null)
					{
						allMustBeNull = false;
						bool result = StateGuard.CheckState(entity, null, stateNames, negate);
						if (elementCount == ElementCount.All && !(result))
							return false;
						else if (elementCount != ElementCount.All && result)
							return true;
					}
				}
			}

			return elementCount == ElementCount.All || allMustBeNull;
		}

		/// <summary>
		/// Tests one element against the state list. An element with no current state fails even
		/// when negate is set, so NotIn never passes a stateless element.
		/// </summary>
		private static bool CheckState(IElement element, IStereoType filterStereoType, IList<string> stateNames, bool negate)
		{
			if (element.CurrentState == null)
				return false;

			// The stereotype filter is a string prefix test on hierarchical super-stereotype ids:
			// the element passes when its id starts with the filter's id.
			if (filterStereoType != null &&
				!element.StereoType.HierarchicalSuperStereotypeId.StartsWith(filterStereoType.HierarchicalSuperStereotypeId))
			{
				return false;
			}

			// negate flips only the membership test. With states Open and Closed, an element in
			// Draft passes under NotIn and fails under In.
			if (negate)
			{
				return !stateNames.Contains(element.CurrentState.Name);
			}
			else
			{
				return stateNames.Contains(element.CurrentState.Name);
			}
		}

		/// <summary>
		/// Builds a localizable message of the form
		/// _MESSAGE_|key|firstNavigationKey|targetAttribute|states. The second navigation key is
		/// resolved against the type reached by the first navigation. One and AtLeastOne share the
		/// AtLeastOne keys, and negate picks the MustNot variants.
		/// </summary>
		private static string GetErrorMessageOnEvaluate(object contextObject,
														string firstNavigationProperty,
														IStereoType firstNavigationStereoType,
														string secondNavigationProperty,
														IStereoType secondNavigationStereoType,
														ElementCount elementCount,
														bool negate,
														IList<string> stateList)
		{
			string message = "_MESSAGE_|";

			object navigationPropertyContext = StateGuardHelper.GetNavigationPropertyOrMethod(contextObject.GetType(), firstNavigationProperty);
			string firstNavigationKey = StateGuardHelper.ToLocalizationKey(navigationPropertyContext,
																		   firstNavigationProperty,
																		   firstNavigationStereoType);

			string targetAttribute = StateGuardHelper.ToLocalizationKey(StateGuardHelper.GetNavigationPropertyOrMethod(StateGuardHelper.GetNavigationPropertyOrMethodContextType(navigationPropertyContext), secondNavigationProperty),
																		secondNavigationProperty,
																		secondNavigationStereoType);

			// Joins the states with a comma and a space: Open and Closed give "Open, Closed", and
			// an empty list gives an empty string.
			string states = stateList.Aggregate(String.Empty, (acc, st) => acc == String.Empty ? acc += st : acc += ", " + st);

			if (elementCount == ElementCount.All)
			{
				if (negate)
					message += string.Format("StateGuard_Validation_AllElementsMustNotBeInState|{0}|{1}|{2}", firstNavigationKey, targetAttribute, states);
				else
					message += string.Format("StateGuard_Validation_AllElementsMustBeInState|{0}|{1}|{2}", firstNavigationKey, targetAttribute, states);
			}
			else
			{
				if (negate)
					message += string.Format("StateGuard_Validation_AtLeastOneElementMustNotBeInState|{0}|{1}|{2}", firstNavigationKey, targetAttribute, states);
				else
					message += string.Format("StateGuard_Validation_AtLeastOneElementMustBeInState|{0}|{1}|{2}", firstNavigationKey, targetAttribute, states);
			}
			return message;
		}

		/// <summary>
		/// Holds the message from the most recent Evaluate call that reached a message-setting
		/// step. It is instance state, so every such call overwrites it.
		/// </summary>
		public string ErrorMessage { get { return this._errorMessage; } }
		private string _errorMessage;

		/// <summary>
		/// One is evaluated like AtLeastOne, except that only AtLeastOne fails early on an empty
		/// filtered list.
		/// </summary>
		private enum ElementCount
		{
			All,
			One,
			AtLeastOne
		}
		/// <summary>
		/// GetGuard and Evaluate share these parameter ids and option values. Changing one string
		/// changes which stored configurations it matches.
		/// </summary>
		private const string PARAMETER_ELEMENTCOUNT = "ElementCount";
		private const string PARAMETER_OPERATION = "Operation";

		private const string PARAMETERVALUE_ELEMENTCOUNT_ALL = "StateGuard_ElementCount_All";
		private const string PARAMETERVALUE_ELEMENTCOUNT_ONE = "StateGuard_ElementCount_One";
		private const string PARAMETERVALUE_ELEMENTCOUNT_AT_LEAST_ONE = "StateGuard_ElementCount_AtLeastOne";

		private const string PARAMETERVALUE_OPERATION_IN = "StateGuard_Operation_In";
		private const string PARAMETERVALUE_OPERATION_NOTIN = "StateGuard_Operation_NotIn";
	}
}
