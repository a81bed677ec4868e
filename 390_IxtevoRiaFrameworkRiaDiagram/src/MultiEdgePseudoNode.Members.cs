namespace Ixtevo.RiaFramework.RiaDiagram
{
	public sealed partial class MultiEdgePseudoNode
	{
		/// <summary>
		/// Gets and sets the ZIndex.
		/// </summary>
		public override long ZIndex { get; set; }

		/// <summary>
		/// A pseudo node holds no user input, so there is nothing to validate.
		/// </summary>
		protected override void Validate()
		{
		}
	}
}
