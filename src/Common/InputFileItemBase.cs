using System.Collections;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// A row of an input file section.
	/// </summary>
	public abstract class InputFileItemBase
	{
		#region Fields

		private IList m_itemData;

		#endregion

		#region Public Methods

		/// <summary>
		/// Fills <see cref="ItemData"/> with the row's values in the order they are written.
		/// </summary>
		public abstract void PrepareItemDataForWriting();

		#endregion

		#region Properties

		/// <summary>
		/// Gets the row's values (int, float or string).
		/// </summary>
		public IList ItemData
		{
			get
			{
				if (m_itemData == null)
				{
					m_itemData = new ArrayList();
				}

				return m_itemData;
			}
		}

		#endregion
	}
}
