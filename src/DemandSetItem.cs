/*
 * Carries a demand set id and global demand multiplier, appending both to the inherited ItemData
 * when prepared for writing.
 */
using Syrofen.Water.Darwin.Common.Engine.Loader;


namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    public class DemandSetItem : InputFileItemBase
    {   
        public DemandSetItem(int demandSetId, float globalDemandMultiplier)
        {
            m_demandSetId = demandSetId;
            m_globalDemandMultiplier = globalDemandMultiplier;
        }

        /// <summary>
        /// Each call appends the id, then the multiplier; nothing here clears ItemData first.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            ItemData.Add(m_demandSetId);
            ItemData.Add(m_globalDemandMultiplier);
        }

        private int m_demandSetId;
        private float m_globalDemandMultiplier;
    }
}
