using System.IO;
using System.Text;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Base of the engine input files: the sections every engine reads, and the writing of the file.
	/// </summary>
	public abstract class InputFileBase
	{
		#region Fields

		/// <summary>
		/// Each section field stays null until its property is first read.
		/// </summary>
		private InputFileSection m_demandSetSection;
		private InputFileSection m_primaryDemandsSection;
		private InputFileSection m_additionalDemandsSection;
		private InputFileSection m_optionsSection;
		private InputFileSection m_gAParametersSection;
		private InputFileSection m_endSection;
		private string m_inputFileText;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the DemandSet section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection DemandSetSection
		{
			get
			{
				if (m_demandSetSection == null)
				{
					m_demandSetSection = new InputFileSection("[DEMANDSET]");
				}

				return m_demandSetSection;
			}
		}

		/// <summary>
		/// Gets the PrimaryDemands section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection PrimaryDemandsSection
		{
			get
			{
				if (m_primaryDemandsSection == null)
				{
					m_primaryDemandsSection = new InputFileSection("[PRIMARYDEMANDS]");
				}

				return m_primaryDemandsSection;
			}
		}

		/// <summary>
		/// Gets the AdditionalDemands section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection AdditionalDemandsSection
		{
			get
			{
				if (m_additionalDemandsSection == null)
				{
					m_additionalDemandsSection = new InputFileSection("[ADDITIONALDEMANDS]");
				}

				return m_additionalDemandsSection;
			}
		}

		/// <summary>
		/// Gets the Options section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection OptionsSection
		{
			get
			{
				if (m_optionsSection == null)
				{
					m_optionsSection = new InputFileSection("[OPTIONS]");
				}

				return m_optionsSection;
			}
		}

		/// <summary>
		/// Gets the GAParameters section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection GAParametersSection
		{
			get
			{
				if (m_gAParametersSection == null)
				{
					m_gAParametersSection = new InputFileSection("[GAPARAMETERS]");
				}

				return m_gAParametersSection;
			}
		}

		/// <summary>
		/// Gets the End section of the input file.
		/// </summary>
		/// <value>The <c>InputFileSection</c> instance.</value>
		public InputFileSection EndSection
		{
			get
			{
				if (m_endSection == null)
				{
					m_endSection = new InputFileSection("[END]");
				}

				return m_endSection;
			}
		}

		/// <summary>
		/// Gets the text of the input file, as rendered by <see cref="PrepareInputFile"/>.
		/// </summary>
		public string InputFileText
		{
			get { return m_inputFileText; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Renders every section into the file's text. Each row's data is prepared here, once, after
		/// all sections have been filled.
		/// </summary>
		public void PrepareInputFile()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				StreamWriter streamWriter = new StreamWriter(stream);
				WriteInputFileSections(streamWriter);
				streamWriter.Flush();
				m_inputFileText = Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		/// <summary>
		/// Writes the rendered input file to a path.
		/// </summary>
		/// <param name="path">The path of the file to write.</param>
		public void WriteInputFile(string path)
		{
			File.WriteAllText(path, InputFileText);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Writes the input file sections in the order the engine reads them.
		/// </summary>
		/// <param name="streamWriter">The active stream writer.</param>
		protected abstract void WriteInputFileSections(StreamWriter streamWriter);

		#endregion
	}
}
