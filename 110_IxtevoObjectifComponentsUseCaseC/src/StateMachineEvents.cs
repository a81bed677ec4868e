/*
 * Defines a string constant naming the state-machine event for changed use-case references, so
 * code raising or handling it shares one spelling.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#pragma warning disable CS0105 // for compatibility with APIs generated from xml docs

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	public class StateMachineEvents

	{
	public const String STATEMACHINE_EVENT_USECASEREFERENCESCHANGED = "UseCaseReferencesChanged";
}
	}
