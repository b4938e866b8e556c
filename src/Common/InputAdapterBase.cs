using System;
using System.Collections;
using System.Globalization;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.User;
using UnitIndex = Syrofen.Support.Units.UnitConversionManager.UnitIndex;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Base of the adapters that read a run out of a model for a scenario and fill an engine input
	/// file.
	/// </summary>
	public abstract class InputAdapterBase : GenericInputAdapterBase
	{
		#region Fields

		private IdahoEngineInput m_engineInput;
		private int m_runId;
		private InputFileBase m_inputFile;
		private IDictionary m_userDefinedBoundarySettings;

		/// <summary>
		/// Set by <see cref="InitializePatternCalculator"/>.
		/// </summary>
		protected IdahoPatternCalculator m_patternCalculator;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="InputAdapterBase"/> class.
		/// </summary>
		/// <param name="domainDataSet">The domain data set.</param>
		/// <param name="runId">The id of the run to load.</param>
		/// <param name="scenarioId">The scenario whose alternatives are read.</param>
		/// <param name="initializePatternCalculator">Whether the adapter reads patterns, so that the
		/// pattern calculator is initialized.</param>
		protected InputAdapterBase(IDomainDataSet domainDataSet, int runId, int scenarioId, bool initializePatternCalculator)
		{
			m_engineInput = new IdahoEngineInput(domainDataSet, scenarioId);
			m_runId = runId;

			if (initializePatternCalculator)
			{
				InitializePatternCalculator();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the input file the load fills.
		/// </summary>
		public InputFileBase InputFile
		{
			get
			{
				if (m_inputFile == null)
				{
					m_inputFile = NewInputFile();
				}

				return m_inputFile;
			}
		}

		/// <summary>
		/// Gets the engine input the model is read through.
		/// </summary>
		protected IdahoEngineInput EngineInput
		{
			get { return m_engineInput; }
		}

		/// <summary>
		/// Gets the run id.
		/// </summary>
		protected int RunId
		{
			get { return m_runId; }
		}

		/// <summary>
		/// Gets the id of the project (study) the run belongs to.
		/// </summary>
		protected abstract int ProjectId { get; }

		/// <summary>
		/// Gets the pattern calculator, or null when the adapter did not ask for one.
		/// </summary>
		protected IdahoPatternCalculator PatternCalculator
		{
			get { return m_patternCalculator; }
		}

		/// <summary>
		/// Gets the boundary settings the user defined, keyed by
		/// <see cref="KeyForUserDefinedBoundarySetting"/>.
		/// </summary>
		protected IDictionary UserDefinedBoundarySettings
		{
			get
			{
				if (m_userDefinedBoundarySettings == null)
				{
					m_userDefinedBoundarySettings = new Hashtable();
				}

				return m_userDefinedBoundarySettings;
			}
		}

		/// <summary>
		/// Gets the culture numbers are written in.
		/// </summary>
		protected static CultureInfo EnglishCultureInfo
		{
			get { return InputFileSection.EnglishCultureInfo; }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets a new input file of specific type.
		/// </summary>
		protected abstract InputFileBase NewInputFile();

		/// <summary>
		/// Initializes the pattern calculator.
		/// </summary>
		protected abstract void InitializePatternCalculator();

		/// <summary>
		/// Runs after every section has been filled: renders the input file, so that each row's data
		/// is prepared once and the file can then be written.
		/// </summary>
		protected void AfterLoadData()
		{
			InputFile.PrepareInputFile();
		}

		/// <summary>
		/// Gets a value of a collection row, as stored.
		/// </summary>
		protected object GetValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index)
		{
			return collection.Field(fieldName).GetValue(index);
		}

		/// <summary>
		/// Gets a value of a collection row, in working units.
		/// </summary>
		protected object GetValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index, UnitIndex unitIndex)
		{
			IUnitizedField field = (IUnitizedField)collection.Field(fieldName);
			field.WorkingUnitIndex = unitIndex;
			return field.GetValue(index);
		}

		/// <summary>
		/// Gets the id a collection row refers to; see <see cref="ValidateReferencedElement"/>.
		/// </summary>
		protected int GetReferencedValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index,
			ModelingElementType elementType, int ownerId, MessageKeys missingKey, int missingMessageId,
			MessageKeys emptyKey, int emptyMessageId)
		{
			return ValidateReferencedElement(GetValueFromCollection(collection, fieldName, index), elementType, ownerId,
				missingKey, missingMessageId, emptyKey, emptyMessageId);
		}

		/// <summary>
		/// Gets the id of a referenced element. With no value, the empty key is reported against the
		/// owner; with no element of that type and id, the missing key is; both give 0.
		/// </summary>
		protected int ValidateReferencedElement(object value, ModelingElementType elementType, int ownerId,
			MessageKeys missingKey, int missingMessageId, MessageKeys emptyKey, int emptyMessageId)
		{
			if (value == null)
			{
				ValidationError(ownerId, emptyKey, emptyMessageId);
				return 0;
			}

			int id = Convert.ToInt32(value);
			if (!EngineInput.ContainsElement(elementType, id))
			{
				ValidationError(ownerId, missingKey, missingMessageId);
				return 0;
			}

			return id;
		}

		/// <summary>
		/// Gets the key of a user-defined boundary setting.
		/// </summary>
		/// <param name="designEventId">The design event id.</param>
		/// <param name="elementId">The boundary element id.</param>
		/// <param name="settingStatusType">The boundary type code.</param>
		protected string KeyForUserDefinedBoundarySetting(int designEventId, int elementId, int settingStatusType)
		{
			return designEventId + "_" + elementId + "_" + settingStatusType;
		}

		/// <summary>
		/// Gets a tank's base elevation, as stored (feet).
		/// </summary>
		protected float GetBaseTankElevationInFeet(int tankId)
		{
			return Convert.ToSingle(EngineInput.GetDomainElementValue("Physical", "IdahoTank", "Physical_BaseElevation", tankId));
		}

		/// <summary>
		/// Reports a tank level outside the tank's minimum and maximum levels.
		/// </summary>
		protected void ValidateTankLevel(int tankId, float level)
		{
			double minimumLevel = Convert.ToDouble(EngineInput.GetDomainElementValue("Physical", "IdahoTank", "Physical_MinimumLevel", tankId));
			double maximumLevel = Convert.ToDouble(EngineInput.GetDomainElementValue("Physical", "IdahoTank", "Physical_MaximumLevel", tankId));

			if (level < minimumLevel || level > maximumLevel)
			{
				ValidationError(tankId, MessageKeys.ValidationTankLevelOutOfRange, (int)MessageKeys.ValidationTankLevelOutOfRange);
			}
		}

		/// <summary>
		/// Adds a row for every junction: its demands at the time of day, each base demand times its
		/// pattern's multiplier, summed and times the multiplier given.
		/// </summary>
		/// <param name="designEventId">The design event the rows belong to.</param>
		/// <param name="timeSeconds">The time of day in seconds.</param>
		/// <param name="demandMultiplier">The multiplier applied to every demand.</param>
		/// <param name="overrideDemandAlternative">Whether the demands come from the given alternative
		/// rather than from the scenario's demand alternative.</param>
		/// <param name="demandAlternativeId">The overriding alternative; 0 when it could not be read,
		/// which adds no rows.</param>
		/// <param name="section">The section the rows are added to.</param>
		protected void LoadAllPrimaryDemands(int designEventId, int timeSeconds, double demandMultiplier,
			bool overrideDemandAlternative, int demandAlternativeId, InputFileSection section)
		{
			if (overrideDemandAlternative && demandAlternativeId == 0)
			{
				return;
			}

			int alternativeId = overrideDemandAlternative ? demandAlternativeId : EngineInput.GetScenarioAlternativeID("Demand");

			HmIDCollection junctionIds = EngineInput.GetElementIDs(ModelingElementType.DomainElement, 55); // junctions
			foreach (int junctionId in junctionIds)
			{
				ICollectionFieldListManager demands = (ICollectionFieldListManager)EngineInput.GetAlternativeElementValue(alternativeId,
					"IdahoJunction", "DemandCollection", junctionId);

				double demand = 0;
				for (int i = 0; demands != null && i < demands.Count; i++)
				{
					double baseDemand = (double)GetValueFromCollection(demands, "DemandCollection_BaseFlow", i, UnitIndex.UserFlow);
					int patternId = Convert.ToInt32(GetValueFromCollection(demands, "DemandCollection_DemandPattern", i));
					if (patternId != 0) // Contains a pattern
					{
						baseDemand *= PatternCalculator.GetPatternMultiplier(patternId, timeSeconds, designEventId);
					}

					demand += baseDemand;
				}

				section.AddInputFileItem(new PrimaryDemandItem(designEventId, junctionId, Convert.ToSingle(demand * demandMultiplier)));
			}
		}

		#endregion
	}
}
