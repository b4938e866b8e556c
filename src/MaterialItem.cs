using System;
using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the MATERIALS section of the input file.
    /// </summary>
    public class MaterialItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// Maps a material id to the name written beside it.
        /// </summary>
        private int m_materialId;
        private string m_materialName;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>MaterialItem</c>.
        /// </summary>
        /// <param name="materialId">The Darwin id of the material.</param>
        /// <param name="materialName">The name of the material.</param>
        public MaterialItem(int materialId, string materialName)
        {
            m_materialId = materialId;
            m_materialName = materialName;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            this.ItemData.Add(m_materialId);
            // Spaces become underscores so the name stays one token, e.g. "Ductile Iron" is
            // written as "Ductile_Iron". A null name throws here.
            m_materialName = m_materialName.Replace(" ", "_");
            this.ItemData.Add(m_materialName);
        }

        #endregion
    }
}
