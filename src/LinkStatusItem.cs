using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the LINKSTATUS section of the input file.
    /// </summary>
    /// <remarks>
    /// The LINKSTATUS section defines the status of a link during a particular 
    /// demand scenario.
    /// </remarks>
    public class LinkStatusItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row gives a link's status under one demand alternative.
        /// </summary>
        private int m_demandAlternativeId;
        private int m_linkId;
        private int m_linkType;
        private int m_status;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>LinkStatusItem</c>.
        /// </summary>
        /// <param name="demandAlternativeId">The demand alternative id.</param>
        /// <param name="linkId">The Darwin link id.</param>
        /// <param name="linkType">The Darwin link type flag.</param>
        /// <param name="status">The alternative's status for the link for the specified demand.</param>
        public LinkStatusItem(int demandAlternativeId, int linkId, int linkType, int status)
        {
            m_demandAlternativeId = demandAlternativeId;
            m_linkId = linkId;
            m_linkType = linkType;
            m_status = status;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Columns are written in the order alternative, link, link type, status.
            this.ItemData.Add(m_demandAlternativeId);
            this.ItemData.Add(m_linkId);
            this.ItemData.Add(m_linkType);
            this.ItemData.Add(m_status);
        }

        #endregion
    }
}
