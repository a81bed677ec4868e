/*
 * Builds one parameter object for save events and records which object raised the event, so the
 * state machine can refer back to the source.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    public class SaveAdapter : BaseAdapter
    {
        #region Properties

        #endregion Properties

        #region Public and internal methods

        /// <summary>
        /// Ignores semanticEvent, so any event routed to this adapter yields a
        /// SaveSemanticEventParams.
        /// </summary>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var parmas = this.CreateBaseParams<SaveSemanticEventParams>(sender, e, true);
            parmas.Sender = sender;

            return parmas;
        }

        #endregion Public and internal methods

        #region Classes

        public class SaveSemanticEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// Holds the raw sender exactly as passed in, which may be null or of any type.
            /// </summary>
            public object Sender { get; set; }
        }

        #endregion Classes
    }
}
