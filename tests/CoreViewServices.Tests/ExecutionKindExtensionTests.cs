/*
 * Checks which localization key GetLocalizationKeyForActiveContext returns for an execution kind,
 * depending on the loaded workspace. LoadedWorkspace is a RealProxy implementing IWorkspaceService
 * that answers only the active organization and the program and portfolio flags. Load installs its
 * transparent proxy as the global workspace service, and the tests then read keys for several
 * kinds under different contexts.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace CoreViewServices.Tests
{
    /// <summary>
    /// The localization key an execution kind is shown under, for the context the workspace has
    /// loaded (the workspace, 395's service, is played by a proxy answering the three questions).
    /// </summary>
    public class ExecutionKindExtensionTests
    {
        /// <summary>
        /// Every IWorkspaceService call arrives at Invoke as a message; a method other than the
        /// three answered throws NotSupportedException, so an unexpected call fails the test.
        /// </summary>
        private sealed class LoadedWorkspace : RealProxy
        {
            private readonly ViewModel _organization;
            private readonly bool _program;
            private readonly bool _portfolio;

            public LoadedWorkspace(ViewModel organization, bool program, bool portfolio) : base(typeof(IWorkspaceService))
            {
                _organization = organization;
                _program = program;
                _portfolio = portfolio;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Picks the answer by method name; the cast on the last branch gives the
                // conditional chain the type object, so the booleans are boxed.
                object answer =
                    call.MethodName == nameof(IWorkspaceService.GetActiveOrganization) ? _organization :
                    call.MethodName == nameof(IWorkspaceService.CurrentContextIsProgram) ? _program :
                    call.MethodName == nameof(IWorkspaceService.CurrentContextIsPortfolio) ? (object)_portfolio :
                    throw new NotSupportedException(call.MethodName);
                // Returns the answer with no out arguments to the caller of the proxy.
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// GetTransparentProxy gives an object implementing IWorkspaceService that forwards each
        /// call to Invoke.
        /// </summary>
        private static void Load(ViewModel organization, bool program, bool portfolio) =>
            WorkspaceService.SetWorkspaceServiceInstance((IWorkspaceService)new LoadedWorkspace(organization, program, portfolio).GetTransparentProxy());

        [Fact]
        public void AnOrganizationNamesTheVariantButAPlanningPeriodStaysWithThePortfolio()
        {
            // With an organization and both flags true, the variant is named for the organization,
            // the planning period for the portfolio, and Query gets no context suffix.
            Load(new ViewModel(), program: true, portfolio: true);

            Assert.Equal("ExecutionKind_ExecutionVariant_CONTEXTORGANIZATION", ExecutionKind.ExecutionVariant.GetLocalizationKeyForActiveContext());
            Assert.Equal("ExecutionKind_PlanningPeriod_CONTEXTPORTFOLIO", ExecutionKind.PlanningPeriod.GetLocalizationKeyForActiveContext());
            Assert.Equal("ExecutionKind_Query", ExecutionKind.Query.GetLocalizationKeyForActiveContext());
        }

        [Fact]
        public void WithoutAnOrganizationAProgramNamesTheVariantBeforeItsPortfolio()
        {
            // Without an organization the program flag wins over the portfolio flag, giving the
            // PROGRAM suffix.
            Load(null, program: true, portfolio: true);

            Assert.Equal("ExecutionKind_ExecutionVariant_CONTEXTPROGRAM", ExecutionKind.ExecutionVariant.GetLocalizationKeyForActiveContext());
        }
    }
}
