using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the PRESSUREBENEFIT section of the input file.
    /// </summary>
    public class PressureBenefitItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row gives the base pressure for one node under one demand alternative.
        /// </summary>
        private int m_demandAlternativeId;
        private int m_nodeId;
        private float m_basePressure;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>PressureBenefitItem</c>.
        /// </summary>
        /// <param name="demandAlternativeId">The demand alternative id.</param>
        /// <param name="nodeId">The node's Darwin id.</param>
        /// <param name="basePressure">The threshold pressure for a particular demand alternative.</param>
        public PressureBenefitItem(int demandAlternativeId, int nodeId, float basePressure)
        {
            m_demandAlternativeId = demandAlternativeId;
            m_nodeId = nodeId;
            m_basePressure = basePressure;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Columns are written in the order alternative, node, base pressure.
            this.ItemData.Add(m_demandAlternativeId);
            this.ItemData.Add(m_nodeId);
            this.ItemData.Add(m_basePressure);
        }

        #endregion
    }
}
