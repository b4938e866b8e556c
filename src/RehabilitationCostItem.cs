using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the REHABILITATIONCOST section of the input file.
    /// </summary>
    /// <remarks>
    /// The REHABILITATIONCOST section defines the cost of rehabilitating a pipe based on its 
    /// original diameter, post-rehab diameter, and post-rehab Hazen-Williams's C coefficient.
    /// </remarks>
    public class RehabilitationCostItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row gives the cost of rehabilitating one old diameter to a new diameter and
        /// roughness.
        /// </summary>
        private int m_rehabilitationId;
        private int m_costType;
        private float m_oldDiameter;
        private float m_newDiameter;
        private float m_newRoughness;
        private float m_unitCost;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>RehabilitationCostItem</c>.
        /// </summary>
        /// <param name="rehabilitationId">The Darwin id of the rehabilitation element.</param>
        /// <param name="costType">Rehabilitation costs can be configured as either fixed or unit based costs.</param>
        /// <param name="oldDiameter">The pipe's diameter prior to rehabilitation.</param>
        /// <param name="newDiameter">The pipe's diameter after the rehabilitation process.</param>
        /// <param name="newRoughness">The pipe's roughness coefficient after the rehabilitation process.</param>
        /// <param name="unitCost">The cost to rehabilitate the pipe.</param>
        public RehabilitationCostItem(int rehabilitationId, int costType, float oldDiameter, float newDiameter,
            float newRoughness, float unitCost)
        {
            m_rehabilitationId = rehabilitationId;
            m_costType = costType;
            m_oldDiameter = oldDiameter;
            m_newDiameter = newDiameter;
            m_newRoughness = newRoughness;
            m_unitCost = unitCost;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Columns are written in the order id, cost type, old diameter, new diameter, new
            // roughness, cost, with no marker for unset values.
            this.ItemData.Add(m_rehabilitationId);
            this.ItemData.Add(m_costType);
            this.ItemData.Add(m_oldDiameter);
            this.ItemData.Add(m_newDiameter);
            this.ItemData.Add(m_newRoughness);
            this.ItemData.Add(m_unitCost);
        }

        #endregion
    }
}
