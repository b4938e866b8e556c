using System.IO;
using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates the input file for Darwin Designer workspaces.
    /// </summary>
    public class DesignerInputFile : InputFileBase
    {
        #region Fields

        /// <summary>
        /// Each section field stays null until its property is first read, so building the file
        /// allocates only the sections a caller touches before writing.
        /// </summary>
        private InputFileSection m_designGroupSection;
        private InputFileSection m_designPipeSection;
        private InputFileSection m_skipSizeSection;
        private InputFileSection m_newPipeCostSection;
        private InputFileSection m_rehabilitationCostSection;
        private InputFileSection m_pressureConstraintSection;
        private InputFileSection m_flowConstraintSection;
        private InputFileSection m_designSettingSection;
        private InputFileSection m_pressureBenefitSection;
        private InputFileSection m_flowBenefitSection;
        private InputFileSection m_linkStatusSection;
        private InputFileSection m_materialsSection;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>DesignerInputFile</c>.
        /// </summary>
        public DesignerInputFile()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the DesignGroup section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection DesignGroupSection
        {
            // Lazily creates the section on first access; every later call returns the same
            // instance, so items added through this property accumulate in one place.
            get
            {
                if (m_designGroupSection == null)
                {
                    // The bracketed title is the header written for this section, so it must match
                    // exactly what the optimizer reads.
                    m_designGroupSection = new InputFileSection("[DESIGNGROUP]");
                }

                return m_designGroupSection;
            }
        }

        /// <summary>
        /// Gets the DesignPipe section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection DesignPipeSection
        {
            get
            {
                if (m_designPipeSection == null)
                {
                    m_designPipeSection = new InputFileSection("[DESIGNPIPE]");
                }

                return m_designPipeSection;
            }
        }

        /// <summary>
        /// Gets the SkipSize section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection SkipSizeSection
        {
            get
            {
                if (m_skipSizeSection == null)
                {
                    m_skipSizeSection = new InputFileSection("[SKIPSIZE]");
                }

                return m_skipSizeSection;
            }
        }

        /// <summary>
        /// Gets the NewPipeCost section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection NewPipeCostSection
        {
            get
            {
                if (m_newPipeCostSection == null)
                {
                    // This section uses the subclass that sorts and removes duplicate rows before
                    // writing, unlike the other sections here.
                    m_newPipeCostSection = new NewPipeCostInputFileSection("[NEWPIPECOST]");
                }

                return m_newPipeCostSection;
            }
        }

        /// <summary>
        /// Gets the RehabilitationCost section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection RehabilitationCostSection
        {
            get
            {
                if (m_rehabilitationCostSection == null)
                {
                    m_rehabilitationCostSection = new InputFileSection("[REHABILITATIONCOST]");
                }

                return m_rehabilitationCostSection;
            }
        }

        /// <summary>
        /// Gets the PressureConstraint section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection PressureConstraintSection
        {
            get
            {
                if (m_pressureConstraintSection == null)
                {
                    m_pressureConstraintSection = new InputFileSection("[PRESSURECONSTRAINT]");
                }

                return m_pressureConstraintSection;
            }
        }

        /// <summary>
        /// Gets the FlowConstraint section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection FlowConstraintSection
        {
            get
            {
                if (m_flowConstraintSection == null)
                {
                    m_flowConstraintSection = new InputFileSection("[FLOWCONSTRAINT]");
                }

                return m_flowConstraintSection;
            }
        }

        /// <summary>
        /// Gets the DesignSetting section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection DesignSettingSection
        {
            get
            {
                if (m_designSettingSection == null)
                {
                    m_designSettingSection = new InputFileSection("[DESIGNSETTING]");
                }

                return m_designSettingSection;
            }
        }

        /// <summary>
        /// Gets the PressureBenefit section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection PressureBenefitSection
        {
            get
            {
                if (m_pressureBenefitSection == null)
                {
                    m_pressureBenefitSection = new InputFileSection("[PRESSUREBENEFIT]");
                }

                return m_pressureBenefitSection;
            }
        }

        /// <summary>
        /// Gets the FlowBenefit section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection FlowBenefitSection
        {
            get
            {
                if (m_flowBenefitSection == null)
                {
                    m_flowBenefitSection = new InputFileSection("[FLOWBENEFIT]");
                }

                return m_flowBenefitSection;
            }
        }

        /// <summary>
        /// Gets the LinkStatus section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection LinkStatusSection
        {
            get
            {
                if (m_linkStatusSection == null)
                {
                    m_linkStatusSection = new InputFileSection("[LINKSTATUS]");
                }

                return m_linkStatusSection;
            }
        }

        /// <summary>
        /// Gets the Materials section of the input file.
        /// </summary>
        /// <value>The <c>InputFileSection</c> instance.</value>
        public InputFileSection MaterialsSection
        {
            get
            {
                if (m_materialsSection == null)
                {
                    m_materialsSection = new InputFileSection("[MATERIALS]");
                }

                return m_materialsSection;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Writes the input file sections.
        /// </summary>
        /// <param name="streamWriter">The active stream writer.</param>
        protected override void WriteInputFileSections(StreamWriter streamWriter)
        {
            // Design Sections
            this.DesignGroupSection.WriteSection(streamWriter);
            // The write order sets the order of sections in the file; reordering these calls
            // changes the file layout the optimizer receives.
            this.DesignPipeSection.WriteSection(streamWriter);
            this.SkipSizeSection.WriteSection(streamWriter);
            this.NewPipeCostSection.WriteSection(streamWriter);
            this.RehabilitationCostSection.WriteSection(streamWriter);
            this.PressureConstraintSection.WriteSection(streamWriter);
            this.FlowConstraintSection.WriteSection(streamWriter);
            // The demand sections come from the base class and sit between the constraint sections
            // and the design settings.
            this.DemandSetSection.WriteSection(streamWriter);
            this.PrimaryDemandsSection.WriteSection(streamWriter);
            this.AdditionalDemandsSection.WriteSection(streamWriter);
            this.DesignSettingSection.WriteSection(streamWriter);
            this.PressureBenefitSection.WriteSection(streamWriter);
            this.FlowBenefitSection.WriteSection(streamWriter);
            this.LinkStatusSection.WriteSection(streamWriter);
            // Reading each property here creates any section not yet used, so every section header
            // is written even when it holds no rows.
            this.MaterialsSection.WriteSection(streamWriter);

            // Other sections
            this.OptionsSection.WriteSection(streamWriter);
            this.GAParametersSection.WriteSection(streamWriter);
            this.EndSection.WriteSection(streamWriter);
        }

        #endregion
    }
}
