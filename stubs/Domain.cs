// Stands in for the modelling platform's Syrofen.Domain: an in-memory model that callers fill.
using System.Collections.Generic;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using UnitIndex = Syrofen.Support.Units.UnitConversionManager.UnitIndex;

namespace Syrofen.Domain
{
	/// <summary>
	/// The kinds of element a model holds.
	/// </summary>
	public enum ModelingElementType
	{
		DomainElement,
		SupportElement,
		Alternative
	}

	/// <summary>
	/// A model: support elements, domain elements with values per alternative, scenarios choosing
	/// an alternative of each kind, and calculation options.
	/// </summary>
	public interface IDomainDataSet
	{
		UnitConversionManager UnitConversionManager { get; }
		bool Contains(ModelingElementType elementType, int id);
		object GetSupportElementValue(int id, string fieldName);
		HmIDCollection GetSupportElementIDs(string typeName);
		HmIDCollection GetDomainElementIDs(int elementTypeId);
		object GetAlternativeValue(int alternativeId, int elementId, string fieldName);
		int GetScenarioAlternativeID(int scenarioId, string alternativeType);
		object GetCalculationOption(string engineName, string fieldName);
	}

	/// <summary>
	/// A collection held in a field: rows of named values.
	/// </summary>
	public interface ICollectionFieldListManager
	{
		int Count { get; }
		ICollectionField Field(string fieldName);
	}

	/// <summary>
	/// One named column of a collection.
	/// </summary>
	public interface ICollectionField
	{
		object GetValue(int index);
	}

	/// <summary>
	/// An in-memory <see cref="IDomainDataSet"/>.
	/// </summary>
	public class DomainDataSet : IDomainDataSet
	{
		private UnitConversionManager m_unitConversionManager = new UnitConversionManager();
		private Dictionary<int, string> m_supportElementTypes = new Dictionary<int, string>();
		private Dictionary<int, Dictionary<string, object>> m_supportElementValues = new Dictionary<int, Dictionary<string, object>>();
		private Dictionary<int, int> m_domainElementTypes = new Dictionary<int, int>();
		private Dictionary<int, Dictionary<string, object>> m_alternativeValues = new Dictionary<int, Dictionary<string, object>>();
		private Dictionary<string, int> m_scenarioAlternatives = new Dictionary<string, int>();
		private Dictionary<string, object> m_calculationOptions = new Dictionary<string, object>();

		public UnitConversionManager UnitConversionManager
		{
			get { return m_unitConversionManager; }
		}

		/// <summary>
		/// Adds a support element and returns its field values, which may be set further.
		/// </summary>
		public IDictionary<string, object> AddSupportElement(int id, string typeName, params (string Field, object Value)[] values)
		{
			Dictionary<string, object> fields = NamedValues(values);
			m_supportElementTypes[id] = typeName;
			m_supportElementValues[id] = fields;
			return fields;
		}

		/// <summary>
		/// Adds a domain element of a platform element type (55 junction, 52 tank, 56 reservoir,
		/// 68 pump, 69 pipe).
		/// </summary>
		public void AddDomainElement(int id, int elementTypeId)
		{
			m_domainElementTypes[id] = elementTypeId;
		}

		/// <summary>
		/// Adds an alternative, which holds domain element values.
		/// </summary>
		public void AddAlternative(int alternativeId)
		{
			m_alternativeValues[alternativeId] = new Dictionary<string, object>();
		}

		public void SetAlternativeValue(int alternativeId, int elementId, string fieldName, object value)
		{
			m_alternativeValues[alternativeId][elementId + "/" + fieldName] = value;
		}

		/// <summary>
		/// Makes a scenario use an alternative for one kind of alternative ("Physical", "Demand" ...).
		/// </summary>
		public void SetScenarioAlternative(int scenarioId, string alternativeType, int alternativeId)
		{
			m_scenarioAlternatives[scenarioId + "/" + alternativeType] = alternativeId;
		}

		public void SetCalculationOption(string engineName, string fieldName, object value)
		{
			m_calculationOptions[engineName + "/" + fieldName] = value;
		}

		/// <summary>
		/// Creates an empty collection whose unitized reads use this data set's units.
		/// </summary>
		public CollectionFieldListManager NewCollection()
		{
			return new CollectionFieldListManager(m_unitConversionManager);
		}

		public bool Contains(ModelingElementType elementType, int id)
		{
			switch (elementType)
			{
				case ModelingElementType.SupportElement:
					return m_supportElementTypes.ContainsKey(id);
				case ModelingElementType.DomainElement:
					return m_domainElementTypes.ContainsKey(id);
				default:
					return m_alternativeValues.ContainsKey(id);
			}
		}

		public object GetSupportElementValue(int id, string fieldName)
		{
			return ValueOrNull(m_supportElementValues[id], fieldName);
		}

		public HmIDCollection GetSupportElementIDs(string typeName)
		{
			return IdsOfType(m_supportElementTypes, typeName);
		}

		public HmIDCollection GetDomainElementIDs(int elementTypeId)
		{
			return IdsOfType(m_domainElementTypes, elementTypeId);
		}

		public object GetAlternativeValue(int alternativeId, int elementId, string fieldName)
		{
			return ValueOrNull(m_alternativeValues[alternativeId], elementId + "/" + fieldName);
		}

		public int GetScenarioAlternativeID(int scenarioId, string alternativeType)
		{
			return m_scenarioAlternatives[scenarioId + "/" + alternativeType];
		}

		public object GetCalculationOption(string engineName, string fieldName)
		{
			return m_calculationOptions[engineName + "/" + fieldName];
		}

		private static HmIDCollection IdsOfType<T>(Dictionary<int, T> elementTypes, T elementType)
		{
			HmIDCollection ids = new HmIDCollection(elementTypes.Count);
			foreach (KeyValuePair<int, T> element in elementTypes)
			{
				if (EqualityComparer<T>.Default.Equals(element.Value, elementType))
				{
					ids.Add(element.Key);
				}
			}

			return ids;
		}

		internal static Dictionary<string, object> NamedValues((string Field, object Value)[] values)
		{
			Dictionary<string, object> namedValues = new Dictionary<string, object>();
			foreach ((string Field, object Value) value in values)
			{
				namedValues[value.Field] = value.Value;
			}

			return namedValues;
		}

		internal static object ValueOrNull(Dictionary<string, object> values, string key)
		{
			object value;
			values.TryGetValue(key, out value);
			return value;
		}
	}

	/// <summary>
	/// An in-memory collection: rows of named values.
	/// </summary>
	public class CollectionFieldListManager : ICollectionFieldListManager
	{
		private UnitConversionManager m_unitConversionManager;
		private List<Dictionary<string, object>> m_rows = new List<Dictionary<string, object>>();

		public CollectionFieldListManager(UnitConversionManager unitConversionManager)
		{
			m_unitConversionManager = unitConversionManager;
		}

		public int Count
		{
			get { return m_rows.Count; }
		}

		/// <summary>
		/// Adds a row of named values and returns the collection.
		/// </summary>
		public CollectionFieldListManager AddRow(params (string Field, object Value)[] values)
		{
			m_rows.Add(DomainDataSet.NamedValues(values));
			return this;
		}

		public ICollectionField Field(string fieldName)
		{
			return new CollectionField(this, fieldName);
		}

		private class CollectionField : IUnitizedField
		{
			private CollectionFieldListManager m_collection;
			private string m_fieldName;
			private UnitIndex? m_workingUnitIndex;

			public CollectionField(CollectionFieldListManager collection, string fieldName)
			{
				m_collection = collection;
				m_fieldName = fieldName;
			}

			public UnitIndex WorkingUnitIndex
			{
				get { return m_workingUnitIndex.GetValueOrDefault(); }
				set { m_workingUnitIndex = value; }
			}

			public object GetValue(int index)
			{
				object value = DomainDataSet.ValueOrNull(m_collection.m_rows[index], m_fieldName);
				if (m_workingUnitIndex.HasValue)
				{
					return m_collection.m_unitConversionManager.ToWorkingUnits(value, m_workingUnitIndex.Value);
				}

				return value;
			}
		}
	}
}
