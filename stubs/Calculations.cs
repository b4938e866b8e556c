// Stands in for the modelling platform's Syrofen.Calculations.Support: reads a scenario of a model
// the way a calculation engine sees it.
using Syrofen.Domain;
using Syrofen.Support.Support;
using UnitIndex = Syrofen.Support.Units.UnitConversionManager.UnitIndex;

namespace Syrofen.Calculations.Support
{
	/// <summary>
	/// Reads a model's elements for one scenario, in storage or working units.
	/// </summary>
	public class IdahoEngineInput
	{
		private IDomainDataSet m_domainDataSet;
		private int m_scenarioId;

		public IdahoEngineInput(IDomainDataSet domainDataSet, int scenarioId)
		{
			m_domainDataSet = domainDataSet;
			m_scenarioId = scenarioId;
		}

		public object GetSupportElementValue(string typeName, string fieldName, int id)
		{
			return m_domainDataSet.GetSupportElementValue(id, fieldName);
		}

		public object GetSupportElementValue(string typeName, string fieldName, int id, UnitIndex unitIndex)
		{
			return m_domainDataSet.UnitConversionManager.ToWorkingUnits(GetSupportElementValue(typeName, fieldName, id), unitIndex);
		}

		public HmIDCollection GetSupportElementIDs(ModelingElementType elementType, string typeName)
		{
			return m_domainDataSet.GetSupportElementIDs(typeName);
		}

		/// <summary>
		/// Reads a domain element's value from the alternative of that kind the scenario uses.
		/// </summary>
		public object GetDomainElementValue(string alternativeType, string elementType, string fieldName, int id)
		{
			return GetAlternativeElementValue(GetScenarioAlternativeID(alternativeType), elementType, fieldName, id);
		}

		public object GetDomainElementValue(string alternativeType, string elementType, string fieldName, int id, UnitIndex unitIndex)
		{
			return m_domainDataSet.UnitConversionManager.ToWorkingUnits(GetDomainElementValue(alternativeType, elementType, fieldName, id), unitIndex);
		}

		/// <summary>
		/// Reads a domain element's value from a given alternative.
		/// </summary>
		public object GetAlternativeElementValue(int alternativeId, string elementType, string fieldName, int id)
		{
			return m_domainDataSet.GetAlternativeValue(alternativeId, id, fieldName);
		}

		public int GetScenarioAlternativeID(string alternativeType)
		{
			return m_domainDataSet.GetScenarioAlternativeID(m_scenarioId, alternativeType);
		}

		public HmIDCollection GetElementIDs(ModelingElementType elementType, int elementTypeId)
		{
			return m_domainDataSet.GetDomainElementIDs(elementTypeId);
		}

		public object GetCalculationOptionsValue(string engineName, string fieldName)
		{
			return m_domainDataSet.GetCalculationOption(engineName, fieldName);
		}

		public bool ContainsElement(ModelingElementType elementType, int id)
		{
			return m_domainDataSet.Contains(elementType, id);
		}
	}

	/// <summary>
	/// Works out a pattern's multiplier at a time of day. A pattern is a "Pattern" support element
	/// whose "PatternCurve" collection holds steps: a time from the start of the day in hours
	/// ("PatternCurve_TimeFromStart") and the multiplier that holds from then on
	/// ("PatternCurve_Multiplier"), in rising time order. The day repeats, so a time before the
	/// first step takes the last step's multiplier.
	/// </summary>
	public class IdahoPatternCalculator
	{
		private IdahoEngineInput m_engineInput;

		public IdahoPatternCalculator(IdahoEngineInput engineInput)
		{
			m_engineInput = engineInput;
		}

		/// <summary>
		/// Gets the multiplier of a pattern at a time of day (the design event id is not used here).
		/// </summary>
		public double GetPatternMultiplier(int patternId, int timeSeconds, int designEventId)
		{
			ICollectionFieldListManager curve = (ICollectionFieldListManager)m_engineInput.GetSupportElementValue("Pattern", "PatternCurve", patternId);
			ICollectionField times = curve.Field("PatternCurve_TimeFromStart");
			ICollectionField multipliers = curve.Field("PatternCurve_Multiplier");

			double hours = timeSeconds / 3600.0;
			double multiplier = (double)multipliers.GetValue(curve.Count - 1);
			for (int i = 0; i < curve.Count && (double)times.GetValue(i) <= hours; i++)
			{
				multiplier = (double)multipliers.GetValue(i);
			}

			return multiplier;
		}
	}
}
