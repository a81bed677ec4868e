/*
 * Keeps a list of NamedCodeViewDataWrapper entries over NamedCodeViewData items, filled from an
 * existing sequence or by AddNew, and hands them out as INamedCodeViewData or unwrapped again as
 * view data.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
    using System.Collections.Generic;

    public class NamedCodeViewDataListWrapper : INamedCodeViewDataList
    {
        private List<INamedCodeViewData> namedCodes = new List<INamedCodeViewData>();

        public NamedCodeViewDataListWrapper()
        {
        }

        public NamedCodeViewDataListWrapper(IEnumerable<NamedCodeViewData> namedCodes)
        {
            foreach (NamedCodeViewData nc in namedCodes)
            {
                this.namedCodes.Add(new NamedCodeViewDataWrapper(nc));
            }
        }

        public void AddNew(string name, string code, long index, bool isHidden)
        {
            // The code argument goes into the String property, and the new item is appended after
            // any existing ones.
            namedCodes.Add(new NamedCodeViewDataWrapper(new NamedCodeViewData() { Name = name, String = code, Index = index, IsHidden = isHidden }));
        }

        /// <summary>
        /// Hands out the stored list itself, not a copy, so later AddNew calls show up in it.
        /// </summary>
        public IEnumerable<INamedCodeViewData> GetEnumerator()
        {
            return namedCodes;
        }

        public IEnumerable<NamedCodeViewData> GetViewDatas()
        {
            // The cast holds because the constructor and AddNew store only
            // NamedCodeViewDataWrapper instances; the sequence is lazy and reflects the list at
            // the time it is enumerated.
            foreach (NamedCodeViewDataWrapper nc in namedCodes)
            {
                yield return nc.GetViewData();
            }
        }
    }
}
