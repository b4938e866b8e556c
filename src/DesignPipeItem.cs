using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the DESIGNPIPE section of the input file.
    /// </summary>
    /// <remarks>
    /// The DESIGNPIPE section defines which groups (alternatives and constraints) are  
    /// applicable to the pipes that have been flagged for optimization.
    /// </remarks>
    public class DesignPipeItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// Each row ties one pipe to a constraint group and an option group.
        /// </summary>
        private int m_pipeId;
        private int m_pipeGroupId;
        private int m_optionGroupId;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>DesignPipeItem</c>.
        /// </summary>
        /// <param name="pipeId">The Darwin id of the pipe to be optimized.</param>
        /// <param name="pipeGroupId">
        /// The constraint group Darwin id to be associated with <paramref name="pipeId"/>.
        /// </param>
        /// <param name="optionGroupId">
        /// The alternative group Darwin id to be associated with <paramref name="pipeId"/>.
        /// </param>
        public DesignPipeItem(int pipeId, int pipeGroupId, int optionGroupId)
        {
            m_pipeId = pipeId;
            m_pipeGroupId = pipeGroupId;
            m_optionGroupId = optionGroupId;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // The three trailing dashes always fill the remaining columns, so every row has six
            // values.
            this.ItemData.Add(m_pipeId);
            this.ItemData.Add(m_pipeGroupId);
            this.ItemData.Add(m_optionGroupId);
            this.ItemData.Add("-");
            this.ItemData.Add("-");
            this.ItemData.Add("-");
        }

        #endregion
    }
}
