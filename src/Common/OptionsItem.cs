using System;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Encapsulates a row of data in the OPTIONS section of the input file: a keyword, then its value
	/// when it has one.
	/// </summary>
	public class OptionsItem : InputFileItemBase
	{
		#region Fields

		private string m_name;
		private string m_value;

		#endregion

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <c>OptionsItem</c>.
		/// </summary>
		/// <param name="name">The option keyword.</param>
		/// <param name="value">The option value, or an empty string for a keyword alone.</param>
		public OptionsItem(string name, string value)
		{
			m_name = name;
			m_value = value;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Prepares the item data for writing to the file stream.
		/// </summary>
		public override void PrepareItemDataForWriting()
		{
			this.ItemData.Add(m_name);
			if (!String.IsNullOrEmpty(m_value))
			{
				this.ItemData.Add(m_value);
			}
		}

		#endregion
	}
}
