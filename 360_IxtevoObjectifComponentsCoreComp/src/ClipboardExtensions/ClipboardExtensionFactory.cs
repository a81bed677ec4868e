/*
 * Discovers clipboard copy and move handlers once and routes each request to one of them. The
 * static constructor fills _extensions by scanning assemblies for exported non-abstract
 * IClipboardExtension classes, and after that the list is only read. Each public operation picks
 * the lowest-Priority extension whose IsValid accepts the session and target, delegates to it, and
 * throws when none accepts.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions
{
    public static class ClipboardExtensionFactory
    {
        /// <summary>
        /// Filled only by Init during static construction and shared by every call that follows.
        /// </summary>
        private static readonly List<IClipboardExtension> _extensions;

        static ClipboardExtensionFactory()
        {
            _extensions = new List<IClipboardExtension>();
            Init();
        }

        /// <summary>
        /// Calling any static member runs the static constructor if it has not run yet, so this
        /// moves the assembly scan to a moment the caller chooses instead of the first clipboard
        /// operation.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static void Init()
        {
            IEnumerable<TypeInfo> clipboardExtensionTypes = AssemblyReader.GetExportedNonAbstractClasses(
                new[] { typeof(IClipboardExtension) },
                new[] { default(AssemblySearchOption), AssemblySearchOption.ExtensionsDirectories, AssemblySearchOption.CoreComponentDirectories });
            foreach (TypeInfo extensionType in clipboardExtensionTypes)
            {
                // Types without a public parameterless constructor are skipped rather than failing
                // the scan.
                if (typeof(IClipboardExtension).IsAssignableFrom(extensionType.Type) && extensionType.Type.GetConstructor(System.Type.EmptyTypes) != null)
                {
                    // Skips the type when construction does not yield an IClipboardExtension.
                    if (!(extensionType.InvokeDefaultConstructor() is IClipboardExtension clipboardExtension))
                        continue;

                    _extensions.Add(clipboardExtension);
                }
            }
        }

        public static ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement target, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            // All three public operations share this lookup and throw the same exception when no
            // extension accepts the target.
            if (!TryGetExtensionForTargetElement(session, target, out IClipboardExtension extension))
                throw new System.Exception("No extension found.");

            return extension.ExecuteCopyForClipboardElements(session, target, clipboardViewDatas, filter);
        }

        public static ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement target, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            if (!TryGetExtensionForTargetElement(session, target, out IClipboardExtension extension))
                throw new System.Exception("No extension found.");

            return extension.ExecuteMoveForClipboardElements(session, target, clipboardViewDatas, filter);
        }

        public static ViewData ValidateTargetAndClipboardElements(RiaSession session, IElement target, IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove)
        {
            if (!TryGetExtensionForTargetElement(session, target, out IClipboardExtension extension))
                throw new System.Exception("No extension found.");

            return extension.ValidateTargetAndClipboardElements(session, target, sourceElements, isMove);
        }

        private static bool TryGetExtensionForTargetElement(RiaSession session, IElement target, out IClipboardExtension extension)
        {
            // Ascending order means the smallest Priority wins. OrderBy is stable, so equal
            // priorities keep discovery order. For example, with valid extensions at 5 and
            // int.MaxValue, the one at 5 is used.
            extension = _extensions
                .OrderBy(e => e.Priority)
                .FirstOrDefault(e => e.IsValid(session, target));
            return extension != null;
        }
    }
}
