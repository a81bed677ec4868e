/*
 * One row in RTF conversion: key and RTF as read, plus plain text set by the converter.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade
{
    internal class RtfRecord
    {
        public long Id { get; set; }
        public string RtfText { get; set; }
        public string PlainText { get; set; }
    }
}
