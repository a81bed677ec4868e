/*
 * Keeps one clipboard for the whole process, storing view models only as pairs of ViewDataId and
 * InstanceId, not as objects. SetClipboardEntries takes that identity snapshot of the given
 * non-revision view models and records whether the action was a cut. GetViewModelsfromClipBoard
 * turns the pairs back into view models through ViewModelFactory. ClearClipboard empties the list.
 * All state is static and shared by every caller.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public static class ClipboardService
    {
        /// <summary>
        /// Always swapped for a new list and never changed in place, so an enumeration already
        /// started over the old list is not disturbed by a later Set or Clear.
        /// </summary>
        private static IEnumerable<ClipboardEntry> _clipboardEntries = new List<ClipboardEntry>();

        public static bool IsCut { get; private set; }

        public static void SetClipboardEntries(IEnumerable<ViewModel> viewModels, bool isCut)
        {
            // ToList runs the query now, so the snapshot does not depend on the caller's sequence
            // changing afterwards.
            _clipboardEntries = viewModels.Where(vm => !vm.IsRevisionViewModel)
                                          .Select(vm => ViewModelToClipboardEntry(vm))
                                          .ToList();
            IsCut = isCut;
        }

        /// <summary>
        /// Lookups run only while the result is being enumerated. Entries that TryGetViewModel
        /// cannot resolve are skipped, so the result can be shorter than the list that was set.
        /// </summary>
        public static IEnumerable<ViewModel> GetViewModelsfromClipBoard()
        {
            foreach (var clipboardEntry in _clipboardEntries)
            {
                if (ViewModelFactory.TryGetViewModel(clipboardEntry.ViewDataId, clipboardEntry.InstanceId, out ViewModel viewModel))
                {
                    yield return viewModel;
                }
            }
        }

        public static void ClearClipboard()
        {
            // IsCut keeps its last value here.
            _clipboardEntries = new List<ClipboardEntry>();
        }

        private static ClipboardEntry ViewModelToClipboardEntry(ViewModel viewModel)
        {
            return new ClipboardEntry
            {
                ViewDataId = viewModel.ViewDataId,
                InstanceId = viewModel.InstanceId
            };
        }

        private class ClipboardEntry
        {
            public long InstanceId { get; set; }

            public ViewDataId ViewDataId { get; set; }
        }
    }
}
