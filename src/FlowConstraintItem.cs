using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the FLOWCONSTRAINT section of the input file.
    /// </summary>
    /// <remarks>
    /// The FLOWCONSTRAINT section is used to specify and/or override the LowVelocityCutOff, 
    /// MaximumVelocity, and MaximumGradient values for already defined constraint groups.
    /// </remarks>
    public class FlowConstraintItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row per demand alternative and pipe, overriding that pipe group's velocity and
        /// gradient limits.
        /// </summary>
        private int m_demandAlternativeId;
        private int m_pipeId;
        private float m_minimumVelocity;
        private float m_maximumVelocity;
        private float m_maximumGradient;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>FlowConstraintItem</c>.
        /// </summary>
        /// <param name="demandAlternativeId">The demand alternative id.</param>
        /// <param name="pipeId">The pipe id.</param>
        /// <param name="minimumVelocity">The minimum allowable velocity in the pipe.</param>
        /// <param name="maximumVelocity">The maximum allowable velocity in the pipe.</param>
        /// <param name="maximumGradient">The maximum allowable hydraulic gradient in the pipe.</param>
        public FlowConstraintItem(int demandAlternativeId, int pipeId, float minimumVelocity, float maximumVelocity,
            float maximumGradient)
        {
            m_demandAlternativeId = demandAlternativeId;
            m_pipeId = pipeId;
            m_minimumVelocity = minimumVelocity;
            m_maximumVelocity = maximumVelocity;
            m_maximumGradient = maximumGradient;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // The three limits are written as given, with no dash for unset values, so every row
            // carries all five columns.
            this.ItemData.Add(m_demandAlternativeId);
            this.ItemData.Add(m_pipeId);
            this.ItemData.Add(m_minimumVelocity);
            this.ItemData.Add(m_maximumVelocity);
            this.ItemData.Add(m_maximumGradient);
        }

        #endregion
    }
}
