namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>The value of a state cell: the state's name and icon.</summary>
    public class ReportStateData
    {
        public string StateText { get; set; }
        public byte[] StateIcon { get; set; }

        public override string ToString() => StateText;
    }
}
