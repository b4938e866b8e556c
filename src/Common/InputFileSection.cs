using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// A titled section of an input file, holding its rows.
	/// </summary>
	public class InputFileSection
	{
		#region Fields

		/// <summary>
		/// Numbers are written in English culture, so the decimal point is always '.'.
		/// </summary>
		public static readonly CultureInfo EnglishCultureInfo = CultureInfo.GetCultureInfo("en-US");

		private string m_sectionTitle;
		private IList m_sectionData;

		#endregion

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <c>InputFileSection</c>.
		/// </summary>
		/// <param name="sectionTitle">The title line written before the rows.</param>
		public InputFileSection(string sectionTitle)
		{
			m_sectionTitle = sectionTitle;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a row to the section.
		/// </summary>
		/// <param name="item">The row.</param>
		public void AddInputFileItem(InputFileItemBase item)
		{
			SectionData.Add(item);
		}

		/// <summary>
		/// Prepares the section data for writing. A plain section writes its rows in the order they
		/// were added.
		/// </summary>
		public virtual void PrepareSectionForWriting()
		{
		}

		/// <summary>
		/// Writes the title, then one line per row with its values separated by spaces.
		/// </summary>
		/// <param name="streamWriter">The active stream writer.</param>
		public void WriteSection(StreamWriter streamWriter)
		{
			PrepareSectionForWriting();
			streamWriter.WriteLine(m_sectionTitle);

			foreach (InputFileItemBase item in SectionData)
			{
				item.PrepareItemDataForWriting();
				string[] values = new string[item.ItemData.Count];
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = Convert.ToString(item.ItemData[i], EnglishCultureInfo);
				}

				streamWriter.WriteLine(String.Join(" ", values));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the section's rows (<see cref="InputFileItemBase"/>).
		/// </summary>
		public IList SectionData
		{
			get
			{
				if (m_sectionData == null)
				{
					m_sectionData = new ArrayList();
				}

				return m_sectionData;
			}
		}

		#endregion
	}
}
