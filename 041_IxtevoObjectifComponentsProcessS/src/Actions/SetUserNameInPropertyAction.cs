/*
 * Adds a state machine action that writes the current database user into a property of the context
 * element, or clears it. GetAction describes the configuration: a list of candidate properties
 * gathered from the state machine's stereotypes, plus a Set/Reset operation list. ExecuteAction
 * reads the same two parameter ids back from the action configuration. It then writes the user's
 * full name into a string property, or the matching project user into a project-user reference
 * property. IsValid offers the action only when the state machine's element context is a Project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
	public class SetUserNameInPropertyAction : BaseAction
	{
		/// <summary>
		/// These ids are shared by GetAction and SetUserInUserDefinedProperty, so a value changed
		/// here must match on both sides or configured parameters will no longer be found.
		/// </summary>
		private const string PARAMETER_PROPERTY = "PARAMETER_PROPERTY";
		private const string PARAMETER_OPERATION = "Operation";
		private const string PARAMETERVALUE_OPERATION_SET = "SetUserNameInPropertyAction_Operation_Set";
		private const string PARAMETERVALUE_OPERATION_RESET = "SetUserNameInPropertyAction_Operation_Reset";

		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			ProcessConfigurationTypeData result = new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				SupportedInvokeTypes = SupportedInvokeTypes.ToList()
			};

			// If anything fails while the lists are built, the exception is swallowed before
			// either list is added, and the result goes back with an empty StaticParameterList.
			try
			{
				StaticParameterListData omProperties = new StaticParameterListData
				{
					Id = PARAMETER_PROPERTY,
					StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
				};

				StaticParameterListData operation = new StaticParameterListData
				{
					Id = PARAMETER_OPERATION,
					StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
				};

				operation.StaticParameterListValues.Add(new ParameterListValueData
				{
					DisplayName = PARAMETERVALUE_OPERATION_SET,
					Value = PARAMETERVALUE_OPERATION_SET
				});
				operation.StaticParameterListValues.Add(new ParameterListValueData
				{
					DisplayName = PARAMETERVALUE_OPERATION_RESET,
					Value = PARAMETERVALUE_OPERATION_RESET
				});

				IStereoType projectUserStereoType = session.GetGlobalStereoTypeByType(typeof(ProjectUser));
				IElement contextOfStateMachine = stateMachine.GetElementContext(session);

				// Each stereotype is searched first for reference properties and then for string
				// properties, with one entry per property name across all stereotypes; the first
				// occurrence wins.
				foreach (IStereoType stereoType in stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType))
				{
					foreach (IPropertyType propertyType in stereoType.GetPropertyTypes(contextOfStateMachine).Where(p => p.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY))
					{
						// Reference properties qualify only when they accept the global
						// ProjectUser stereotype; for example, if two stereotypes both define a
						// qualifying "Owner", only one entry is listed.
						if (!omProperties.StaticParameterListValues.Items.Any(e => e.DisplayName == propertyType.Name) && propertyType.AcceptedStereoType == projectUserStereoType)
						{
							ParameterListValueData parameterValue = new ParameterListValueData
							{
								SubParameter = new ViewDataCollection<StaticParameterListData>(),
								Value = propertyType.Name,
								DisplayName = propertyType.Name
							};
							omProperties.StaticParameterListValues.Add(parameterValue);
						}
					}

					foreach (IPropertyType propertyType in stereoType.GetPropertyTypes(contextOfStateMachine).Where(p => p.Type == PropertyTypeType.PTT_STRINGPROPERTY))
					{
						// String properties are listed whatever they hold, because any string can
						// take the user's full name.
						if (!omProperties.StaticParameterListValues.Items.Any(e => e.DisplayName == propertyType.Name))
						{
							ParameterListValueData parameterValue = new ParameterListValueData
							{
                                SubParameter = new ViewDataCollection<StaticParameterListData>(), 
								Value = propertyType.Name,
                                DisplayName = propertyType.Name
                            };
							omProperties.StaticParameterListValues.Add(parameterValue);
						}
					}
				}

				result.StaticParameterList.Add(omProperties);
				result.StaticParameterList.Add(operation);
			}
			catch (Exception)
			{
			}

			return result;
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
		                                   IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			SetUserInUserDefinedProperty(session, contextElement, actionConfiguration);
		}

		private void SetUserInUserDefinedProperty(RiaSession session, IElement contextElement, ConfigurationType actionConfiguration)
		{
			// Both a database user and an element context are needed; without either, the action
			// does nothing.
			DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
			IElement contextOfElement = contextElement.GetElementContext(session);

			if (databaseUser == null || contextOfElement == null)
			{
				return;
			}

			// The project user is resolved only for a Project context; otherwise it stays null, so
			// a Set on a reference property writes null.
			ProjectUser projectUser = null;
			if (contextOfElement is Project)
			{
				projectUser = databaseUser.GetProjectUser((Project)contextOfElement);
			}

			Parameter propertyParam = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROPERTY);
			if (propertyParam == null)
			{
				return;
			}

			// The configured value is cast directly, so it must be a string.
			string propertyName = (string)propertyParam.Value;

			// The name is resolved against the element's own stereotype, so a property listed from
			// another stereotype of the state machine may not be found here, and the action then
			// ends.
			IPropertyType propertyType = contextElement.StereoType.GetPropertyTypeByName(propertyName, contextOfElement);
			if (propertyType == null)
			{
				return;
			}

			Parameter types = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);

			// A missing Operation parameter means Set, and any value other than the Reset string
			// is also treated as Set.
			string param = PARAMETERVALUE_OPERATION_SET;
			if (types != null)
			{
				param = (string)types.Value;
			}

			// Reset clears the property to null by the setter that matches its type.
			if (param == PARAMETERVALUE_OPERATION_RESET)
			{
				if (propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY)
				{
					contextElement.SetPropertyValueAsString(session, propertyName, null, contextOfElement);
				}
				else if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
				         propertyType.AcceptedStereoType == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					contextElement.SetPropertyValueAsReference(session, propertyName, null, contextOfElement);
				}
			}
			else
			{
				// Only string properties and reference properties that accept ProjectUser are
				// written; other property types are left unchanged.
				if (propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY)
				{
					contextElement.SetPropertyValueAsString(session, propertyName, databaseUser.FullName, contextOfElement);
				}
				else if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
				         propertyType.AcceptedStereoType == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					contextElement.SetPropertyValueAsReference(session, propertyName, projectUser, contextOfElement);
				}
			}
		}


		/// <summary>
		/// Only the state machine's element context is checked; contextStereoTypes is not used.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			if (!(stateMachine.GetElementContext() is Project))
			{
				return false;
			}

			return true;
		}
	}
}
