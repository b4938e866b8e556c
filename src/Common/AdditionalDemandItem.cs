namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Encapsulates a row of data in the ADDITIONALDEMANDS section of the input file.
	/// </summary>
	public class AdditionalDemandItem : InputFileItemBase
	{
		#region Fields

		private int m_demandAlternativeId;
		private int m_nodeId;
		private float m_demand;

		#endregion

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <c>AdditionalDemandItem</c>.
		/// </summary>
		/// <param name="demandAlternativeId">The demand alternative (design event) id.</param>
		/// <param name="nodeId">The node's Darwin id.</param>
		/// <param name="demand">The demand at the node.</param>
		public AdditionalDemandItem(int demandAlternativeId, int nodeId, float demand)
		{
			m_demandAlternativeId = demandAlternativeId;
			m_nodeId = nodeId;
			m_demand = demand;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Prepares the item data for writing to the file stream.
		/// </summary>
		public override void PrepareItemDataForWriting()
		{
			// Columns are written in the order alternative, node, demand.
			this.ItemData.Add(m_demandAlternativeId);
			this.ItemData.Add(m_nodeId);
			this.ItemData.Add(m_demand);
		}

		#endregion
	}
}
