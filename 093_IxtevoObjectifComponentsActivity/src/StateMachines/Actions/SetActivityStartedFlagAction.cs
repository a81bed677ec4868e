/*
 * State machine action that sets an activity's IsStarted flag to the True/False choice configured
 * in its "IsStarted" static parameter. GetAction declares that parameter, and ExecuteAction finds
 * it again by the same Id. Unlike the finished-flag action, only IsStarted is written, so clearing
 * it leaves IsFinished as it was. The action is valid only on Project-level state machines whose
 * context stereotypes include Activity or a sub-stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{
	public class SetActivityStartedFlagAction : BaseAction
	{
		#region BaseAction Overrides

		public override string Name => "SetActivityStartedFlagAction";

		/// <summary>
		/// Both conditions must hold: the context element is a Project, and at least one stereotype
		/// is Activity or derives from it.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			// Must be applied on Project level.
			if (!(stateMachine.GetElementContext() is Project))
			{
				return false;
			}

			if (!contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Activity")))
			{
				return false;
			}

			return true;
		}

		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			var processConfigurationTypeData = new ProcessConfigurationTypeData()
			{
				Id = Name,
				FullTypeName = this.GetType().FullName,
				AllowMultiple = false,

				StaticParameterList = new ViewDataCollection<StaticParameterListData>()
			};

			// This Id must match the lookup in ExecuteAction, or the action will do nothing.
			var staticParameterList = new StaticParameterListData()
			{
				Id = "IsStarted",
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
			};
			staticParameterList.StaticParameterListValues.Add(new ParameterListValueData()
			{
				DisplayName = "True",
				Value = true
			});
			staticParameterList.StaticParameterListValues.Add(new ParameterListValueData()
			{
				DisplayName = "False",
				Value = false
			});
			processConfigurationTypeData.StaticParameterList.Add(staticParameterList);

			return processConfigurationTypeData;
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
				IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			// A non-activity context, a missing parameter or a value that does not parse as a
			// boolean all leave the activity unchanged.
			if (!(contextElement is Activity))
			{
				return;
			}

			var parameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == "IsStarted");
			if (parameter == null)
			{
				return;
			}

			var activity = (Activity)contextElement;
			bool value;
			// The stored value is turned into text and parsed without regard to case, so a stored
			// false gives "False" and then false.
			if (!Boolean.TryParse(parameter.Value.ToString(), out value))
			{
				return;
			}
			// Only IsStarted is written here, so IsFinished keeps its value even when IsStarted is
			// set to false.
			activity.IsStarted = value;
		}


		#endregion

	}
}
