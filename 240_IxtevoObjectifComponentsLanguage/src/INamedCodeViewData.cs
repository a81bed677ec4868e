/*
 * Describes named code blocks for views: each entry pairs a name with its code text, and the list
 * can add entries and enumerate them.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient
{
    using System.Collections.Generic;

    public interface INamedCodeViewData
    {
        string Name { get; set; }
        string String { get; set; }
    }

    public interface INamedCodeViewDataList
    {
        void AddNew(string name, string code, long index, bool isHidden);
        IEnumerable<INamedCodeViewData> GetEnumerator();
    }
}
