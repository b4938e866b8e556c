using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates a row of data in the DESIGNGROUP section of the input file.
    /// </summary>
    /// <remarks>
    /// The DESIGNGROUP section defines groups of pipes, and their constraints, that share the
    /// same design.
    /// </remarks>
    public class DesignGroupItem : InputFileItemBase
    {
        #region Fields

        /// <summary>
        /// Row fields, written in declaration order by PrepareItemDataForWriting.
        /// </summary>
        private int m_groupId;
        private int m_groupType;
        private float m_minimumDiameter;
        private float m_maximumDiameter;
        private float m_trialDiameter;
        private int m_trialAction;
        private int[] m_possibleActions;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>DesignGroupItem</c>.
        /// </summary>
        /// <param name="groupId">The group's Darwin id.</param>
        /// <param name="groupType"><see cref="OptionGroupType"/> enumeration.</param>
        /// <param name="minimumDiameter">The minimum allowable diameter within the group.</param>
        /// <param name="maximumDiameter">The maximum allowable diameter within the group.</param>
        /// <param name="trialDiameter">The trial diameter from which to start optimization process.</param>
        /// <param name="trialAction">This is no longer used but must be included for backwards compatibility.</param>
        /// <param name="possibleActions">This is no longer used but must be included for backwards compatibility.</param>
        public DesignGroupItem(int groupId, int groupType, float minimumDiameter, float maximumDiameter, 
            float trialDiameter, int trialAction, int[] possibleActions)
        {
            m_groupId = groupId;
            m_groupType = groupType;
            m_minimumDiameter = minimumDiameter;
            m_maximumDiameter = maximumDiameter;
            m_trialDiameter = trialDiameter;
            m_trialAction = trialAction;
            m_possibleActions = possibleActions;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prepares the item data for writing to the file stream.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            // Column order is fixed: id, type, minimum, maximum, trial diameter, trial action,
            // then the action list.
            this.ItemData.Add(m_groupId);
            this.ItemData.Add(m_groupType);

            // Minimum diameter is considered optional.
            if (m_minimumDiameter >= 0)
            {
                this.ItemData.Add(m_minimumDiameter);
            }
            else
            {
                this.ItemData.Add("-");
            }

            // Maximum diameter is considered optional.
            if (m_maximumDiameter >= 0)
            {
                this.ItemData.Add(m_maximumDiameter);
            }
            else
            {
                this.ItemData.Add("-");
            }

            // Trial diameter is considered optional.
            // Zero values must be set to the min value or optimization fails.
            if (m_trialDiameter >= 0)
            {
                this.ItemData.Add(m_trialDiameter == 0 ? 0.001f : m_trialDiameter);
            }
            else
            {
                this.ItemData.Add("-");
            }
            
            // Trial action is considered optional.
            if (m_trialAction > 0)
            {
                this.ItemData.Add(m_trialAction);
            }
            else
            {
                this.ItemData.Add("-");
            }

            // Possible actions are considered optional.
            if (m_possibleActions.Length > 0)
            {
                // The "csv" marker precedes a list of values; an array {1, 3} writes "csv", 1, 3.
                this.ItemData.Add("csv");

                for (int i = 0; i < m_possibleActions.Length; i++)
                {
                    this.ItemData.Add(m_possibleActions[i]);
                }
            }
            else
            {
                this.ItemData.Add("-");
            }
        }

        #endregion
    }        
}
