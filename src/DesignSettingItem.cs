using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the DESIGNSETTING section of the input file.
    /// </summary>
    public class DesignSettingItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// One row sets one boundary element's value for one demand alternative.
        /// </summary>
        private int m_demandAlternativeId;
        private int m_elementId;
        private int m_boundaryType;
        private float m_setting;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>DesignSettingItem</c>.
        /// </summary>
        /// <param name="demandAlternativeId">Demand alternative Darwin id.</param>
        /// <param name="elementId">The Darwin id of the boundary element that is being set for a specific demand scenario.</param>
        /// <param name="boundaryType">A Darwin specific designator for the boudary element being set.</param>
        /// <param name="setting">The design setting value.</param>
        public DesignSettingItem(int demandAlternativeId, int elementId, int boundaryType, float setting)
        {
            m_demandAlternativeId = demandAlternativeId;
            m_elementId = elementId;
            m_boundaryType = boundaryType;
            m_setting = setting;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Columns are written in the order alternative, element, boundary type, setting.
            this.ItemData.Add(m_demandAlternativeId);
            this.ItemData.Add(m_elementId);
            this.ItemData.Add(m_boundaryType);
            this.ItemData.Add(m_setting);
        }

        #endregion
    }
}
