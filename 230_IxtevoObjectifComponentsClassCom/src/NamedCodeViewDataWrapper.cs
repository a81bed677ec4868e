/*
 * Adapts one NamedCodeViewData to INamedCodeViewData by forwarding Name and String to it, so edits
 * through the wrapper land on the same object that GetViewData returns.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
    using System;

    public class NamedCodeViewDataWrapper : INamedCodeViewData
    {
        private NamedCodeViewData namedCode;

        public NamedCodeViewDataWrapper(NamedCodeViewData namedCode)
        {
            // A null item is rejected here, so the forwarding properties never dereference null.
            if (namedCode == null) throw new ArgumentNullException("namedCode");
            this.namedCode = namedCode;
        }

        public string Name { get { return namedCode.Name; } set { namedCode.Name = value; } }
        public string String { get { return namedCode.String; } set { namedCode.String = value; } }

        public NamedCodeViewData GetViewData()
        {
            return namedCode;
        }
    }
}
