// Stands in for the modelling platform's Syrofen.Support.Support: an ordered list of element ids.
using System.Collections;
using System.Collections.Generic;

namespace Syrofen.Support.Support
{
	/// <summary>
	/// An ordered collection of element ids.
	/// </summary>
	public class HmIDCollection : IEnumerable<int>
	{
		private List<int> m_ids;

		/// <summary>
		/// Initializes a new instance of the <see cref="HmIDCollection"/> class.
		/// </summary>
		/// <param name="capacity">The starting capacity.</param>
		public HmIDCollection(int capacity)
		{
			m_ids = new List<int>(capacity);
		}

		/// <summary>
		/// Gets the number of ids.
		/// </summary>
		public int Count
		{
			get { return m_ids.Count; }
		}

		/// <summary>
		/// Gets the id at the given position.
		/// </summary>
		public int this[int index]
		{
			get { return m_ids[index]; }
		}

		/// <summary>
		/// Gets whether the collection holds the id.
		/// </summary>
		public bool Contains(int id)
		{
			return m_ids.Contains(id);
		}

		/// <summary>
		/// Adds an id at the end.
		/// </summary>
		public void Add(int id)
		{
			m_ids.Add(id);
		}

		/// <summary>
		/// Enumerates the ids in the order they were added.
		/// </summary>
		public IEnumerator<int> GetEnumerator()
		{
			return m_ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
