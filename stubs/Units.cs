// Stands in for the modelling platform's Syrofen.Support.Units: one storage-to-working factor per unit.
using System;
using System.Collections.Generic;

namespace Syrofen.Support.Units
{
	/// <summary>
	/// Converts values from storage units to working units.
	/// </summary>
	public class UnitConversionManager
	{
		/// <summary>
		/// The kinds of unit a value can be read in.
		/// </summary>
		public enum UnitIndex
		{
			Dimensionless,
			Length,
			UnitCostPerLength,
			Unitless,
			UserFlow,
			UserHydraulicGrade,
			UserPressure,
			UserRoughnessGeneral,
			UserVelocity
		}

		private Dictionary<UnitIndex, double> m_workingFactors = new Dictionary<UnitIndex, double>();

		/// <summary>
		/// Sets the factor a stored value is multiplied by to give working units (1 when not set).
		/// </summary>
		public void SetWorkingFactor(UnitIndex unitIndex, double factor)
		{
			m_workingFactors[unitIndex] = factor;
		}

		/// <summary>
		/// Converts a stored number to working units; no value stays no value.
		/// </summary>
		public object ToWorkingUnits(object storedValue, UnitIndex unitIndex)
		{
			if (storedValue == null)
			{
				return null;
			}

			double factor;
			if (!m_workingFactors.TryGetValue(unitIndex, out factor))
			{
				factor = 1.0;
			}

			return Convert.ToDouble(storedValue) * factor;
		}
	}

	/// <summary>
	/// A field whose values are read in the working units it is set to.
	/// </summary>
	public interface IUnitizedField : Syrofen.Domain.ICollectionField
	{
		/// <summary>
		/// Gets or sets the unit the values are read in.
		/// </summary>
		UnitConversionManager.UnitIndex WorkingUnitIndex { get; set; }
	}
}
