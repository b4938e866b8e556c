namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Encapsulates a row of data in the PRIMARYDEMANDS section of the input file: a junction's
	/// demand at the design event's time, in the same columns as an additional demand.
	/// </summary>
	public class PrimaryDemandItem : AdditionalDemandItem
	{
		/// <summary>
		/// Initializes a new instance of the <c>PrimaryDemandItem</c>.
		/// </summary>
		/// <param name="demandAlternativeId">The demand alternative (design event) id.</param>
		/// <param name="nodeId">The junction's Darwin id.</param>
		/// <param name="demand">The demand at the junction.</param>
		public PrimaryDemandItem(int demandAlternativeId, int nodeId, float demand)
			: base(demandAlternativeId, nodeId, demand)
		{
		}
	}
}
