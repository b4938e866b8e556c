using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the SKIPSIZE section of the input file.
    /// </summary>
    /// <remarks>
    /// The SKIPSIZE section defines which diameters will NOT be evaluated during 
    /// the optimization process. Each DESIGN group can have at least one skip size 
    /// listed in this section.
    /// </remarks>
    public class SkipSizeItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row lists the diameters the optimizer skips for one group.
        /// </summary>
        private int m_groupId;
        private float[] m_skipSizes;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>SkipSizeItem</c>.
        /// </summary>
        /// <param name="groupId">The Darwin id of the group to be skipped.</param>
        /// <param name="skipSizes">The skip sizes.</param>
        public SkipSizeItem(int groupId, float[] skipSizes)
        {
            m_groupId = groupId;
            m_skipSizes = skipSizes;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            this.ItemData.Add(m_groupId);

            // Skip sizes are considered optional.
            if (m_skipSizes.Length > 0)
            {
                // The "csv" marker precedes the sizes; {150, 200} writes "csv", 150, 200.
                this.ItemData.Add("csv");
                for (int i = 0; i < m_skipSizes.Length; i++)
                {
                    this.ItemData.Add(m_skipSizes[i]);
                }
            }
            else
            {
                this.ItemData.Add("-");
            }
        }

        #endregion
    };
}
