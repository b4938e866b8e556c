using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the PRESSURECONSTRAINT section of the input file.
    /// </summary>
    /// <remarks>
    /// The PRESSURECONSTRAINT section specifies the minimum and maximum pressures at each node 
    /// in the system for various demand scenarios.
    /// </remarks>
    public class PressureConstraintItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row gives the pressure limits for one node under one demand alternative.
        /// </summary>
        private int m_demandAlternativeId;
        private int m_nodeId;
        private float m_minimumPressure;
        private float m_maximumPressure;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>PressureConstraintItem</c>.
        /// </summary>
        /// <param name="demandAlternativeId">The demand alternative id.</param>
        /// <param name="nodeId">The node's Darwin id.</param>
        /// <param name="minimumPressure">The minimum allowable pressure on a node.</param>
        /// <param name="maximumPressure">The maximum allowable pressure on a node.</param>
        public PressureConstraintItem(int demandAlternativeId, int nodeId, float minimumPressure, float maximumPressure)
        {
            m_demandAlternativeId= demandAlternativeId;
            m_nodeId = nodeId;
            m_minimumPressure = minimumPressure;
            m_maximumPressure = maximumPressure;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Both limits are always written, with no marker for unset values.
            this.ItemData.Add(m_demandAlternativeId);
            this.ItemData.Add(m_nodeId);
            this.ItemData.Add(m_minimumPressure);
            this.ItemData.Add(m_maximumPressure);
        }

        #endregion
    };
}
