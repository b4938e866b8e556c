using System;
using System.Collections;
using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates the NEWPIPECOST section of the input file.
    /// </summary>
    /// <remarks>
    /// Eliminates duplicate NewPipeCostItems before writing to input file.
    /// </remarks>
    public class NewPipeCostInputFileSection : InputFileSection
    {        
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>NewPipeCostInputFileSection</c>.
        /// </summary>
        /// <param name="sectionTitle">The section title.</param>
        public NewPipeCostInputFileSection(string sectionTitle) : base(sectionTitle)
        {
        }

        #endregion
                        
        #region Public Methods

        /// <summary>
        /// Prepares the section data for writing.
        /// </summary>
        public override void PrepareSectionForWriting()
        {
            // The items are used as keys, so the list sorts them with NewPipeCostItem.CompareTo,
            // and items that compare equal count as duplicates.
            SortedList sortedListContainer = new SortedList();

            // Every item in the section must be a NewPipeCostItem, or the cast in this loop
            // throws.
            foreach (NewPipeCostItem item in this.SectionData)
            {
                // Contains uses CompareTo, so a row equal in all five fields is kept only once.
                if (sortedListContainer.Contains(item) == false)
                {
                    sortedListContainer.Add(item, null);
                }
            }

            // The section is rebuilt from the sorted keys, so rows are written in sorted order,
            // not the order they were added.
            this.SectionData.Clear();

            // Sort the list
            foreach (NewPipeCostItem item in sortedListContainer.Keys)
            {
                this.SectionData.Add(item);
            }
        }

        #endregion
    };

    /// <summary>
    /// Encapsulates a row of data in the NEWPIPECOST section of the input file.
    /// </summary>
    /// <remarks>
    /// The NEWPIPECOST section specifies the cost of adding a new pipe into an option group. 
    /// Each new pipe must be associated with an option group for which COST benefit was already defined.
    /// </remarks>
    public class NewPipeCostItem : InputFileItemBase, IComparable
    {
        #region Fields

        /// <summary>
        /// All five fields take part in the sort and in duplicate detection.
        /// </summary>
        private int m_optionGroupId;
        private float m_diameter;
        private float m_roughness;
        private float m_unitCost;
        private int m_materialId;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>NewPipeCostItem</c>.
        /// </summary>
        /// <param name="optionGroupId">The option group Darwin id.</param>
        /// <param name="diameter">The diameter of the new pipe.</param>
        /// <param name="roughness">The roughness of the new pipe.</param>
        /// <param name="unitCost">The unit cost of pipe corresponding to the diameter.</param>
        /// <param name="materialId">THe material Darwin id that corresponds to the roughness coefficent.</param>
        public NewPipeCostItem(int optionGroupId, float diameter, float roughness, float unitCost, int materialId)
        {
            m_optionGroupId = optionGroupId;
            // Zero diameter and roughness become 0.001 before comparison, so an item given 0 and
            // one given 0.001 count as duplicates.
            m_diameter = diameter == 0 ? 0.001f : diameter;
            m_roughness = roughness == 0 ? 0.001f : roughness;
            m_unitCost = unitCost;
            m_materialId = materialId;
        }

        #endregion

        #region IComparable interface

        /// <summary>
        /// Custom compare to method for sorting subclass of SortedList.
        /// </summary>
        /// <param name="obj">NewPipeCostItem object</param>
        /// <returns>Enum Comparison value</returns>
        public int CompareTo(Object obj)
        {
            // Sort keys run diameter, roughness, unit cost, material, then option group, so rows
            // come out grouped by diameter rather than by group.
            if (obj is NewPipeCostItem other)
            {
                int cresult = m_diameter.CompareTo(other.m_diameter);
                if (cresult != 0) return cresult;

                cresult = m_roughness.CompareTo(other.m_roughness);
                if (cresult != 0) return cresult;

                cresult = m_unitCost.CompareTo(other.m_unitCost);
                if (cresult != 0) return cresult;

                cresult = m_materialId.CompareTo(other.m_materialId);
                if (cresult != 0) return cresult;

                return m_optionGroupId.CompareTo(other.m_optionGroupId);
            }

            // Comparing with any other type throws, including null.
            throw new ArgumentException("CompareTo: Object is not a NewPipeCostItem");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            this.ItemData.Add(m_optionGroupId);
            this.ItemData.Add(m_diameter);
            this.ItemData.Add(m_roughness);
            this.ItemData.Add(m_unitCost);
            this.ItemData.Add(m_materialId);
        }

        #endregion
    };
}
