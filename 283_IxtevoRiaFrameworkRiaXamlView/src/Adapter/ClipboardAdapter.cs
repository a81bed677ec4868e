using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    /// <summary>
    /// Adapter to create paremeter object for <see cref="SemanticEvents.CopyToClipboard"/>, <see cref="SemanticEvents.CutToClipboard"/>,
    /// <see cref="SemanticEvents.PasteFromClipboard"/> for <see cref="ClipboardStateMachine"/>
    /// </summary>
    public class ClipboardAdapter : BaseAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Unlisted events return an empty base object; the three listed ones return whatever
            // CreateClipboardParams yields.
            var parmas = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.CopyToClipboard:
                    parmas = CreateCopyToClipboardParams(sender, e);
                    break;
                case SemanticEvents.CutToClipboard:
                    parmas = CreateCutToClipboardParams(sender, e);
                    break;
                case SemanticEvents.PasteFromClipboard:
                    parmas = CreatePasteFromClipboardParams(sender, e);
                    break;
            }

            return parmas;
        }

        /// <summary>
        /// Create parameters for <see cref="SemanticEvents.CopyToClipboard"/>
        /// </summary>
        /// <param name="sender"> Event sender, must be an <see cref="object"/></param>
        /// <param name="e"> Event arguments, must be an <see cref="object"/></param>
        /// <returns> Parameters for <see cref="SemanticEvents.CopyToClipboard"/><see cref="object"/></returns>
        protected virtual BaseSemanticEventParams CreateCopyToClipboardParams(object sender, RoutedEventArgs e)
        {
            // Copy and paste share the same builder with isCut false, so subclasses tell them
            // apart only by overriding these entry points.
            return CreateClipboardParams(sender, e);
        }

        /// <summary>
        /// Create parameters for <see cref="SemanticEvents.CutToClipboard"/>
        /// </summary>
        /// <param name="sender"> Event sender, must be an <see cref="object"/></param>
        /// <param name="e"> Event arguments, must be an <see cref="object"/></param>
        /// <returns> Parameters for <see cref="SemanticEvents.CutToClipboard"/>, if param is not valid null</returns>
        protected virtual BaseSemanticEventParams CreateCutToClipboardParams(object sender, RoutedEventArgs e)
        {
            // Cut is the only request that passes isCut as true.
            return CreateClipboardParams(sender, e, true);
        }

        /// <summary>
        /// Create parameters for <see cref="SemanticEvents.PasteFromClipboard"/>
        /// </summary>
        /// <param name="sender"> Event sender, must be an <see cref="object"/></param>
        /// <param name="e"> Event arguments, must be an <see cref="object"/></param>
        /// <returns> Parameters for <see cref="SemanticEvents.PasteFromClipboard"/>, </returns>
        protected virtual BaseSemanticEventParams CreatePasteFromClipboardParams(object sender, RoutedEventArgs e)
        {
            return CreateClipboardParams(sender, e);
        }

        /// <summary>
        /// Create clipboard parameters
        /// </summary>
        /// <param name="sender"> Event sender, must be an <see cref="object"/></param>
        /// <param name="e"> Event arguments, must be an <see cref="object"/></param>
        /// <param name="isCut"> Flag to determine clipboard operation is cut or not</param>
        /// <returns> Parameters for sug-classes</returns>
        protected virtual BaseSemanticEventParams CreateClipboardParams(object sender, RoutedEventArgs e, bool isCut = false)
        {
            // The base implementation yields null for all three clipboard requests, so handlers
            // get null unless a subclass overrides this method.
            return null;
        }
    }
}
