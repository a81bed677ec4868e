/*
 * State machine action that sets an activity's IsFinished flag to the True/False choice configured
 * in its "IsFinished" static parameter. GetAction declares that parameter, and ExecuteAction reads
 * it back by the same Id, so the two strings must stay equal. Setting the flag to true also marks
 * the activity as started, while false leaves IsStarted as it was. The action is offered only on
 * Project-level state machines whose context stereotypes include Activity or a sub-stereotype.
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
	public class SetActivityFinishedFlagAction : BaseAction
	{
		#region BaseAction Overrides

		public override string Name => "SetActivityFinishedFlagAction";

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

			// This Id is the key ExecuteAction looks up in the action configuration.
			var staticParameterList = new StaticParameterListData()
			{
				Id = "IsFinished",
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
			};
			// The values are stored as booleans, and ExecuteAction converts them back through
			// their string form.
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
			// boolean all end the action without changing anything.
			if (!(contextElement is Activity))
			{
				return;
			}

			var parameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == "IsFinished");
			if (parameter == null)
			{
				return;
			}

			var activity = (Activity)contextElement;
			bool value;
			// The value is converted with ToString and parsed case-insensitively, so a stored true
			// gives "True" and then true.
			if (!Boolean.TryParse(parameter.Value.ToString(), out value))
			{
				return;
			}

			// Finishing implies starting, so IsStarted is set as well; unfinishing does not reset
			// it.
			if (value)
			{
				activity.IsStarted = true;
			}
			activity.IsFinished = value;
		}
		#endregion

	}
}
