/*
 * Builds the design engine's input file from one designer run stored in the domain data set.
 * LoadData first runs preprocessing passes that fill lazily created Hashtables and ArrayLists with
 * the pipe sizes, skip sizes, materials, rehab actions and rehab functions of each active option
 * group. It then runs run-level validation and writes the input sections one after another, and
 * those writers read the caches. Active pipe groups, rehab groups and design events are found by
 * walking the run's collections and testing each row's IsActive flag, and most writers skip rows
 * whose referenced id is not positive. Problems are reported through ValidationError with a
 * message key, and whether the run is manual or optimized decides which group rows are written and
 * whether genetic algorithm parameters are added.
 */
using System;
using System.Collections;

using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;
using UnitIndex = Syrofen.Support.Units.UnitConversionManager.UnitIndex;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
	/// <summary>
	/// Translates EA170 designer data to data required by the IAS design engine.
	/// </summary>
	public class DesignerInputAdapter : InputAdapterBase
	{
		#region Private Member Variables

		// index variables
		private int m_designerProjectId = 0;
		// performance caches
		private ArrayList m_allPipeSizes = null; // sorted ascending
		/// <summary>
		/// Each group's list is sorted ascending in PreProcessNewPipeSizesFor, so its first entry
		/// is the group's minimum size and its last entry is the maximum.
		/// </summary>
		private IDictionary m_optionGroupPipeSizes = null; // collection of ArrayList; key: option group id, value: array of sorted pipe sizes for option group
		/// <summary>
		/// Holds the sizes from the sorted all-sizes list that this group lacks.
		/// BuildOptionGroupSkipSizesFor creates an entry for every active group with a positive id,
		/// even one with no sizes of its own.
		/// </summary>
		private IDictionary m_optionGroupSkipSizes = null; // collection of ArrayList; key: option group id, value: array of unused pipe sizes for option group
		/// <summary>
		/// A group is added only when at least one pipe configuration names it. LoadNewPipeCosts
		/// walks these keys, so a group that is not in here gets no cost rows.
		/// </summary>
		private IDictionary m_usedDesignOptionGroups = null; // collection of used option groups for design functions; key: option group id, need not to store values
		/// <summary>
		/// Key: material string as read from the configuration; value: a 1-based int id, given in
		/// the order each material is first seen.
		/// </summary>
		private IDictionary m_materialIds = null; // collection of materials
		/// <summary>
		/// Key: pipe id; value: 0. New and rehab pipe groups share this set, so the duplicate check
		/// spans both kinds of group.
		/// </summary>
		private IDictionary m_designPipeIds = null; // collection of design pipe ids
		/// <summary>
		/// Filled for every DesignRehabAction element, whatever the active state of the group, and
		/// read only by the optimized branch of LoadRehabDesignGroup.
		/// </summary>
		private IDictionary m_optionGroupRehabActions = null; // collection of ArrayList; track design rehab actions per option group; key: option group id, value: ArrayList of rehab action ids
		/// <summary>
		/// Only pipe groups whose type reads as RehabGroup get an entry. The sizes are distinct,
		/// rounded to six decimals and sorted.
		/// </summary>
		private IDictionary m_rehabPipeGroupPreActionPipeSizes = null; // collection of ArrayList; key: rehab pipe group id, value: ArrayList of pipe sizes for rehab pipe group pre-action
		/// <summary>
		/// Holds the sorted union of the pre-action sizes of all active rehab rows that share an
		/// option group, and is read by LoadRehabilitationPipeCosts.
		/// </summary>
		private IDictionary m_rehabOptionGroupPreActionPipeSizes = null; // collection of ArrayList; key: rehab option group id, value: ArrayList of pipe sizes for rehab option group pre-action
		/// <summary>
		/// A group is marked only when at least one rehab action names it.
		/// LoadRehabilitationPipeCosts walks these keys.
		/// </summary>
		private IDictionary m_usedRehabOptionGroups = null; // collection of used option groups for rehab functions; key: option group id, value: dummy
		/// <summary>
		/// LoadRehabFunction fills this while rehab actions are preprocessed, and
		/// LoadRehabilitationPipeCosts reads it when it interpolates post-rehab values.
		/// </summary>
		private IDictionary m_rehabFunctions = null; // collection of RehabilitationFunctions; key: function id; value: RehabilitationFunction

		// EA170 support types
		private const string DESIGNER_RUN_NAME = "DesignRun";
		private const string DESIGNER_PROJECT_NAME = "DesignStudy";
		private const string DESIGNER_DESIGN_EVENT_NAME = "DesignEvent";
		private const string DESIGNER_PIPE_GROUP_NAME = "DesignPipeGroup";
		private const string DESIGNER_REHAB_FUNCTION_NAME = "RehabFunction";
		private const string DESIGNER_PIPE_CONFIGURATION_NAME = "DesignPipeConfiguration";
		private const string DESIGNER_REHAB_ACTION_NAME = "DesignRehabAction";

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerInputAdapter"/> class.
		/// </summary>
		/// <param name="domainDataSet">The domain data set.</param>
		/// <param name="designerRunId">The designer run id.</param>
		/// <param name="scenarioId">The scenario id.</param>
		public DesignerInputAdapter(IDomainDataSet domainDataSet, int designerRunId, int scenarioId)
			: base(domainDataSet, designerRunId, scenarioId, true)
		{
		}

		#endregion

		/// <summary>
		/// Loads data from EA170 domain data set and translates it to designer input file
		/// </summary>
		public void LoadData()
		{
			// pre-process pipe size variants
			PreProcessNewPipeSizes();
			// This runs before validation and before any section is written because it fills
			// RehabFunctions, UsedRehabOptionGroups and the pre-action size lists.
			// LoadRehabDesignGroups and LoadRehabilitationPipeCosts read those later and would
			// find them empty if this step ran after them.
			PreProcessRehabActions();

			// perform high level pre-checks before load input data
			PerformHighLevelValidation();

			// main data
			LoadDesignGroups();
			// Writes one pipe row per member pipe of each active new group and rehab group. New
			// groups load first, so a pipe listed in both kinds of group is reported at its rehab
			// appearance.
			LoadDesignPipes();
			// Reads OptionGroupSkipSizes, which BuildOptionGroupSkipSizes filled during
			// PreProcessNewPipeSizes for every active group with a positive option group id.
			LoadSkipSizes();
			// Walks UsedDesignOptionGroups, so only option groups with at least one matching pipe
			// configuration produce new pipe cost rows.
			LoadNewPipeCosts();
			// Interpolates the functions cached in RehabFunctions at each diameter in
			// RehabOptionGroupPreActionPipeSizes. PreProcessRehabActions filled both of them.
			LoadRehabilitationPipeCosts();
			LoadPressureConstraints();
			LoadFlowConstraints();
			LoadDemandSet();
			LoadPrimaryDemands();
			LoadAdditionalDemands();
			// For each active event it writes the user's boundary settings first. It then writes
			// pattern-adjusted defaults for the reservoirs and pumps the user did not list, and
			// that second step depends on the keys the first one records.
			LoadDesignSettings();
			LoadPressureBenefits();
			LoadFlowBenefits(); // no flow benefits!
			LoadLinkStatus();
			// Writes the material table built as a side effect of PreProcessNewPipeSizesFor. Its
			// ids are the same ones already written into the new pipe cost rows.
			LoadMaterials();
			LoadDesignerOptions();

			// GA Parameters
			if (DesignerRunType == DesignerRunType.Optimized)
			{
				// Only optimized runs get a GA parameter section. A manual run skips these reads
				// and their range checks.
				LoadGAParameters();
			}

			AfterLoadData();
		}

		/// <summary>
		/// Gets a new input file of specific type.
		/// </summary>
		/// <returns>The new input file object</returns>
		protected override InputFileBase NewInputFile()
		{
			// DesignerInputFile casts InputFile back to this type, so every section write in this
			// class depends on this override returning a DesignerInputFile.
			return new DesignerInputFile();
		}

		/// <summary>
		/// Initializes the pattern calculator with the input file containing the engine input data
		/// </summary>
		protected override void InitializePatternCalculator()
		{
			// Builds the calculator over the engine input. The pattern-adjusted reservoir and pump
			// settings later ask PatternCalculator for multipliers at a design event's time.
			m_patternCalculator = new IdahoPatternCalculator(EngineInput);
		}

		#region Key EPANet990DEEngine Methods

		/// <summary>
		/// Checks the run as a whole before any section is written: at least one active design
		/// event, one active event with a constraint, two active groups counting new and rehab
		/// groups together, and, unless the objective is MinimizeCost, one pressure benefit
		/// junction. It runs after preprocessing, so option group errors found there are reported
		/// first.
		/// </summary>
		private void PerformHighLevelValidation()
		{
			// Ensure that there is at least 1 active design event
			ValidateAtLeastOneActiveDesignEvent();

			// Ensure that there is at least one design event with 1 or more constraints
			ValidateAtLeastOneConstraint();

			// Ensure that there are at least 2 active pipe or rehab groups
			ValidateAtLeastTwoActiveDesignOrRehabGroups();

			// Ensure that the optimization is run if needed
			if (DesignObjectiveType != DesignObjectiveType.MinimizeCost)
			{
				// Every objective other than MinimizeCost reaches this check, so a benefit or
				// tradeoff run with no benefit junction is reported here.
				ValidateAtLeastOnePressureBenefitJunction();
			}
		}

		/// <summary>
		/// Returns at the first active row. The error is reported only when the collection is empty
		/// or every row has IsActive set to false.
		/// </summary>
		private void ValidateAtLeastOneActiveDesignEvent()
		{
			// Determine how many design events are active
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					return;
				}
			}

			ValidationError(RunId, MessageKeys.DesignerEngineMinimumOneDesignEventRequired, (int)MessageKeys.DesignerEngineMinimumOneDesignEventRequired);
		}

		/// <summary>
		/// Looks for the first active event whose pressure and flow constraint rows together number
		/// at least one. An active row whose event id is not positive is passed over rather than
		/// counted as a failure.
		/// </summary>
		private void ValidateAtLeastOneConstraint()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId, MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0 && GetConstraintCountForDesignEvent(designEventId) > 0)
					{
						return;
					}
				}
			}

			ValidationError(RunId, MessageKeys.DesignerEngineMinimumOneConstraintRequired, (int)MessageKeys.DesignerEngineMinimumOneConstraintRequired);
		}

		/// <summary>
		/// Counts the rows in both constraint collections without checking their node or pipe ids.
		/// A row with a zero id still counts here, even though the constraint loaders later skip
		/// it.
		/// </summary>
		private int GetConstraintCountForDesignEvent(int designEventId)
		{
			ICollectionFieldListManager designPressureConstraints =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignPressureConstraints", designEventId);
			ICollectionFieldListManager designFlowConstraints =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignFlowConstraints", designEventId);

			return designPressureConstraints.Count + designFlowConstraints.Count;
		}

		/// <summary>
		/// Counts the active rows of both run collections together. One new pipe group plus one
		/// rehab group passes, as do two groups of either kind, while a single active group is
		/// reported. Inactive rows are not counted, and the referenced ids are not checked here.
		/// </summary>
		private void ValidateAtLeastTwoActiveDesignOrRehabGroups()
		{
			// Determine how many active groups
			int totalActiveGroupsCount = 0;

			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					totalActiveGroupsCount++;
				}
			}

			ICollectionFieldListManager runRehabGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunRehabGroupsCollection", RunId);

			for (int i = 0; i < runRehabGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_IsActive", i))
				{
					totalActiveGroupsCount++;
				}
			}

			if (totalActiveGroupsCount < 2)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineMinimumTwoDesignOrRehabGroupsRequired,
					(int)MessageKeys.DesignerEngineMinimumTwoDesignOrRehabGroupsRequired);
			}
		}

		/// <summary>
		/// Validation method is called at the beginning when data loads.
		/// If no pressure benefit junctions exist, the optimization cannot be run.
		/// </summary>
		public void ValidateAtLeastOnePressureBenefitJunction()
		{
			// Makes the same scan as ValidateAtLeastOneConstraint, but passes only when an active
			// event has a pressure constraint row whose own ConsiderPressureBenefit cell is true.
			// The OverrideDefaults flag and the event-level default used by
			// LoadPressureBenefitsFromDesignEvent are not consulted here.
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);


			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0 && GetPressureBenefitJunctionCountForDesignEvent(designEventId) > 0)
					{
						return; // If at least one event with a benefit junciton exists, an optimization run can be done.
					}
				}
			}

			// At this point, all active design events do not have pressure benefit junctions, fire error.
			ValidationError(RunId, MessageKeys.DesignerEngineMinimumOneBenifitJunctionRequired,
				(int)MessageKeys.DesignerEngineMinimumOneBenifitJunctionRequired);
		}

		/// <summary>
		/// Gets a pressure benefit junction count for a particular design event.
		/// </summary>
		/// <param name="designEventId">The id of the design event.</param>
		/// <returns></returns>
		private int GetPressureBenefitJunctionCountForDesignEvent(int designEventId)
		{

			int pressureBenefitConstraintCount = 0;

			// Get list of pressure constraints. We're only look at Pressures, because Pressure benefit junctions
			// are checkboxes of the Pressure constraints.
			ICollectionFieldListManager designPressureConstraints =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignPressureConstraints", designEventId);

			// Loop through the pressure constraints and count those that have a value of true in the
			// "Pressure benefit" checkbox column.
			// This "Pressure benefit" checkbox column shows up and disappears depending on the selected design objective (ex. benefit to cost).
			for (int i = 0; i < designPressureConstraints.Count; i++)
			{
				bool considerPressureBenefit = (bool)GetValueFromCollection(designPressureConstraints, "DesignPressureConstraints_ConsiderPressureBenefit", i);

				if (considerPressureBenefit)
					pressureBenefitConstraintCount++;
			}

			return pressureBenefitConstraintCount;

		}

		/// <summary>
		/// The order matters. Skip sizes are each group's complement within AllPipeSizes, so
		/// AllPipeSizes must hold the sizes of every active option group before
		/// BuildOptionGroupSkipSizes runs.
		/// </summary>
		private void PreProcessNewPipeSizes()
		{
			CacheInformationForNewPipeSizes();
			BuildOptionGroupSkipSizes();
		}

		private void CacheInformationForNewPipeSizes()
		{
			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			// An option group shared by several active pipe groups is processed once, so later
			// rows with the same id do not add that group's configuration sizes a second time.
			HmIDCollection processedOptionGroupIds = new HmIDCollection(runPipeGroupsCollection.Count);

			// Pre-process active pipe groups
			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					int optionGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_OptionGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEnginePipeGroupOptionGroupMissing, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupMissing,
						MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty);

					if (optionGroupId > 0 && !processedOptionGroupIds.Contains(optionGroupId))
					{
						processedOptionGroupIds.Add(optionGroupId);
						PreProcessNewPipeSizesFor(optionGroupId);
					}
				}
			}

			// Sort all types of pipe sizes
			AllPipeSizes.Sort();
		}

		/// <summary>
		/// Scans every DesignPipeConfiguration element and keeps those whose option group id
		/// matches. Each match adds its diameter to AllPipeSizes once and to this group's list once
		/// per configuration, marks the group as used, and gives an unseen material string the next
		/// id. A group with no matching configuration, or with fewer than two sizes, reports
		/// DesignerEngineMinimumTwoPipeSizeVariantsRequired.
		/// </summary>
		private void PreProcessNewPipeSizesFor(int optionGroupId)
		{
			if (optionGroupId == 0)
			{
				return;
			}

			// Loop through all pipe priority option configurations
			HmIDCollection designPipeConfigurationIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement, DESIGNER_PIPE_CONFIGURATION_NAME);
			foreach (int designPipeConfigurationId in designPipeConfigurationIds)
			{
				object configurationOptionGroupId = EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME,
					"DesignPipeConfiguration_OptionGroupID", designPipeConfigurationId);

				// A configuration with no option group yields null and is skipped. The null test
				// has to come before the int unboxing, or the cast would fail.
				if (configurationOptionGroupId != null && (int)configurationOptionGroupId == optionGroupId)
				{
					double currentPipeSize = (double)EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME,
						"DesignPipeConfiguration_Diameter", designPipeConfigurationId, UnitIndex.Length);

					// Only negative diameters are reported. Zero passes and is cached like any
					// other size.
					ValidatePipeDiameter(currentPipeSize, optionGroupId);

					// Add current pipe size to AllPipeSizes if it isn't there yet
					if (!AllPipeSizes.Contains(currentPipeSize))
					{
						// ArrayList.Contains compares boxed doubles by exact value, so 0.3 and
						// 0.30000000001 count as two sizes. Diameters are cached exactly as the
						// engine input returns them in Length units.
						AllPipeSizes.Add(currentPipeSize);
					}

					// Add current pipe size to OptionGroupPipeSizes
					// Note: Cache diameter per PipePriorityOptionId
					if (!OptionGroupPipeSizes.Contains(optionGroupId))
					{
						// A group's list is created at its first matching configuration. A group
						// with no match has no entry here until BuildOptionGroupSkipSizesFor adds
						// an empty one.
						OptionGroupPipeSizes[optionGroupId] = new ArrayList();
					}

					((ArrayList)OptionGroupPipeSizes[optionGroupId]).Add(currentPipeSize);

					// Add used option group to UsedDesignOptionGroups
					UsedDesignOptionGroups[optionGroupId] = 0;

					// Present unique materials
					string currentMaterial = (string)EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME,
						"DesignPipeConfiguration_Material", designPipeConfigurationId);

					if (!MaterialIds.Contains(currentMaterial))
					{
						// Ids are 1-based in order of first appearance. For materials read as
						// Steel, PVC, Steel, the ids are 1 and 2, and the second Steel adds
						// nothing.
						MaterialIds[currentMaterial] = MaterialIds.Count + 1;
					}
				}
			}

			// Validate and sort the pipe sizes of a used option group
			if (UsedDesignOptionGroups.Contains(optionGroupId))
			{
				// The list is sorted below so that MinimumSizeForOptionGroup can take the first
				// entry and MaximumSizeForOptionGroup the last.
				ArrayList pipeSizes = (ArrayList)OptionGroupPipeSizes[optionGroupId];
				if (pipeSizes.Count < 2)
				{
					ValidationError(optionGroupId, MessageKeys.DesignerEngineMinimumTwoPipeSizeVariantsRequired,
						(int)MessageKeys.DesignerEngineMinimumTwoPipeSizeVariantsRequired);
				}

				// sort
				((ArrayList)OptionGroupPipeSizes[optionGroupId]).Sort();
			}
			else
			{
				// Reached when no configuration names this option group. The group stays out of
				// UsedDesignOptionGroups, so LoadNewPipeCosts writes nothing for it.
				ValidationError(optionGroupId, MessageKeys.DesignerEngineMinimumTwoPipeSizeVariantsRequired,
					(int)MessageKeys.DesignerEngineMinimumTwoPipeSizeVariantsRequired);
			}
		}

		/// <summary>
		/// Walks the same active rows and removes duplicate option group ids in the same way as
		/// CacheInformationForNewPipeSizes, so both passes cover the same set of groups.
		/// </summary>
		private void BuildOptionGroupSkipSizes()
		{
			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			HmIDCollection processedOptionGroupIds = new HmIDCollection(runPipeGroupsCollection.Count);

			// Pre-process active pipe groups
			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					int optionGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_OptionGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEnginePipeGroupOptionGroupMissing, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupMissing,
						MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty);

					if (optionGroupId > 0 && !processedOptionGroupIds.Contains(optionGroupId))
					{
						processedOptionGroupIds.Add(optionGroupId);
						BuildOptionGroupSkipSizesFor(optionGroupId);
					}
				}
			}
		}

		/// <summary>
		/// Skip sizes are the sizes in AllPipeSizes that this group lacks. With AllPipeSizes at
		/// [0.1, 0.15, 0.2, 0.3] and group sizes [0.1, 0.2], the skip list becomes [0.15, 0.3].
		/// AllPipeSizes is already sorted, so the list comes out ascending even before the final
		/// Sort.
		/// </summary>
		private void BuildOptionGroupSkipSizesFor(int optionGroupId)
		{
			if (!OptionGroupSkipSizes.Contains(optionGroupId))
			{
				OptionGroupSkipSizes[optionGroupId] = new ArrayList();
			}

			if (!OptionGroupPipeSizes.Contains(optionGroupId))
			{
				// A group without configurations gets an empty size list. Its skip list then
				// becomes all of AllPipeSizes, and MinimumSizeForOptionGroup returns 0 for it.
				OptionGroupPipeSizes[optionGroupId] = new ArrayList();
			}

			ArrayList skipSizes = (ArrayList)OptionGroupSkipSizes[optionGroupId];
			ArrayList pipeSizes = (ArrayList)OptionGroupPipeSizes[optionGroupId];

			foreach (double optionGroupSizeItem in AllPipeSizes)
			{
				if (!pipeSizes.Contains(optionGroupSizeItem) && !skipSizes.Contains(optionGroupSizeItem))
				{
					skipSizes.Add(optionGroupSizeItem);
				}
			}

			// sort
			skipSizes.Sort();
		}

		/// <summary>
		/// The first two calls must stay in this order, because the per option group union built
		/// second reads the per pipe group lists built first.
		/// </summary>
		private void PreProcessRehabActions()
		{
			CacheRehabPipeGroupPreActionPipeSizes(); // fill RehabPipeGroupPreActionPipeSizes
			CacheRehabOptionGroupPreActionPipeSizes(); // fill RehabOptionGroupPreActionPipeSizes
			CacheOptionGroupRehabActions(); // fill OptionGroupRehabActions
			CacheInformationForRehabActions(); // fill UsedRehabOptionGroups, call PreProcessRehabActionsFor
		}

		/// <summary>
		/// Covers every DesignPipeGroup element, active or not, whose type reads as RehabGroup.
		/// Each list holds the distinct current diameters of the group's member pipes, and active
		/// rehab rows later look these lists up by group id.
		/// </summary>
		private void CacheRehabPipeGroupPreActionPipeSizes()
		{
			// Pre-process pipes in rehab pipe group for pre-action pipe sizes
			HmIDCollection designPipeGroupIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement, DESIGNER_PIPE_GROUP_NAME);
			foreach (int designPipeGroupId in designPipeGroupIds)
			{
				PipeGroupType pipeGroupType = PipeGroupType.RehabGroup;
				// A group whose type cannot be read is left out of the cache. A later lookup of it
				// in UpdatePreActionPipeSizesForOptionGroup finds no sizes.
				try
				{
					pipeGroupType = (PipeGroupType)EngineInput.GetSupportElementValue(DESIGNER_PIPE_GROUP_NAME, "PipeGroupType", designPipeGroupId);
				}
				catch (Exception) // pipe groups whose type cannot be read are skipped
				{
					continue;
				}

				if (pipeGroupType == PipeGroupType.RehabGroup)
				{
					ICollectionFieldListManager pipeGroupIds = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_PIPE_GROUP_NAME, "PipeGroupIDs", designPipeGroupId);
					// Only the first list built for a group id is kept. If the id is seen again,
					// this guard skips the rebuild.
					if (!RehabPipeGroupPreActionPipeSizes.Contains(designPipeGroupId))
					{
						ArrayList preActionPipeSizes = new ArrayList();
						RehabPipeGroupPreActionPipeSizes[designPipeGroupId] = preActionPipeSizes;
						for (int i = 0; i < pipeGroupIds.Count; i++)
						{
							// Pipe references are checked with element id 0 for reporting, and a
							// non-positive pipe id adds no size.
							int pipeId = GetReferencedValueFromCollection(pipeGroupIds, "PipeGroupIDs_PipeID", i, ModelingElementType.DomainElement, 0,
								MessageKeys.DesignerEngineRehabPipeMissing, (int)MessageKeys.DesignerEngineRehabPipeMissing,
								MessageKeys.DesignerEngineRehabPipeEmpty, (int)MessageKeys.DesignerEngineRehabPipeEmpty);

							if (pipeId > 0)
							{
								// pipe size for this pipe
								double pipeSize = (double)EngineInput.GetDomainElementValue(
									"Physical", "IdahoPipe", "Physical_PipeDiameter",
									pipeId, UnitIndex.Length);

								// engine rounds off pipe size to 6 decimals
								pipeSize = Math.Round(pipeSize, 6);

								// add only if unique
								if (!preActionPipeSizes.Contains(pipeSize))
								{
									// Rounding happens before the uniqueness test, so diameters
									// that differ only past the sixth decimal merge. For example,
									// 0.30480000001 and 0.3048 both become the single entry
									// 0.3048.
									preActionPipeSizes.Add(pipeSize);
								}
							}
						}

						// sort
						preActionPipeSizes.Sort();
					}
				}
			}
		}

		/// <summary>
		/// For each active rehab row with both ids positive, merges the sizes of its rehab pipe
		/// group into the list for its option group. Two active rows sharing an option group get
		/// the union: pipe group sizes [0.1, 0.15] and [0.15, 0.2] give [0.1, 0.15, 0.2].
		/// </summary>
		private void CacheRehabOptionGroupPreActionPipeSizes()
		{
			// Pre-process rehab pipe groups (pre-action) that are actually used by rehab actions
			ArrayList skipRehabPipeGroupIds = new ArrayList();
			ICollectionFieldListManager runRehabGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunRehabGroupsCollection", RunId);

			for (int i = 0; i < runRehabGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_IsActive", i))
				{
					int optionGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_OptionGroupID", i, ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
						MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);

					int rehabPipeGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_RehabPipeGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabPipeGroupMissing, (int)MessageKeys.DesignerEngineRehabPipeGroupMissing,
						MessageKeys.DesignerEngineRehabPipeGroupEmpty, (int)MessageKeys.DesignerEngineRehabPipeGroupEmpty);

					// update preactions
					if (optionGroupId > 0 && rehabPipeGroupId > 0)
					{
						UpdatePreActionPipeSizesForOptionGroup(optionGroupId, rehabPipeGroupId);
					}
				}
			}
		}

		private void UpdatePreActionPipeSizesForOptionGroup(int optionGroupId, int rehabPipeGroupId)
		{
			// A pipe group that was not cached as a rehab group has no pre-action sizes.
			ArrayList preActionPipeSizes = (ArrayList)RehabPipeGroupPreActionPipeSizes[rehabPipeGroupId] ?? new ArrayList();

			// update option group collection
			if (!RehabOptionGroupPreActionPipeSizes.Contains(optionGroupId))
			{
				// The empty list created here serves only as the first operand of the group's
				// first merge.
				RehabOptionGroupPreActionPipeSizes[optionGroupId] = new ArrayList();
			}

			// The entry is replaced rather than extended in place, because CombineArrayLists
			// returns a new sorted list made from the old entries plus the unseen new sizes.
			RehabOptionGroupPreActionPipeSizes[optionGroupId] = CombineArrayLists((ArrayList)RehabOptionGroupPreActionPipeSizes[optionGroupId], preActionPipeSizes);
		}

		/// <summary>
		/// Groups every DesignRehabAction by its option group id, in the order GetSupportElementIDs
		/// returns the actions. The optimized branch of LoadRehabDesignGroup copies these lists
		/// into the group rows.
		/// </summary>
		private void CacheOptionGroupRehabActions()
		{
			// Pre-caching the relationship between option groups and rehab action ids
			HmIDCollection designRehabActionIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement, DESIGNER_REHAB_ACTION_NAME);
			foreach (int designRehabActionId in designRehabActionIds)
			{
				int optionGroupId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_OptionGroupID", designRehabActionId),
					ModelingElementType.SupportElement, designRehabActionId,
					MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
					MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);

				if (!OptionGroupRehabActions.Contains(optionGroupId))
				{
					OptionGroupRehabActions[optionGroupId] = new ArrayList();
				}

				((ArrayList)OptionGroupRehabActions[optionGroupId]).Add(designRehabActionId);
			}
		}

		/// <summary>
		/// Removes duplicate option group ids across the active rehab rows, so
		/// PreProcessRehabActionsFor runs once per group.
		/// </summary>
		private void CacheInformationForRehabActions()
		{
			ICollectionFieldListManager runRehabGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunRehabGroupsCollection", RunId);

			HmIDCollection processedOptionGroupIds = new HmIDCollection(runRehabGroupsCollection.Count);

			// Collect Rehabilitation Actions
			for (int i = 0; i < runRehabGroupsCollection.Count; i++)
			{
				// Check to see if this group is active
				if ((bool)GetValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_IsActive", i))
				{
					int optionGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_OptionGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
						MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);

					if (optionGroupId > 0 && !processedOptionGroupIds.Contains(optionGroupId))
					{
						processedOptionGroupIds.Add(optionGroupId);
						PreProcessRehabActionsFor(optionGroupId);
					}
				}
			}
		}

		/// <summary>
		/// Loads the three functions of each action in this option group into RehabFunctions and
		/// marks the group in UsedRehabOptionGroups. If no action names the group, it stays
		/// unmarked, DesignerEngineRehabActionNotDefined is reported, and
		/// LoadRehabilitationPipeCosts writes nothing for it.
		/// </summary>
		private void PreProcessRehabActionsFor(int optionGroupId)
		{
			if (optionGroupId == 0)
			{
				return;
			}

			// Loop through all rehab actions and extract information for the current option group
			HmIDCollection designRehabActionIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement, DESIGNER_REHAB_ACTION_NAME);
			foreach (int designRehabActionId in designRehabActionIds)
			{
				int actionOptionGroupId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_OptionGroupID", designRehabActionId),
					ModelingElementType.SupportElement, designRehabActionId,
					MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
					MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);

				// Reference errors for the option group field are reported against the rehab
				// action. The three function fields below report against the option group id.
				if (actionOptionGroupId == optionGroupId)
				{
					// load rehab functions immediately
					int diameterDiameterId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamDiamFunctionID", designRehabActionId),
						ModelingElementType.SupportElement, actionOptionGroupId,
						MessageKeys.DesignerEngineRehabFunctionMissing, (int)MessageKeys.DesignerEngineRehabFunctionMissing,
						MessageKeys.DesignerEngineRehabFunctionEmpty, (int)MessageKeys.DesignerEngineRehabFunctionEmpty);

					// A function id of 0 returns at once in LoadRehabFunction. Ids already in
					// RehabFunctions are not reloaded, so actions that share a function read and
					// validate it only once.
					LoadRehabFunction(diameterDiameterId);

					int diameterRoughnessId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamRoughFunctionID", designRehabActionId),
						ModelingElementType.SupportElement, actionOptionGroupId,
						MessageKeys.DesignerEngineRoughnessFunctionMissing, (int)MessageKeys.DesignerEngineRoughnessFunctionMissing,
						MessageKeys.DesignerEngineRoughnessFunctionEmpty, (int)MessageKeys.DesignerEngineRoughnessFunctionEmpty);

					LoadRehabFunction(diameterRoughnessId);

					int diameterCostId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamCostFunctionID", designRehabActionId),
						ModelingElementType.SupportElement, actionOptionGroupId,
						MessageKeys.DesignerEngineDiameterBasedCostEquationMissing, (int)MessageKeys.DesignerEngineDiameterBasedCostEquationMissing,
						MessageKeys.DesignerEngineDiameterBasedCostEquationEmpty, (int)MessageKeys.DesignerEngineDiameterBasedCostEquationEmpty);

					LoadRehabFunction(diameterCostId);

					// Mark option group to cache rehab functions
					UsedRehabOptionGroups[optionGroupId] = 0;
				}
			}

			// Fire error when no rehab actions exist
			if (!UsedRehabOptionGroups.Contains(optionGroupId))
			{
				ValidationError(optionGroupId, MessageKeys.DesignerEngineRehabActionNotDefined, (int)MessageKeys.DesignerEngineRehabActionNotDefined);
			}
		}

		/// <summary>
		/// Caches the function by id before its points are read. The point collection and the
		/// columns used depend on RehabFunctionType. A type outside the three cases gets no points
		/// but is still passed to ValidateRehabFunction.
		/// </summary>
		private void LoadRehabFunction(int functionId)
		{
			if (functionId == 0)
			{
				return;
			}

			// Check if the rehab function has already been loaded
			if (!RehabFunctions.Contains(functionId))
			{
				// Load the new rehab function
				RehabFunctionType rehabFunctionType = (RehabFunctionType)EngineInput.GetSupportElementValue(DESIGNER_REHAB_FUNCTION_NAME, "RehabFunctionType", functionId);
				RehabilitationFunction rehabFunction = new RehabilitationFunction(this, functionId, rehabFunctionType);
				// The function goes into the cache before validation, so its id is present even
				// when ValidateRehabFunction reports it.
				RehabFunctions[functionId] = rehabFunction;

				ICollectionFieldListManager rehabFunctionPoints = null;

				switch (rehabFunctionType)
				{
					case RehabFunctionType.DiamDiamFunction:
						rehabFunctionPoints = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_REHAB_FUNCTION_NAME, "PreDiamPostDiamCollection", functionId);
						LoadDiameterDiameterFunction(rehabFunction, rehabFunctionPoints);
						break;

					case RehabFunctionType.DiamCostFunction:
						rehabFunctionPoints = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_REHAB_FUNCTION_NAME, "PreDiamPostUnitCostCollection", functionId);
						LoadDiameterCostFunction(rehabFunction, rehabFunctionPoints);
						break;

					case RehabFunctionType.DiamRoughnessFunction:
						rehabFunctionPoints = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_REHAB_FUNCTION_NAME, "PreDiamPostRoughCollection", functionId);
						LoadDiameterRoughnessFunction(rehabFunction, rehabFunctionPoints);
						break;
				}

				// Validate the rehab function as a whole
				ValidateRehabFunction(rehabFunction);
			}
		}

		/// <summary>
		/// Each row of the pre/post diameter collection becomes one point. Both columns get the
		/// Length working unit index before any value is read, which is the same Length unit used
		/// for configuration diameters and pipe sizes in this class.
		/// </summary>
		private void LoadDiameterDiameterFunction(RehabilitationFunction rehabFunction, ICollectionFieldListManager points)
		{
			IUnitizedField preReDiameterField = (IUnitizedField)points.Field("PreDiamPostDiamCollection_PreReDiameter");
			preReDiameterField.WorkingUnitIndex = UnitIndex.Length;

			IUnitizedField postReDiameterField = (IUnitizedField)points.Field("PreDiamPostDiamCollection_PostReDiameter");
			postReDiameterField.WorkingUnitIndex = UnitIndex.Length;

			for (int i = 0; i < points.Count; i++)
			{
				rehabFunction.AddPoint(								
					(double) preReDiameterField.GetValue(i),
					(double) postReDiameterField.GetValue(i)
				);
			}
		}

		/// <summary>
		/// Each point pairs a pre-action diameter in Length units with a post-action unit cost in
		/// UnitCostPerLength units. LoadRehabilitationPipeCosts later interpolates these values
		/// into the cost column.
		/// </summary>
		private void LoadDiameterCostFunction(RehabilitationFunction rehabFunction, ICollectionFieldListManager points)
		{
			IUnitizedField preReDiameterField = (IUnitizedField)points.Field("PreDiamPostUnitCostCollection_PreReDiameter");
			preReDiameterField.WorkingUnitIndex = UnitIndex.Length;

			IUnitizedField postReUnitCostField = (IUnitizedField)points.Field("PreDiamPostUnitCostCollection_PostReUnitCost");
			postReUnitCostField.WorkingUnitIndex = UnitIndex.UnitCostPerLength;

			for (int i = 0; i < points.Count; i++)
			{
				rehabFunction.AddPoint(
					(double) preReDiameterField.GetValue(i),
					(double) postReUnitCostField.GetValue(i)  // unit cost
				);
			}
		}

		/// <summary>
		/// FrictionMethod picks the post-action column, in the same way LoadNewPipeCosts picks
		/// configuration roughness. Darcy-Weisbach e uses the UserRoughnessGeneral unit, while
		/// Hazen-Williams C and Manning's n are read as unitless.
		/// </summary>
		private void LoadDiameterRoughnessFunction(RehabilitationFunction rehabFunction, ICollectionFieldListManager points)
		{
			IUnitizedField preReDiameterField = (IUnitizedField)points.Field("PreDiamPostRoughCollection_PreReDiameter");
			preReDiameterField.WorkingUnitIndex = UnitIndex.Length;

			IUnitizedField postReRoughnessField = null;
			switch (FrictionMethod)
			{
				case FrictionMethod.DarcyWeisbach:
					postReRoughnessField = (IUnitizedField)points.Field("PreDiamPostRoughCollection_PostReDarcyWeisbachE");
					postReRoughnessField.WorkingUnitIndex = UnitIndex.UserRoughnessGeneral;
					break;

				case FrictionMethod.HazenWilliams:
					postReRoughnessField = (IUnitizedField)points.Field("PreDiamPostRoughCollection_PostReHazenWilliamsC");
					postReRoughnessField.WorkingUnitIndex = UnitIndex.Unitless;
					break;

				case FrictionMethod.Mannings:
					postReRoughnessField = (IUnitizedField)points.Field("PreDiamPostRoughCollection_PostReManningsN");
					postReRoughnessField.WorkingUnitIndex = UnitIndex.Unitless;
					break;
			}

			for (int i = 0; i < points.Count; i++)
			{
				rehabFunction.AddPoint(
					(double) preReDiameterField.GetValue(i),
					(double) postReRoughnessField.GetValue(i)
				);
			}
		}

		/// <summary>
		/// New pipe group rows are written before rehab rows, and both go into the same
		/// DesignGroupSection.
		/// </summary>
		private void LoadDesignGroups()
		{
			LoadNewDesignGroups();
			LoadRehabDesignGroups();
		}

		private void LoadNewDesignGroups()
		{
			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			// load design groups
			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// only if active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					LoadDesignGroup(runPipeGroupsCollection, i);
				}
			}
		}

		/// <summary>
		/// The second argument, OptionGroupType.Design (0), marks a new-pipe group; rehab groups use
		/// OptionGroupType.Rehab (1). Optimized runs pass
		/// -1 and -1 for the fixed diameter and action, and the optimizer picks within the option
		/// group's min and max sizes.
		/// </summary>
		private void LoadDesignGroup(ICollectionFieldListManager runPipeGroupsCollection, int collectionIndex)
		{
			int designPipeGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_DesignPipeGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEngineDesignPipeGroupMissing, (int)MessageKeys.DesignerEngineDesignPipeGroupMissing,
				MessageKeys.DesignerEngineDesignPipeGroupEmpty, (int)MessageKeys.DesignerEngineDesignPipeGroupEmpty);

			int optionGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_OptionGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEnginePipeGroupOptionGroupMissing, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupMissing,
				MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty);

			// A row missing either id writes nothing. Minimum and maximum sizes come from the
			// group's sorted size list, and both are 0 for a group with no sizes.
			if (designPipeGroupId > 0 && optionGroupId > 0)
			{
				if (DesignerRunType == DesignerRunType.Optimized)
				{
					// New pipe groups carry no rehab actions, so both branches pass an empty
					// action array.
					int[] designRehabActionIds = new int[0];
					DesignerInputFile.DesignGroupSection.AddInputFileItem(new DesignGroupItem(designPipeGroupId, (int)OptionGroupType.Design,
						MinimumSizeForOptionGroup(optionGroupId), MaximumSizeForOptionGroup(optionGroupId), -1f, -1, designRehabActionIds));
				}
				else
				{
					// In a manual run the configuration chosen on the run row fixes the diameter,
					// which is read in Length units and narrowed to float. If no configuration is
					// chosen, the group writes no row.
					int designPipeConfigurationId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_DesignPipeConfigurationID", collectionIndex,
						ModelingElementType.SupportElement, designPipeGroupId,
						MessageKeys.DesignerEnginePipeConfigurationMissing, (int)MessageKeys.DesignerEnginePipeConfigurationMissing,
						MessageKeys.DesignerEnginePipeConfigurationEmpty, (int)MessageKeys.DesignerEnginePipeConfigurationEmpty);

					if (designPipeConfigurationId > 0)
					{
						float diameter = Convert.ToSingle(EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_Diameter", designPipeConfigurationId, UnitIndex.Length));

						int[] designRehabActionIds = new int[0];
						DesignerInputFile.DesignGroupSection.AddInputFileItem(new DesignGroupItem(designPipeGroupId, (int)OptionGroupType.Design,
							MinimumSizeForOptionGroup(optionGroupId), MaximumSizeForOptionGroup(optionGroupId),
							diameter, 0, designRehabActionIds));
					}
				}
			}
		}

		private void LoadRehabDesignGroups()
		{
			ICollectionFieldListManager runRehabGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunRehabGroupsCollection", RunId);

			// load design groups
			for (int i = 0; i < runRehabGroupsCollection.Count; i++)
			{
				// only if active
				if ((bool)GetValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_IsActive", i))
				{
					LoadRehabDesignGroup(runRehabGroupsCollection, i);
				}
			}
		}

		/// <summary>
		/// Rehab rows pass 0 for the minimum and maximum sizes. An optimized run lists every cached
		/// action of the option group, so a group with none cached writes no row. A manual run
		/// writes the single action chosen on the run row together with an empty action array.
		/// </summary>
		private void LoadRehabDesignGroup(ICollectionFieldListManager runRehabGroupsCollection, int collectionIndex)
		{
			int rehabPipeGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_RehabPipeGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEngineRehabPipeGroupMissing, (int)MessageKeys.DesignerEngineRehabPipeGroupMissing,
				MessageKeys.DesignerEngineRehabPipeGroupEmpty, (int)MessageKeys.DesignerEngineRehabPipeGroupEmpty);

			int optionGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_OptionGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
				MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);


			if (rehabPipeGroupId > 0 && optionGroupId > 0)
			{
				if (DesignerRunType == DesignerRunType.Optimized)
				{
					// load all rehab actions in that option group
					ArrayList designRehabActionIdsList = (ArrayList)OptionGroupRehabActions[optionGroupId];
					if (designRehabActionIdsList != null)
					{
						int[] designRehabActionIds = new int[designRehabActionIdsList.Count];
						for (int i = 0; i < designRehabActionIdsList.Count; i++)
						{
							// CacheOptionGroupRehabActions stored each entry as a boxed int, which
							// is why the direct unboxing cast works.
							designRehabActionIds[i] = (int)designRehabActionIdsList[i];
						}

						DesignerInputFile.DesignGroupSection.AddInputFileItem(new DesignGroupItem(rehabPipeGroupId, (int)OptionGroupType.Rehab,
							0f, 0f, -1f, -1, designRehabActionIds));
					}
				}
				else
				{
					int designRehabActionId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_DesignRehabActionID", collectionIndex,
						ModelingElementType.SupportElement, rehabPipeGroupId,
						MessageKeys.DesignerEngineRehabActionMissing, (int)MessageKeys.DesignerEngineRehabActionMissing,
						MessageKeys.DesignerEngineRehabActionEmpty, (int)MessageKeys.DesignerEngineRehabActionEmpty);

					if (designRehabActionId > 0)
					{
						DesignerInputFile.DesignGroupSection.AddInputFileItem(new DesignGroupItem(rehabPipeGroupId, (int)OptionGroupType.Rehab, 0f, 0f, -1f, designRehabActionId, new int[0]));
					}
				}
			}
		}

		private void LoadDesignPipes()
		{
			LoadNewDesignPipes();
			LoadRehabDesignPipes();
		}

		private void LoadNewDesignPipes()
		{
			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			// load design pipes
			// load pipes
			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// only if active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					int designPipeGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_DesignPipeGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineDesignPipeGroupMissing, (int)MessageKeys.DesignerEngineDesignPipeGroupMissing,
						MessageKeys.DesignerEngineDesignPipeGroupEmpty, (int)MessageKeys.DesignerEngineDesignPipeGroupEmpty);

					int optionGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_OptionGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEnginePipeGroupOptionGroupMissing, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupMissing,
						MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty);

					if (designPipeGroupId > 0 && optionGroupId > 0)
					{
						// load individual design pipe group
						LoadDesignPipeGroup(designPipeGroupId, optionGroupId);
					}
				}
			}
		}

		/// <summary>
		/// Writes one row per member pipe, tagged with the group and option group ids. An empty
		/// group reports DesignerEngineMinimumPipesPerGroup, and a member with a non-positive id is
		/// skipped.
		/// </summary>
		private void LoadDesignPipeGroup(int designPipeGroupId, int optionGroupId)
		{
			ICollectionFieldListManager pipeGroupIds = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_PIPE_GROUP_NAME,	"PipeGroupIDs", designPipeGroupId);

			int pipeCount = pipeGroupIds.Count;

			if(pipeCount == 0)
			{
				ValidationError(designPipeGroupId, MessageKeys.DesignerEngineMinimumPipesPerGroup, (int)MessageKeys.DesignerEngineMinimumPipesPerGroup);
			}

			for (int i = 0; i < pipeCount; i++)
			{
				// pipe id
				int pipeId = GetReferencedValueFromCollection(pipeGroupIds, "PipeGroupIDs_PipeID",	i, ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineDesignPipeMissing, (int)MessageKeys.DesignerEngineDesignPipeMissing,
					MessageKeys.DesignerEngineDesignPipeEmpty, (int)MessageKeys.DesignerEngineDesignPipeEmpty);

				// Before the row is added, the id is recorded in DesignPipeIds, which this group
				// shares with all the other new and rehab groups.
				if (pipeId > 0)
				{
					// make sure we use internal id
					CheckDuplicateDesignPipe(pipeId);

					// design pipe item
					DesignerInputFile.DesignPipeSection.AddInputFileItem(new DesignPipeItem(pipeId, designPipeGroupId, optionGroupId));
				}
			}
		}

		private void LoadRehabDesignPipes()
		{
			ICollectionFieldListManager runRehabGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunRehabGroupsCollection", RunId);

			// load design pipes
			for (int i = 0; i < runRehabGroupsCollection.Count; i++)
			{
				// only if active
				if ((bool)GetValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_IsActive", i))
				{
					int rehabPipeGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_RehabPipeGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabPipeGroupMissing, (int)MessageKeys.DesignerEngineRehabPipeGroupMissing,
						MessageKeys.DesignerEngineRehabPipeGroupEmpty, (int)MessageKeys.DesignerEngineRehabPipeGroupEmpty);

					int optionGroupId = GetReferencedValueFromCollection(runRehabGroupsCollection, "RunRehabGroupsCollection_OptionGroupID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
						MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);


					if (rehabPipeGroupId > 0 && optionGroupId > 0)
					{
						// load individual rehab pipe group
						LoadRehabPipeGroup(rehabPipeGroupId, optionGroupId);
					}
				}
			}
		}

		/// <summary>
		/// Works like LoadDesignPipeGroup but with rehab message keys. Both write into
		/// DesignPipeSection and share the duplicate check, so a pipe placed in a new group and in
		/// a rehab group is reported.
		/// </summary>
		private void LoadRehabPipeGroup(int rehabPipeGroupId, int optionGroupId)
		{
			ICollectionFieldListManager pipeGroupIds = (ICollectionFieldListManager)EngineInput.GetSupportElementValue(DESIGNER_PIPE_GROUP_NAME,
				"PipeGroupIDs", rehabPipeGroupId);

			int pipeCount = pipeGroupIds.Count;

			if(pipeCount == 0)
			{
				ValidationError(rehabPipeGroupId, MessageKeys.DesignerEngineMinimumPipesPerRehabGroup, (int)MessageKeys.DesignerEngineMinimumPipesPerRehabGroup);
			}

			for (int i = 0; i < pipeCount; i++)
			{
				// pipe id
				int pipeId = GetReferencedValueFromCollection(pipeGroupIds, "PipeGroupIDs_PipeID", i, ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineRehabPipeMissing, (int)MessageKeys.DesignerEngineRehabPipeMissing,
					MessageKeys.DesignerEngineRehabPipeEmpty, (int)MessageKeys.DesignerEngineRehabPipeEmpty);

				if (pipeId > 0)
				{
					// make sure we use internal id
					CheckDuplicateDesignPipe(pipeId);

					// design pipe item
					DesignerInputFile.DesignPipeSection.AddInputFileItem(new DesignPipeItem(pipeId, rehabPipeGroupId, optionGroupId));
				}
			}
		}

		private void LoadSkipSizes()
		{
			ICollectionFieldListManager runPipeGroupsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunPipeGroupsCollection", RunId);

			// List of unused option groups
			for (int i = 0; i < runPipeGroupsCollection.Count; i++)
			{
				// only if active
				if ((bool)GetValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_IsActive", i))
				{
					LoadSkipSizesFor(runPipeGroupsCollection, i);
				}
			}
		}

		/// <summary>
		/// Runs once per active row rather than once per option group, so two pipe groups sharing
		/// an option group each get their own row with the same diameters.
		/// </summary>
		private void LoadSkipSizesFor(ICollectionFieldListManager runPipeGroupsCollection, int collectionIndex)
		{
			int designPipeGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_DesignPipeGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEngineDesignPipeGroupMissing, (int)MessageKeys.DesignerEngineDesignPipeGroupMissing,
				MessageKeys.DesignerEngineDesignPipeGroupEmpty, (int)MessageKeys.DesignerEngineDesignPipeGroupEmpty);

			int optionGroupId = GetReferencedValueFromCollection(runPipeGroupsCollection, "RunPipeGroupsCollection_OptionGroupID", collectionIndex,
				ModelingElementType.SupportElement, RunId,
				MessageKeys.DesignerEnginePipeGroupOptionGroupMissing, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupMissing,
				MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty, (int)MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty);

			if (designPipeGroupId > 0 && optionGroupId > 0)
			{
				// load all skip sizes associated with option group
				ArrayList skipSizes = (ArrayList)OptionGroupSkipSizes[optionGroupId];
				// A group that uses every size in AllPipeSizes has an empty skip list and writes
				// no row.
				if (skipSizes.Count > 0)
				{
					float[] diameters = new float[skipSizes.Count];
					for (int i = 0; i < skipSizes.Count; i++)
					{
						// Sizes are cached as doubles and narrowed to float for the engine row.
						diameters[i] = Convert.ToSingle(skipSizes[i]);
					}

					DesignerInputFile.SkipSizeSection.AddInputFileItem(new SkipSizeItem(designPipeGroupId, diameters));
				}
			}
		}

		/// <summary>
		/// Rescans every configuration for each used option group, so the work grows with groups
		/// times configurations. Hashtable enumeration gives the groups in no set order.
		/// </summary>
		private void LoadNewPipeCosts()
		{
			foreach (int optionGroupId in UsedDesignOptionGroups.Keys)
			{
				// load pipe priority configurations
				HmIDCollection designPipeConfigurationIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement,
					DESIGNER_PIPE_CONFIGURATION_NAME);

				foreach (int designPipeConfigurationId in designPipeConfigurationIds)
				{
					// only for current option group
					object configurationOptionGroupId = EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME,
						"DesignPipeConfiguration_OptionGroupID", designPipeConfigurationId);

					if (configurationOptionGroupId != null && (int)configurationOptionGroupId == optionGroupId)
					{
						float diameter = Convert.ToSingle(EngineInput.GetSupportElementValue(
							DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_Diameter", designPipeConfigurationId,
							UnitIndex.Length));

						string material = (string)EngineInput.GetSupportElementValue(DESIGNER_PIPE_CONFIGURATION_NAME,
							"DesignPipeConfiguration_Material", designPipeConfigurationId);

						// Stays 0 if FrictionMethod matches none of the three cases.
						float roughness = 0f;
						switch (FrictionMethod)
						{
							// DarcyWeisbachE
							case FrictionMethod.DarcyWeisbach:
								// Only the Darcy-Weisbach value is read with a unit index.
								// Hazen-Williams C and Manning's n are read as stored.
								roughness = Convert.ToSingle(EngineInput.GetSupportElementValue(
									DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_DarcyWeisbachE", designPipeConfigurationId,
									UnitIndex.UserRoughnessGeneral));
								break;

							//HazenWilliamsC
							case FrictionMethod.HazenWilliams:
								roughness = Convert.ToSingle(EngineInput.GetSupportElementValue(
									DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_HazenWilliamsC", designPipeConfigurationId));
								break;

							//ManningsN
							case FrictionMethod.Mannings:
								roughness = Convert.ToSingle(EngineInput.GetSupportElementValue(
									DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_ManningsN", designPipeConfigurationId));
								break;
						}

						float unitCost = Convert.ToSingle(EngineInput.GetSupportElementValue(
							DESIGNER_PIPE_CONFIGURATION_NAME, "DesignPipeConfiguration_UnitCost", designPipeConfigurationId));

						// MaterialIds was filled from these same configurations in
						// PreProcessNewPipeSizesFor, so each material read here has an id.
						DesignerInputFile.NewPipeCostSection.AddInputFileItem(new NewPipeCostItem(optionGroupId, diameter, roughness,
							unitCost, (int)MaterialIds[material]));

					}
				}
			}
		}

		/// <summary>
		/// Writes one cost row per rehab action for each pre-action diameter of its option group.
		/// With two actions in a group and pre-action sizes [0.15, 0.2], four rows are written,
		/// each holding the post-action diameter, roughness and unit cost that the action's
		/// functions interpolate at that diameter.
		/// </summary>
		private void LoadRehabilitationPipeCosts()
		{
			// rehab pipe costs
			// load rehab costs
			foreach (int optionGroupId in UsedRehabOptionGroups.Keys)
			{
				// load only for current option group
				HmIDCollection designRehabActionIds = EngineInput.GetSupportElementIDs(ModelingElementType.SupportElement, DESIGNER_REHAB_ACTION_NAME);
				foreach (int designRehabActionId in designRehabActionIds)
				{
					int actionOptionGroupId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_OptionGroupID", designRehabActionId),
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRehabOptionGroupMissing, (int)MessageKeys.DesignerEngineRehabOptionGroupMissing,
						MessageKeys.DesignerEngineRehabOptionGroupEmpty, (int)MessageKeys.DesignerEngineRehabOptionGroupEmpty);

					if (actionOptionGroupId == optionGroupId)
					{
						// This list comes from pipe sizes in the rehab pipe groups, so each action
						// gets one cost row per distinct existing diameter, and none when no rehab
						// pipe group of the option group could be read.
						ArrayList preActionPipeSizes = (ArrayList)RehabOptionGroupPreActionPipeSizes[actionOptionGroupId] ?? new ArrayList();

						for (int i = 0; i < preActionPipeSizes.Count; i++) // for each pre-rehab pipe diameter
						{
							// rehab pre-pipe diameter
							float preActionPipeSize = Convert.ToSingle(preActionPipeSizes[i]);

							// diameter values
							float postActionPipeSize = 0.0f;
							float postRoughness = 0.0f;
							float postUnitCost = 0.0f;

							// evaluate diameter function
							int diameterDiameterId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamDiamFunctionID", designRehabActionId),
								ModelingElementType.SupportElement, actionOptionGroupId,
								MessageKeys.DesignerEngineRehabFunctionMissing, (int)MessageKeys.DesignerEngineRehabFunctionMissing,
								MessageKeys.DesignerEngineRehabFunctionEmpty, (int)MessageKeys.DesignerEngineRehabFunctionEmpty);
							// A function id of 0 leaves the value at 0. Any other id was loaded
							// into RehabFunctions by PreProcessRehabActionsFor for this same
							// action and group.
							if (diameterDiameterId != 0)
							{
								RehabilitationFunction rehabFunction = (RehabilitationFunction)RehabFunctions[diameterDiameterId];
								// The lookup uses the float copy of the diameter, so it has float
								// precision rather than the cached double.
								postActionPipeSize = rehabFunction.InterpolatedPostRehabValueFor(preActionPipeSize);
							}

							// roughness
							int diameterRoughnessId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamRoughFunctionID", designRehabActionId),
								ModelingElementType.SupportElement, actionOptionGroupId,
								MessageKeys.DesignerEngineRoughnessFunctionMissing, (int)MessageKeys.DesignerEngineRoughnessFunctionMissing,
								MessageKeys.DesignerEngineRoughnessFunctionEmpty, (int)MessageKeys.DesignerEngineRoughnessFunctionEmpty);

							if (diameterRoughnessId != 0)
							{
								RehabilitationFunction rehabFunction = (RehabilitationFunction)RehabFunctions[diameterRoughnessId];
								postRoughness = rehabFunction.InterpolatedPostRehabValueFor(preActionPipeSize);
							}

							// cost
							int diameterCostId = ValidateReferencedElement(EngineInput.GetSupportElementValue(DESIGNER_REHAB_ACTION_NAME, "DesignRehabAction_DiamCostFunctionID", designRehabActionId),
								ModelingElementType.SupportElement, actionOptionGroupId,
								MessageKeys.DesignerEngineDiameterBasedCostEquationMissing, (int)MessageKeys.DesignerEngineDiameterBasedCostEquationMissing,
								MessageKeys.DesignerEngineDiameterBasedCostEquationEmpty, (int)MessageKeys.DesignerEngineDiameterBasedCostEquationEmpty);
							if (diameterCostId != 0)
							{
								RehabilitationFunction rehabFunction = (RehabilitationFunction)RehabFunctions[diameterCostId];
								postUnitCost = rehabFunction.InterpolatedPostRehabValueFor(preActionPipeSize);
							}

							// send output to the engine
							DesignerInputFile.RehabilitationCostSection.AddInputFileItem(new RehabilitationCostItem(designRehabActionId, optionGroupId,
								preActionPipeSize, postActionPipeSize, postRoughness, postUnitCost));
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes one pass per active design event with a positive id. Each row goes into
		/// PressureConstraintSection tagged with its event id.
		/// </summary>
		private void LoadPressureConstraints()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						LoadPressureConstraintsFromDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// The event defaults are read once in UserPressure units. A row with OverrideDefaults set
		/// replaces both of them with its own values. For example, defaults 20 and 80 with one row
		/// overriding to 30 and 70 give 30 and 70 for that node and 20 and 80 for every other node.
		/// </summary>
		private void LoadPressureConstraintsFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager pressureConstraintsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignPressureConstraints", designEventId);

			// Get the defaults first
			float minimumPressureDefault = Convert.ToSingle(EngineInput.GetSupportElementValue(DesignerEventName,
				"DesignEvent_MinPressure", designEventId, UnitIndex.UserPressure));
			float maximumPressureDefault = Convert.ToSingle(
				EngineInput.GetSupportElementValue(DesignerEventName, "DesignEvent_MaxPressure", designEventId,
				UnitIndex.UserPressure));

			// Loop through the constraints and load the data
			for (int j = 0; j < pressureConstraintsCollection.Count; j++)
			{
				int nodeId = GetReferencedValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_NodeID", j,
					ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEnginePressureConstraintNodeMissing, (int)MessageKeys.DesignerEnginePressureConstraintNodeMissing,
					MessageKeys.DesignerEnginePressureConstraintNodeEmpty, (int)MessageKeys.DesignerEnginePressureConstraintNodeEmpty);

				if (nodeId > 0)
				{
					float minimumPressure;
					float maximumPressure;

					if ((bool)GetValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_OverrideDefaults", j))
					{
						minimumPressure = Convert.ToSingle(GetValueFromCollection(pressureConstraintsCollection,
							"DesignPressureConstraints_MinimumPressure", j, UnitIndex.UserPressure));
						maximumPressure = Convert.ToSingle(GetValueFromCollection(pressureConstraintsCollection,
							"DesignPressureConstraints_MaximumPressure", j, UnitIndex.UserPressure));
					}
					else
					{
						minimumPressure = minimumPressureDefault;
						maximumPressure = maximumPressureDefault;
					}

					// Validation sees the values that are about to be written, so an override of
					// 50 and 40 reports DesignerEngineMinimumMaximumPressureConstraints.
					ValidatePressureConstraints(nodeId, minimumPressure, maximumPressure);

					// send output to the engine
					DesignerInputFile.PressureConstraintSection.AddInputFileItem(new PressureConstraintItem(designEventId, nodeId,
						minimumPressure, maximumPressure));
				}
			}
		}

		private void LoadFlowConstraints()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						LoadFlowConstraintsFromDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// Follows the same default and override rule as the pressure constraints, with velocities
		/// in UserVelocity units and rows keyed by pipe rather than node.
		/// </summary>
		private void LoadFlowConstraintsFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager flowConstraintsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignFlowConstraints", designEventId);

			// Get the defaults first
			float minimumVelocityDefault = Convert.ToSingle(EngineInput.GetSupportElementValue(DesignerEventName,
				"DesignEvent_MinVelocity", designEventId, UnitIndex.UserVelocity));
			float maximumVelocityDefault = Convert.ToSingle(
				EngineInput.GetSupportElementValue(DesignerEventName, "DesignEvent_MaxVelocity", designEventId,
				UnitIndex.UserVelocity));

			// Loop through the constraints and load the data
			for (int j = 0; j < flowConstraintsCollection.Count; j++)
			{
				int pipeId = GetReferencedValueFromCollection(flowConstraintsCollection, "DesignFlowConstraints_FlowConstraintPipeID", j,
					ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineFlowConstraintPipeMissing, (int)MessageKeys.DesignerEngineFlowConstraintPipeMissing,
					MessageKeys.DesignerEngineFlowConstraintPipeEmpty, (int)MessageKeys.DesignerEngineFlowConstraintPipeEmpty);

				if (pipeId > 0)
				{
					float minimumVelocity;
					float maximumVelocity;

					// Note: The Designer constraint given base values UI will always have UI index of UserVelocity.
					if ((bool)GetValueFromCollection(flowConstraintsCollection, "DesignFlowConstraints_OverrideDefaults", j))
					{
						minimumVelocity = Convert.ToSingle(GetValueFromCollection(flowConstraintsCollection,
							"DesignFlowConstraints_ConstraintMinimumVelocity", j, UnitIndex.UserVelocity));
						maximumVelocity = Convert.ToSingle(GetValueFromCollection(flowConstraintsCollection,
							"DesignFlowConstraints_ConstraintMaximumVelocity", j, UnitIndex.UserVelocity));
					}
					else
					{
						minimumVelocity = minimumVelocityDefault;
						maximumVelocity = maximumVelocityDefault;
					}

					// Each row is written with the fixed last argument 10000, whatever the event
					// or pipe.
					ValidateVelocityConstraints(pipeId, minimumVelocity, maximumVelocity);

					// send output to the engine
					DesignerInputFile.FlowConstraintSection.AddInputFileItem(new FlowConstraintItem(designEventId, pipeId,
						minimumVelocity, maximumVelocity, 10000f));
				}
			}
		}

		/// <summary>
		/// Writes one demand set row per active design event, always with the constant 1.0. The
		/// event's own demand multiplier goes separately to LoadAllPrimaryDemands.
		/// </summary>
		private void LoadDemandSet()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						// load demand set
						DesignerInputFile.DemandSetSection.AddInputFileItem(new DemandSetItem(designEventId, 1.0f));
					}
				}
			}
		}

		private void LoadDesignSettings()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine active design events and look up boundary conditions
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					// Within each event the user boundary pass must come first, because it records
					// the keys that make the pattern pass skip elements the user already set.
					if (designEventId > 0)
					{
						// load design event boundaries
						LoadDesignSettingsFromDesignEvent(designEventId);

						// load secondary design event boundaries
						LoadPatternAdjustedSettingsForDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// Turns each observed boundary row into a setting row with type code 0 for tanks and
		/// reservoirs, 1 for valves and 2 for pumps. The getters return -1 when the row holds a
		/// status rather than a setting, and no setting row is written then.
		/// </summary>
		private void LoadDesignSettingsFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager observedBoundariesCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignObsBoundaries", designEventId);

			// first pass - all user boundaries

			for (int i = 0; i < observedBoundariesCollection.Count; i++)
			{
				int boundaryTargetId = GetReferencedValueFromCollection(observedBoundariesCollection, "DesignObsBoundaries_DomainElementID", i,
					ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineBoundaryElementMissing, (int)MessageKeys.DesignerEngineBoundaryElementMissing,
					MessageKeys.DesignerEngineBoundaryElementEmpty, (int)MessageKeys.DesignerEngineBoundaryElementEmpty);

				if (boundaryTargetId > 0)
				{
					DesignTargetElementType targetElementType = (DesignTargetElementType)GetValueFromCollection(observedBoundariesCollection, "DesignTargetElementType", i);

					// try to load all possible data
					float targetValue = -1;
					int settingStatusType = 0;

					switch (targetElementType)
					{
						case DesignTargetElementType.Tank:
							targetValue = GetTankSetting(observedBoundariesCollection, i, boundaryTargetId);
							settingStatusType = 0;
							break;

						case DesignTargetElementType.Reservoir:
							targetValue = GetReservoirSetting(observedBoundariesCollection, i);
							settingStatusType = 0;
							break;

						case DesignTargetElementType.Pump:
							targetValue = GetPumpSetting(observedBoundariesCollection, i);
							settingStatusType = 2;
							break;

						case DesignTargetElementType.PressureValve:
							targetValue = GetPressureValveSetting(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;

						case DesignTargetElementType.FCV:
							targetValue = GetFlowValveSetting(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;

						case DesignTargetElementType.TCV:
							targetValue = GetThrottleValveSetting(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;
					}

					// A target value of exactly -1 is taken to mean that no setting was given.
					if (targetValue != -1)
					{
						// update values for the engine
						DesignerInputFile.DesignSettingSection.AddInputFileItem(
							new DesignSettingItem(designEventId, boundaryTargetId, settingStatusType, targetValue));
					}

					// The key is recorded even when no setting row was written, and also for
					// element types the switch does not handle, whose type code stays 0. In every
					// case the pattern pass will not add a default for that event, element and
					// code.
					string key = KeyForUserDefinedBoundarySetting(designEventId, boundaryTargetId, settingStatusType);
					if (!UserDefinedBoundarySettings.Contains(key))
					{
						UserDefinedBoundarySettings.Add(key, null);
					}
				}
			}
		}

		/// <summary>
		/// Both default passes use the event's time of day, in seconds, when they look up pattern
		/// multipliers.
		/// </summary>
		private void LoadPatternAdjustedSettingsForDesignEvent(int designEventId)
		{
			int designEventTime = GetDesignEventTimeInSeconds(designEventId);

			LoadPatternAdjustedReservoirSettingsForDesignEvent(designEventId, designEventTime);
			LoadPatternAdjustedPumpSettingsForDesignEvent(designEventId, designEventTime);
		}

		/// <summary>
		/// Each reservoir in the model gets a row unless the user already set one for this event.
		/// The row holds the node elevation, scaled by the HGL pattern multiplier when a pattern is
		/// assigned: an elevation of 100 with a multiplier of 1.2 writes 120.
		/// </summary>
		private void LoadPatternAdjustedReservoirSettingsForDesignEvent(int designEventId, int designEventTime)
		{
			HmIDCollection reservoirIds = EngineInput.GetElementIDs(ModelingElementType.DomainElement, 56); // reservoirs
			for (int i = 0; i < reservoirIds.Count; i++)
			{
				int reservoirId = reservoirIds[i];

				// Code 0 is the same code that user reservoir settings record, so the keys match.
				if (!UserDefinedBoundarySettings.Contains(KeyForUserDefinedBoundarySetting(designEventId, reservoirId, 0)))
				{
					float baseReservoirElevation = Convert.ToSingle(
						EngineInput.GetDomainElementValue("Physical", "IdahoReservoir", "Physical_NodeElevation",
						reservoirId));

					int patternId = Convert.ToInt32(EngineInput.GetDomainElementValue("Physical", "IdahoReservoir",
							"Physical_HglPattern", reservoirId));
					if (patternId != 0) // Contains a pattern
					{
						float patternMultiplier = Convert.ToSingle(PatternCalculator.GetPatternMultiplier(patternId,
							designEventTime, designEventId));
						DesignerInputFile.DesignSettingSection.AddInputFileItem(new DesignSettingItem(designEventId, reservoirId, 0,
							patternMultiplier * baseReservoirElevation));
					}
					else
					{
						DesignerInputFile.DesignSettingSection.AddInputFileItem(new DesignSettingItem(designEventId, reservoirId, 0,
							baseReservoirElevation));
					}
				}
			}
		}

		/// <summary>
		/// A default row is written only for a variable speed pump with VSPType 0, and only when
		/// the user set none for this event. Fixed speed pumps and other VSP types get nothing
		/// here. The value is the initial relative speed factor, scaled by the pattern multiplier
		/// when a pattern is assigned, so 0.9 times 1.1 writes 0.99.
		/// </summary>
		private void LoadPatternAdjustedPumpSettingsForDesignEvent(int designEventId, int designEventTime)
		{
			HmIDCollection pumpIds = EngineInput.GetElementIDs(ModelingElementType.DomainElement, 68); // pumps
			for (int i = 0; i < pumpIds.Count; i++)
			{
				int pumpId = pumpIds[i];
				// Code 2 is the same code that user pump settings record in
				// LoadDesignSettingsFromDesignEvent.
				if (!UserDefinedBoundarySettings.Contains(KeyForUserDefinedBoundarySetting(designEventId, pumpId, 2)))
				{
					bool isVariableSpeedPump = Convert.ToBoolean(EngineInput.GetDomainElementValue("Physical", "StandardPump",
                        "Physical_IsVariableSpeedPump",
						pumpId));
					if (isVariableSpeedPump)
					{
						int vspType = Convert.ToInt32(EngineInput.GetDomainElementValue("Physical", "StandardPump",
							"VSPType", pumpId));
						if (vspType == 0) // pattern-based type
						{
							// initial setting (relative speed factor)
							float relativeSpeedFactor = Convert.ToSingle(EngineInput.GetDomainElementValue("InitialSettings",
								"StandardPump", 
                                    "InitialSettings_RelativeSpeedFactor", pumpId));

							// apply pattern adjustments
							int patternId = Convert.ToInt32(
								EngineInput.GetDomainElementValue("Physical", "StandardPump",
								"PatternBasedType_Pattern", pumpId));
							if (patternId != 0) // Contains a pattern
							{
								float patternMultiplier = Convert.ToSingle(PatternCalculator.GetPatternMultiplier(patternId, designEventTime, designEventId));
								DesignerInputFile.DesignSettingSection.AddInputFileItem(new DesignSettingItem(designEventId, pumpId, 2, patternMultiplier * relativeSpeedFactor));
							}
							else
							{
								DesignerInputFile.DesignSettingSection.AddInputFileItem(new DesignSettingItem(designEventId, pumpId, 2, relativeSpeedFactor));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the tank HGL setting in feet
		/// </summary>
		/// <param name="observedBoundariesCollection">The observed boundaries collection.</param>
		/// <param name="collectionIndex">Index of the collection.</param>
		/// <param name="tankId">The tank id.</param>
		private float GetTankSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex, int tankId)
		{
			// An HGL boundary is stored as an absolute grade, so the tank's base elevation is
			// subtracted: a grade of 105 over an elevation of 80 gives a setting of 25. A Level
			// boundary is used as stored, read without a unit index. Any other attribute type
			// leaves -1.
			DesignBoundaryTankAttributeType designBoundaryTankAttributeType =
				(DesignBoundaryTankAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTankAttributeType", collectionIndex);

			float tankSetting = -1;

			// NOTE: Since the HGL data is being stored as an absolute elevation, we must subtract elevation out to put in terms
			// of the setting to the engine
			switch (designBoundaryTankAttributeType)
			{
				case DesignBoundaryTankAttributeType.HGL:
					tankSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTankType_HydraulicGrade", collectionIndex, UnitIndex.UserHydraulicGrade));
					tankSetting -= GetBaseTankElevationInFeet(tankId);
					break;

				case DesignBoundaryTankAttributeType.Level:
					tankSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTankType_Level", collectionIndex));
					break;
			}

			ValidateTankLevel(tankId, tankSetting);

			return tankSetting;
		}

		/// <summary>
		/// Sets the resovoir HGL setting in feet
		/// </summary>
		/// <param name="observedBoundariesCollection">The observed boundaries collection.</param>
		/// <param name="collectionIndex">Index of the collection.</param>
		private float GetReservoirSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			// Reservoir rows have no attribute type to test, so the stored grade is returned
			// directly in UserHydraulicGrade units.
			return Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection,
				"DesignBoundaryReservoirType_ReservoirHydraulicGrade", collectionIndex, UnitIndex.UserHydraulicGrade));
		}

		/// <summary>
		/// Gets the pump setting (relative speed).
		/// </summary>
		/// <param name="observedBoundariesCollection">The observed boundaries collection.</param>
		/// <param name="collectionIndex">Index of the collection.</param>
		private float GetPumpSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryPumpAttributeType designBoundaryPumpAttributeType =
				(DesignBoundaryPumpAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryPumpAttributeType", collectionIndex);

			// -1 is the no-setting marker tested by LoadDesignSettingsFromDesignEvent. A row whose
			// attribute type is Status keeps that marker and is written by GetPumpStatus in the
			// link status pass instead.
			float pumpSetting = -1.0f;

			// Can't quite deal with pump specified status (yet)
			if (designBoundaryPumpAttributeType == DesignBoundaryPumpAttributeType.Setting)
			{
				pumpSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryPumpType_PumpSetting", collectionIndex, UnitIndex.Unitless));
			}

			return pumpSetting;
		}

		private float GetPressureValveSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryPressureValveAttributeType designBoundaryPressureValveAttributeType =
				(DesignBoundaryPressureValveAttributeType)GetValueFromCollection(observedBoundariesCollection,
				"DesignBoundaryPressureValveAttributeType", collectionIndex);

			// Only a Setting row returns a value, read in UserPressure units. A Status row keeps
			// -1 and is handled by GetPressureValveStatus.
			float pressureValveSetting = -1.0f;

			// Can't quite deal with pressure valve specified status (yet)
			if (designBoundaryPressureValveAttributeType == DesignBoundaryPressureValveAttributeType.Setting)
			{
				pressureValveSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection,
					"DesignBoundaryPressureValveType_PressureSetting", collectionIndex, UnitIndex.UserPressure));
			}

			return pressureValveSetting;
		}

		private float GetFlowValveSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryFcvAttributeType designBoundaryFcvAttributeType =
				(DesignBoundaryFcvAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryFcvAttributeType", collectionIndex);

			// Only a Setting row returns a value, read in UserFlow units. A Status row keeps -1
			// and is handled by GetFlowValveStatus.
			float flowValveSetting = -1.0f;

			// Can't quite deal with flow valve specified status (yet)
			if (designBoundaryFcvAttributeType == DesignBoundaryFcvAttributeType.Setting)
			{
				flowValveSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryFcvType_FlowSetting",
					collectionIndex, UnitIndex.UserFlow));
			}

			return flowValveSetting;
		}

		private float GetThrottleValveSetting(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryTcvAttributeType designBoundaryTcvAttributeType =
				(DesignBoundaryTcvAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTcvAttributeType", collectionIndex);

			// Only a Setting row returns a value, a headloss setting read as unitless. A Status
			// row keeps -1 and is handled by GetThrottleValveStatus.
			float throttleValveSetting = -1.0f;

			// Can't quite deal with throttle valve specified status (yet)
			if (designBoundaryTcvAttributeType == DesignBoundaryTcvAttributeType.Setting)
			{
				throttleValveSetting = Convert.ToSingle(GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTcvType_HeadlossSetting",
					collectionIndex, UnitIndex.Unitless));
			}

			return throttleValveSetting;
		}

		/// <summary>
		/// For each active event, checks that the demand multiplier is positive and, when the event
		/// overrides the scenario demand alternative, resolves that alternative. Both values go to
		/// LoadAllPrimaryDemands together with the event time in seconds.
		/// </summary>
		private void LoadPrimaryDemands()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						double demandMultiplier = (double)EngineInput.GetSupportElementValue(DesignerEventName,
							"DesignEvent_DemandMultiplier", designEventId);
						if (demandMultiplier <= 0)
						{
							ValidationError(designEventId, MessageKeys.DesignerEngineInvalidPrimaryDemandMultiplier,
								(int)MessageKeys.DesignerEngineInvalidPrimaryDemandMultiplier);
						}
						bool overrideDemandAlternative = (bool)EngineInput.GetSupportElementValue(DesignerEventName,
							"DesignEvent_OverrideScenarioDemandAlternative", designEventId);
						// 0 stands for no overriding alternative while the override flag is off.
						int overridingDemandAlternativeId = 0;
						if (overrideDemandAlternative)
						{
							overridingDemandAlternativeId = ValidateReferencedElement(
								EngineInput.GetSupportElementValue(DesignerEventName, "DesignEvent_DemandAlternativeID", designEventId),
								ModelingElementType.Alternative, designEventId,
								MessageKeys.DesignerEngineDemandAlternativeMissing, (int)MessageKeys.DesignerEngineDemandAlternativeMissing,
								MessageKeys.DesignerEngineDemandAlternativeEmpty, (int)MessageKeys.DesignerEngineDemandAlternativeEmpty);
						}

						LoadAllPrimaryDemands(designEventId, GetDesignEventTimeInSeconds(designEventId), demandMultiplier,
							overrideDemandAlternative, overridingDemandAlternativeId, DesignerInputFile.PrimaryDemandsSection);
					}
				}
			}
		}

		private void LoadAdditionalDemands()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						LoadAdditionalDemandsFromDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// Each row with a positive node id becomes one additional demand in UserFlow units. No
		/// sign or range check is made on the demand value.
		/// </summary>
		private void LoadAdditionalDemandsFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager additionalDemandAdjustments =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignDemandAdjustmentCollection", designEventId);

			// Loop through the demands and load the data
			for (int j = 0; j < additionalDemandAdjustments.Count; j++)
			{
				int demandNodeId = GetReferencedValueFromCollection(additionalDemandAdjustments, "DesignDemandAdjustmentCollection_DemandNodeID",
					j, ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineDemandNodeMissing, (int)MessageKeys.DesignerEngineDemandNodeMissing,
					MessageKeys.DesignerEngineDemandNodeEmpty, (int)MessageKeys.DesignerEngineDemandNodeEmpty);

				if (demandNodeId > 0)
				{
					float demand = Convert.ToSingle(GetValueFromCollection(additionalDemandAdjustments, "DesignDemandAdjustmentCollection_AdditionalDemand",
						j, UnitIndex.UserFlow));

					DesignerInputFile.AdditionalDemandsSection.AddInputFileItem(new AdditionalDemandItem(designEventId, demandNodeId, demand));
				}
			}
		}

		private void LoadPressureBenefits()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine how many design events are active and loop
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						LoadPressureBenefitsFromDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// A row becomes a benefit junction when its effective ConsiderPressureBenefit is true: its
		/// own value if OverrideDefaults is set, otherwise the event default. The minimum pressure
		/// follows the same rule. For example, with an event default of true and minimum 20, a row
		/// without an override gives its node with 20, while a row overriding to false writes
		/// nothing.
		/// </summary>
		private void LoadPressureBenefitsFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager pressureConstraintsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignPressureConstraints", designEventId);

			// Get the defaults first
			float minimumPressureDefault = Convert.ToSingle(EngineInput.GetSupportElementValue(DesignerEventName,
				"DesignEvent_MinPressure", designEventId, UnitIndex.UserPressure));
			bool considerPressureBenefitDefault = (bool)EngineInput.GetSupportElementValue(DesignerEventName,
				"DesignEvent_ConsiderPressureBenefit", designEventId);

			// Loop through the constraints and load the data
			for (int j = 0; j < pressureConstraintsCollection.Count; j++)
			{
				bool considerPressureBenefit;

				if ((bool)GetValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_OverrideDefaults", j))
				{
					considerPressureBenefit = (bool)GetValueFromCollection(pressureConstraintsCollection,
						"DesignPressureConstraints_ConsiderPressureBenefit", j);
				}
				else
				{
					considerPressureBenefit = considerPressureBenefitDefault;
				}

				if (considerPressureBenefit)
				{
					// Send only for considered pressure benefit junctions
					int nodeId = GetReferencedValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_NodeID", j,
						ModelingElementType.DomainElement, 0,
						MessageKeys.DesignerEnginePressureConstraintNodeMissing, (int)MessageKeys.DesignerEnginePressureConstraintNodeMissing,
						MessageKeys.DesignerEnginePressureConstraintNodeEmpty, (int)MessageKeys.DesignerEnginePressureConstraintNodeEmpty);

					if (nodeId > 0)
					{
						float minimumPressure;

						if ((bool)GetValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_OverrideDefaults", j))
						{
							minimumPressure = Convert.ToSingle(GetValueFromCollection(pressureConstraintsCollection, "DesignPressureConstraints_MinimumPressure",
								j, UnitIndex.UserPressure));
						}
						else
						{
							minimumPressure = minimumPressureDefault;
						}

						// send output to the engine
						DesignerInputFile.PressureBenefitSection.AddInputFileItem(new PressureBenefitItem(designEventId, nodeId, minimumPressure));
					}
				}
			}
		}

		/// <summary>
		/// No flow benefit rows are written. LoadFlowBenefitCoefficient and LoadFlowBenefitExponent
		/// write the matching options as 0.
		/// </summary>
		private void LoadFlowBenefits()
		{
			// do nothing
		}

		private void LoadLinkStatus()
		{
			ICollectionFieldListManager runDesignEventsCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerRunName, "RunDesignEventsCollection", RunId);

			// Determine active design events and their HGL Lines
			for (int i = 0; i < runDesignEventsCollection.Count; i++)
			{
				if ((bool)GetValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_IsActive", i))
				{
					int designEventId = GetReferencedValueFromCollection(runDesignEventsCollection, "RunDesignEventsCollection_DesignEventID", i,
						ModelingElementType.SupportElement, RunId,
						MessageKeys.DesignerEngineRequiredFieldMissing, (int)MessageKeys.DesignerEngineRequiredFieldMissing,
						MessageKeys.DesignerEngineRequiredFieldEmpty, (int)MessageKeys.DesignerEngineRequiredFieldEmpty);

					if (designEventId > 0)
					{
						LoadLinkStatusFromDesignEvent(designEventId);
					}
				}
			}
		}

		/// <summary>
		/// Reads the same observed boundary rows as the settings pass, this time for statuses. Type
		/// codes are 1 for valves, 2 for pumps and 3 for pipes. Tanks and reservoirs have no case,
		/// and any row whose getter returns -1 writes nothing.
		/// </summary>
		private void LoadLinkStatusFromDesignEvent(int designEventId)
		{
			ICollectionFieldListManager observedBoundariesCollection =
				(ICollectionFieldListManager)EngineInput.GetSupportElementValue(DesignerEventName, "DesignObsBoundaries", designEventId);

			for (int i = 0; i < observedBoundariesCollection.Count; i++)
			{
				int boundaryTargetId = GetReferencedValueFromCollection(observedBoundariesCollection, "DesignObsBoundaries_DomainElementID", i,
					ModelingElementType.DomainElement, 0,
					MessageKeys.DesignerEngineBoundaryElementMissing, (int)MessageKeys.DesignerEngineBoundaryElementMissing,
					MessageKeys.DesignerEngineBoundaryElementEmpty, (int)MessageKeys.DesignerEngineBoundaryElementEmpty);

				if (boundaryTargetId > 0)
				{
					DesignTargetElementType targetElementType = (DesignTargetElementType)GetValueFromCollection(observedBoundariesCollection, "DesignTargetElementType", i);

					// try to load all possible data
					int settingStatus = -1;
					int settingStatusType = 0;

					switch (targetElementType)
					{
						case DesignTargetElementType.Pump:
							settingStatus = GetPumpStatus(observedBoundariesCollection, i);
							settingStatusType = 2;
							break;

						case DesignTargetElementType.Pipe:
							settingStatus = GetPipeStatus(observedBoundariesCollection, i);
							settingStatusType = 3;
							break;

						case DesignTargetElementType.PressureValve:
							settingStatus = GetPressureValveStatus(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;

						case DesignTargetElementType.FCV:
							settingStatus = GetFlowValveStatus(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;

						case DesignTargetElementType.GPV:
							settingStatus = GetGeneralPurposeValveStatus(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;

						case DesignTargetElementType.TCV:
							settingStatus = GetThrottleValveStatus(observedBoundariesCollection, i);
							settingStatusType = 1;
							break;
					}

					if (settingStatus != -1)
					{
						// update values for the engine
						DesignerInputFile.LinkStatusSection.AddInputFileItem(
							new LinkStatusItem(designEventId, boundaryTargetId, settingStatusType, settingStatus));
					}
				}
			}
		}

		/// <summary>
		/// On maps to 1 and Off to 0. A Setting row or any other status value returns -1.
		/// </summary>
		private int GetPumpStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryPumpAttributeType designBoundaryPumpAttributeType =
				(DesignBoundaryPumpAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryPumpAttributeType", collectionIndex);

			int pumpStatus = -1;

			// Can't quite deal with pump specified setting (yet)
			if (designBoundaryPumpAttributeType == DesignBoundaryPumpAttributeType.Status)
			{
				DesignBoundaryPumpStatus designBoundaryPumpStatus = (DesignBoundaryPumpStatus)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryPumpStatus", collectionIndex);

				switch (designBoundaryPumpStatus)
				{
					case DesignBoundaryPumpStatus.On:
						pumpStatus = 1;
						break;

					case DesignBoundaryPumpStatus.Off:
						pumpStatus = 0;
						break;
				}
			}

			return pumpStatus;
		}

		/// <summary>
		/// Inactive maps to 1 and Closed to 0. Other statuses and Setting rows return -1.
		/// </summary>
		private int GetPressureValveStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryPressureValveAttributeType designBoundaryPressureValveAttributeType =
				(DesignBoundaryPressureValveAttributeType)GetValueFromCollection(observedBoundariesCollection,
				"DesignBoundaryPressureValveAttributeType", collectionIndex);

			int pressureValveStatus = -1;

			// Can't quite deal with pressure valve specified setting (yet)
			if (designBoundaryPressureValveAttributeType == DesignBoundaryPressureValveAttributeType.Status)
			{
				DesignBoundaryPressureValveStatus designBoundaryPressureValveStatus =
					(DesignBoundaryPressureValveStatus)GetValueFromCollection(observedBoundariesCollection,
					"DesignBoundaryPressureValveStatus", collectionIndex);

				switch (designBoundaryPressureValveStatus)
				{
					case DesignBoundaryPressureValveStatus.Inactive:
						pressureValveStatus = 1;
						break;

					case DesignBoundaryPressureValveStatus.Closed:
						pressureValveStatus = 0;
						break;
				}
			}

			return pressureValveStatus;
		}

		private int GetFlowValveStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryFcvAttributeType designBoundaryFcvAttributeType =
				(DesignBoundaryFcvAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryFcvAttributeType", collectionIndex);

			int flowValveStatus = -1;

			// Can't quite deal with flow valve specified status (yet)
			if (designBoundaryFcvAttributeType == DesignBoundaryFcvAttributeType.Status)
			{
				DesignBoundaryFcvStatus designBoundaryFcvStatus = (DesignBoundaryFcvStatus)GetValueFromCollection(observedBoundariesCollection,
					"DesignBoundaryFcvStatus", collectionIndex);

				// For flow and throttle valves, a closed valve maps to 0 and an inactive one to 1,
				// as closed maps to 0 for every other link.
				switch (designBoundaryFcvStatus)
				{
					case DesignBoundaryFcvStatus.Closed:
						flowValveStatus = 0;
						break;

					case DesignBoundaryFcvStatus.Inactive:
						flowValveStatus = 1;
						break;
				}
			}

			return flowValveStatus;
		}

		/// <summary>
		/// GPV rows have no attribute type check: Active maps to 1, Closed to 0, and anything else
		/// to -1. GPVs have no case in the settings pass, so they only ever get a status row.
		/// </summary>
		private int GetGeneralPurposeValveStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryGpvStatus designBoundaryGpvStatus = (DesignBoundaryGpvStatus)GetValueFromCollection(observedBoundariesCollection,
				"DesignBoundaryGpvStatus", collectionIndex);

			int generalPurposeValveStatus = -1;

			switch (designBoundaryGpvStatus)
			{
				case DesignBoundaryGpvStatus.Active:
					generalPurposeValveStatus = 1;
					break;

				case DesignBoundaryGpvStatus.Closed:
					generalPurposeValveStatus = 0;
					break;
			}

			return generalPurposeValveStatus;
		}

		/// <summary>
		/// Closed maps to 0 and Inactive to 1. Other statuses and Setting rows return -1.
		/// </summary>
		private int GetThrottleValveStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			DesignBoundaryTcvAttributeType designBoundaryTcvAttributeType =
				(DesignBoundaryTcvAttributeType)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryTcvAttributeType", collectionIndex);

			int throttleValveStatus = -1;

			// Can't quite deal with throttle valve specified status (yet)
			if (designBoundaryTcvAttributeType == DesignBoundaryTcvAttributeType.Status)
			{
				DesignBoundaryTcvStatus designBoundaryTcvStatus = (DesignBoundaryTcvStatus)GetValueFromCollection(observedBoundariesCollection,
					"DesignBoundaryTcvStatus", collectionIndex);

				switch (designBoundaryTcvStatus)
				{
					case DesignBoundaryTcvStatus.Closed:
						throttleValveStatus = 0;
						break;

					case DesignBoundaryTcvStatus.Inactive:
						throttleValveStatus = 1;
						break;
				}
			}

			return throttleValveStatus;
		}

		/// <summary>
		/// Gets the open/close status to set pipe as
		/// </summary>
		/// <param name="observedBoundariesCollection">The observed boundaries collection.</param>
		/// <param name="collectionIndex">Index of the collection.</param>
		/// <returns>0 - closed; 1 - open; -1 - invalid/not set</returns>
		private int GetPipeStatus(ICollectionFieldListManager observedBoundariesCollection, int collectionIndex)
		{
			// Pipes have only a status: Open maps to 1, Closed to 0, and any other value to -1.
			DesignBoundaryPipeStatus designBoundaryPipeStatus = (DesignBoundaryPipeStatus)GetValueFromCollection(observedBoundariesCollection, "DesignBoundaryPipeStatus", collectionIndex);

			int pipeStatus = -1;

			// Get the status value as int
			switch (designBoundaryPipeStatus)
			{
				case DesignBoundaryPipeStatus.Open:
					pipeStatus = 1;
					break;

				case DesignBoundaryPipeStatus.Closed:
					pipeStatus = 0;
					break;
			}

			return pipeStatus;
		}

		/// <summary>
		/// Rows follow Hashtable enumeration order, not id order.
		/// </summary>
		private void LoadMaterials()
		{
			foreach (string material in MaterialIds.Keys)
			{
				DesignerInputFile.MaterialsSection.AddInputFileItem(new MaterialItem((int)MaterialIds[material], material));
			}
		}

		/// <summary>
		/// Writes the option lines in a fixed sequence. Several lines carry their value inside the
		/// key text with an empty value, while the others pass a number formatted with
		/// EnglishCultureInfo as the value.
		/// </summary>
		private void LoadDesignerOptions()
		{
			LoadDesignType();
			LoadDesignerRunType();
			LoadSolutionsToKeep();
			LoadAvailableBudget();
			LoadMaximumTrials();
			LoadMaximumNonImprovementGenerations();
			LoadDesignBenefitType();
			LoadPressureBenefitCoefficient();
			LoadPressureBenefitExponent();
			LoadFlowBenefitCoefficient();
			LoadFlowBenefitExponent();
			LoadRehabilitationBenefitCoefficient();
			LoadInterestRate();
			LoadPenaltyFactor();
			LoadCostEvaluationYears();
			if (DesignerRunType == DesignerRunType.Optimized)
			{
				LoadGAParametersDefined();
			}
		}

		private void LoadDesignType()
		{
			// An objective outside the three cases writes no DESIGN TYPE line.
			DesignObjectiveType designObjectiveType = (DesignObjectiveType)EngineInput.GetSupportElementValue(DesignerProjectName, "DesignObjectiveType", ProjectId);
			switch (designObjectiveType)
			{
				case DesignObjectiveType.MinimizeCost:
					DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("DESIGN TYPE MINCOST", String.Empty));
					break;

				case DesignObjectiveType.MaximizeBenefit:
					DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("DESIGN TYPE MAXBENEFIT", String.Empty));
					break;

				case DesignObjectiveType.MultiObjectiveTradeoff:
					DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("DESIGN TYPE TRADEOFF", String.Empty));
					break;
			}
		}

		private void LoadDesignerRunType()
		{
			// Any run type other than Manual is written as OPTIMIZATION.
			if (DesignerRunType == DesignerRunType.Manual)
			{
				DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("DESIGN RUN MANUAL", String.Empty));
			}
			else
			{
				DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("DESIGN RUN OPTIMIZATION", String.Empty));
			}
		}

		private void LoadSolutionsToKeep()
		{
			int solutionsToKeep = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_SolutionsToKeep", RunId);
			// A count of zero or less is reported with
			// DesignerEngineTotalSolutionsToKeepMustBeGreaterThen0.
			if (solutionsToKeep <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineTotalSolutionsToKeepMustBeGreaterThen0, (int)MessageKeys.DesignerEngineTotalSolutionsToKeepMustBeGreaterThen0);
			}
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("NUMBER OF TOP SOLUTIONS", solutionsToKeep.ToString(EnglishCultureInfo)));
		}

		private void LoadAvailableBudget()
		{
			double availableBudget = (double)EngineInput.GetSupportElementValue(DesignerProjectName, "DesignStudy_DesignAvailableBudget", ProjectId);

			DesignObjectiveType designObjectiveType = (DesignObjectiveType)EngineInput.GetSupportElementValue(DesignerProjectName,
				"DesignObjectiveType", ProjectId);
			// A negative budget is reported only for objectives other than MinimizeCost. Under
			// MinimizeCost, -100 raises no report and is written as -100.
			if (designObjectiveType != DesignObjectiveType.MinimizeCost && availableBudget < 0.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineNegativeAvailableBudget, (int)MessageKeys.DesignerEngineNegativeAvailableBudget);
			}

			// Formatting with EnglishCultureInfo, rather than the current culture, keeps the text
			// independent of the machine's regional settings.
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("BUDGET AVAILABLE", availableBudget.ToString(EnglishCultureInfo)));
		}

		private void LoadMaximumTrials()
		{
			int trialNumber = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_DesignRunMaxTrials", RunId);
			// A trial count of zero or less is reported before the line is written.
			if (trialNumber <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineMaximumTrialsMustBeGreaterThen0, (int)MessageKeys.DesignerEngineMaximumTrialsMustBeGreaterThen0);
			}
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("MAX TRIALS", trialNumber.ToString(EnglishCultureInfo)));
		}

		private void LoadMaximumNonImprovementGenerations()
		{
			int generations = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_NonImprovementGenerations", RunId);
			// A generation count of zero or less is reported before the line is written.
			if (generations <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineMaximumNonImprovementGenerationsMustBeGreaterThen0,
					(int)MessageKeys.DesignerEngineMaximumNonImprovementGenerationsMustBeGreaterThen0);
			}
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("MAX NON-IMPROVEMENT GENERATIONS", generations.ToString(EnglishCultureInfo)));
		}

		private void LoadDesignBenefitType()
		{
			DesignBenefitType designBenefitType = (DesignBenefitType)EngineInput.GetSupportElementValue(DesignerProjectName,
				"DesignBenefitType", ProjectId);

			// Only Dimensionless and Unitized write a line. Any other value writes nothing.
			switch (designBenefitType)
			{
				case DesignBenefitType.Dimensionless:
					DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("BENEFIT TYPE DIMENSIONLESS", String.Empty));
					break;

				case DesignBenefitType.Unitized:
					DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("BENEFIT TYPE UNITIZED", String.Empty));
					break;
			}
		}

		/// <summary>
		/// No range or sign check is made on the coefficient or on the exponent written next.
		/// </summary>
		private void LoadPressureBenefitCoefficient()
		{
			double pressureBenefitCoefficient = (double)EngineInput.GetSupportElementValue(DesignerProjectName,
				"DesignStudy_DesignPressureBenefitCoefficient", ProjectId);

			// write it to the engine
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("PRESSURE BENEFIT COEFFICIENT",
				pressureBenefitCoefficient.ToString(EnglishCultureInfo)));
		}

		private void LoadPressureBenefitExponent()
		{
			double pressureBenefitExponent = (double)EngineInput.GetSupportElementValue(DesignerProjectName,
				"DesignStudy_DesignPressureBenefitExponent", ProjectId);

			// write it to the engine
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("PRESSURE BENEFIT EXPONENT",
				pressureBenefitExponent.ToString(EnglishCultureInfo)));
		}

		/// <summary>
		/// The 0 is part of the key text, and the value is left empty. The exponent and interest
		/// rate lines below are written the same way.
		/// </summary>
		private void LoadFlowBenefitCoefficient()
		{
			// writing hardcoded 0 values now
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("FLOW BENEFIT COEFFICIENT 0", String.Empty));
		}

		private void LoadFlowBenefitExponent()
		{
			// writing hardcoded 0 values now
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("FLOW BENEFIT EXPONENT 0", String.Empty));
		}

		/// <summary>
		/// Written as a constant 1 inside the key text, whatever the project settings are.
		/// </summary>
		private void LoadRehabilitationBenefitCoefficient()
		{
			// writing hardcoded 1 value now
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("REHABILITATION BENEFIT COEFFICIENT 1", String.Empty));
		}

		private void LoadInterestRate()
		{
			// writing hardcoded 0 values now
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("INTEREST RATE 0", String.Empty));
		}

		private void LoadPenaltyFactor()
		{
			double penaltyFactor = (double)EngineInput.GetSupportElementValue(DesignerRunName,
				"DesignRun_PenaltyFactor", RunId);

			// Zero and negative factors are reported. Any positive value passes, however small.
			if (penaltyFactor <= 0.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidPenaltyFactor, (int)MessageKeys.DesignerEngineInvalidPenaltyFactor);
			}

			// write it to the engine
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("PENALTY FACTOR", penaltyFactor.ToString(EnglishCultureInfo)));
		}

		private void LoadCostEvaluationYears()
		{
			// writing hardcoded 0 values now
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("COST EVALUATION YEARS 0", String.Empty));
		}

		/// <summary>
		/// Called only for optimized runs, which are also the only runs where LoadData adds the GA
		/// parameter section.
		/// </summary>
		private void LoadGAParametersDefined()
		{
			DesignerInputFile.OptionsSection.AddInputFileItem(new OptionsItem("GA PARAMETER DEFINED", String.Empty));
		}

		/// <summary>
		/// Writes seven parameters into GAParametersSection in this order. The counts must be
		/// positive, and the three probabilities and the seed must lie between 0 and 1 inclusive.
		/// </summary>
		private void LoadGAParameters()
		{
			LoadMaximumEraNumber();
			LoadEraGenerationNumber();
			LoadPopulationSize();
			LoadCutProbability();
			LoadSpliceProbability();
			LoadMutationProbability();
			LoadRandomSeed();
		}

		private void LoadMaximumEraNumber()
		{
			int maximumEraNumber = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_MaximumEraNumber", RunId);
			// An era count of zero or less is reported.
			if (maximumEraNumber <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidMaximumEraNumber, (int)MessageKeys.DesignerEngineInvalidMaximumEraNumber);
			}

			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("MAXIMUM ERA NUMBER", maximumEraNumber.ToString(EnglishCultureInfo)));
		}

		private void LoadEraGenerationNumber()
		{
			int eraGenerationNumber = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_EraGenerationNumber", RunId);
			// A generations-per-era count of zero or less is reported.
			if (eraGenerationNumber <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidEraGenerationNumber, (int)MessageKeys.DesignerEngineInvalidEraGenerationNumber);
			}

			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("ERA GENERATION NUMBER", eraGenerationNumber.ToString(EnglishCultureInfo)));
		}

		private void LoadPopulationSize()
		{
			int populationSize = (int)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_DesignPopulationSize", RunId);
			// A population size of zero or less is reported.
			if (populationSize <= 0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidPopulationSize, (int)MessageKeys.DesignerEngineInvalidPopulationSize);
			}

			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("POPULATION SIZE", populationSize.ToString(EnglishCultureInfo)));
		}

		private void LoadCutProbability()
		{
			double cutProbability = (double)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_CutProbability", RunId, UnitIndex.Dimensionless);
			// Both bounds are inclusive, so 0.0 and 1.0 pass while 1.01 is reported. The value is
			// read with the Dimensionless unit index.
			if (cutProbability < 0.0 || cutProbability > 1.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidCutProbability, (int)MessageKeys.DesignerEngineInvalidCutProbability);
			}
			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("CUT PROBABILITY", cutProbability.ToString(EnglishCultureInfo)));
		}

		private void LoadSpliceProbability()
		{
			double spliceProbability = (double)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_SpliceProbability", RunId, UnitIndex.Dimensionless);
			// Uses the same inclusive range of 0 to 1 and the same Dimensionless unit index as the
			// cut probability.
			if (spliceProbability < 0.0 || spliceProbability > 1.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidSpliceProbability, (int)MessageKeys.DesignerEngineInvalidSpliceProbability);
			}
			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("SPLICE PROBABILITY", spliceProbability.ToString(EnglishCultureInfo)));
		}

		private void LoadMutationProbability()
		{
			double mutationProbability = (double)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_MutationProbability", RunId, UnitIndex.Dimensionless);
			// Uses the same inclusive range of 0 to 1 and the same Dimensionless unit index as the
			// cut probability.
			if (mutationProbability < 0.0 || mutationProbability > 1.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidMutationProbability, (int)MessageKeys.DesignerEngineInvalidMutationProbability);
			}
			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("MUTATION PROBABILITY", mutationProbability.ToString(EnglishCultureInfo)));
		}

		private void LoadRandomSeed()
		{
			double randomSeedValue = (double)EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_DesignRandomSeed", RunId);
			// The seed is read without a unit index and must also lie between 0 and 1 inclusive,
			// so 0.5 passes and 2 is reported.
			if (randomSeedValue < 0.0 || randomSeedValue > 1.0)
			{
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidRandomSeedvalue, (int)MessageKeys.DesignerEngineInvalidRandomSeedvalue);
			}
			DesignerInputFile.GAParametersSection.AddInputFileItem(new GAParametersItem("RANDOM SEED", randomSeedValue.ToString(EnglishCultureInfo)));
		}

		/// <summary>
		/// Checks for duplicate design pipes
		/// </summary>
		/// <param name="pipeId">The pipe id.</param>
		private void CheckDuplicateDesignPipe(int pipeId)
		{
			// A zero id is ignored. The first time an id is seen it is added with a value of 0.
			// Any later sighting, from either kind of group and in load order with new groups
			// before rehab groups, reports DesignerEngineDuplicateDesignPipe against the pipe id.
			if (pipeId != 0)
			{
				if (!DesignPipeIds.Contains(pipeId))
				{
					DesignPipeIds.Add(pipeId, 0);
				}
				else
				{
					ValidationError(pipeId, MessageKeys.DesignerEngineDuplicateDesignPipe, (int)MessageKeys.DesignerEngineDuplicateDesignPipe);
				}
			}
		}

		/// <summary>
		/// Validates the pressure constraints.
		/// </summary>
		/// <param name="nodeId">The node id.</param>
		/// <param name="minimumPressure">The minimum pressure.</param>
		/// <param name="maximumPressure">The maximum pressure.</param>
		private void ValidatePressureConstraints(int nodeId, float minimumPressure, float maximumPressure)
		{
			// The two checks are independent, so one node can get both reports: a minimum of -5
			// and maximum of -10 fail the sign test and the order test. Equal values such as 40
			// and 40 fail only the order test.
			if (minimumPressure < 0 || maximumPressure < 0)
			{
				ValidationError(nodeId, MessageKeys.DesignerEngineInvalidPressureConstraints, (int)MessageKeys.DesignerEngineInvalidPressureConstraints);
			}

			if (maximumPressure <= minimumPressure)
			{
				ValidationError(nodeId, MessageKeys.DesignerEngineMinimumMaximumPressureConstraints, (int)MessageKeys.DesignerEngineMinimumMaximumPressureConstraints);
			}
		}

		/// <summary>
		/// Validates the velocity constraints.
		/// </summary>
		/// <param name="pipeId">The pipe id.</param>
		/// <param name="minimumVelocity">The minimum velocity.</param>
		/// <param name="maximumVelocity">The maximum velocity.</param>
		private void ValidateVelocityConstraints(int pipeId, float minimumVelocity, float maximumVelocity)
		{
			// Applies the same two independent checks to velocities. A row with both values at 0
			// fails the order test, because the maximum must be strictly greater than the minimum.
			if (minimumVelocity < 0 || maximumVelocity < 0)
			{
				ValidationError(pipeId, MessageKeys.DesignerEngineInvalidVelocityConstraints, (int)MessageKeys.DesignerEngineInvalidVelocityConstraints);
			}

			if (maximumVelocity <= minimumVelocity)
			{
				ValidationError(pipeId, MessageKeys.DesignerEngineMinimumMaximumVelocityConstraints, (int)MessageKeys.DesignerEngineMinimumMaximumVelocityConstraints);
			}
		}

		/// <summary>
		/// Validates the pipe diameter.
		/// </summary>
		/// <param name="diameter">The diameter.</param>
		/// <param name="optionGroupId">The option group id.</param>
		private void ValidatePipeDiameter(double diameter, int optionGroupId)
		{
			// Zero is accepted, and only values below zero are reported.
			if (diameter < 0)
			{
				ValidationError(optionGroupId, MessageKeys.DesignerEngineNegativeDiameter, (int)MessageKeys.DesignerEngineNegativeDiameter);
			}
		}

		/// <summary>
		/// Validates the rehab function.
		/// </summary>
		/// <param name="rehabFunction">The rehab function.</param>
		private void ValidateRehabFunction(RehabilitationFunction rehabFunction)
		{
			// Check to see if the rehab function is valid
			if (!rehabFunction.IsValid)
			{
				// The report uses RunId as its element id.
				ValidationError(RunId, MessageKeys.DesignerEngineInvalidRehabFunction, (int)MessageKeys.DesignerEngineInvalidRehabFunction);
			}
		}

		/// <summary>
		/// Gets the design event time in seconds.
		/// </summary>
		/// <param name="designEventId">The design event id.</param>
		/// <returns></returns>
		private int GetDesignEventTimeInSeconds(int designEventId)
		{
			DateTime designTime = (DateTime) EngineInput.GetSupportElementValue(DesignerEventName, "DesignEvent_DesignTime", designEventId);
			// Keeps only the time of day and drops the date and milliseconds. For 06:30:15 it
			// returns 6 * 3600 + 30 * 60 + 15 = 23415, and results lie between 0 and 86399.
			return ( designTime.Hour * 3600 + designTime.Minute * 60 + designTime.Second);
		}

		/// <summary>
		/// Gets the minimum size for option group.
		/// </summary>
		/// <param name="optionGroupId">The option group id.</param>
		/// <returns></returns>
		private float MinimumSizeForOptionGroup(int optionGroupId)
		{
			// Depends on the list having been sorted in PreProcessNewPipeSizesFor. For [0.1, 0.15,
			// 0.3] it returns 0.1, and a missing or empty list gives 0.
			ArrayList optionGroupSizes = (ArrayList)OptionGroupPipeSizes[optionGroupId];
			if (optionGroupSizes == null)
			{
				return 0;
			}
			else if (optionGroupSizes.Count > 0)
			{
				return Convert.ToSingle(optionGroupSizes[0]);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the maximum size for option group.
		/// </summary>
		/// <param name="optionGroupId">The option group id.</param>
		/// <returns></returns>
		private float MaximumSizeForOptionGroup(int optionGroupId)
		{
			// Takes the last entry of the sorted list, so [0.1, 0.15, 0.3] gives 0.3. A missing or
			// empty list gives 0.
			ArrayList optionGroupSizes = (ArrayList)OptionGroupPipeSizes[optionGroupId];
			if (optionGroupSizes == null)
			{
				return 0;
			}
			else if (optionGroupSizes.Count > 0)
			{
				return Convert.ToSingle(optionGroupSizes[optionGroupSizes.Count - 1]);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Combines the array lists.
		/// </summary>
		/// <param name="firstList">The first list.</param>
		/// <param name="secondList">The second list.</param>
		/// <returns></returns>
		private ArrayList CombineArrayLists(ArrayList firstList, ArrayList secondList)
		{
			// Copies the first list as it is, appends only those items of the second list that are
			// not already present, then sorts. [0.1, 0.2] with [0.2, 0.3] gives [0.1, 0.2, 0.3].
			// Neither input list is changed.
			ArrayList combinedList = new ArrayList();

			foreach (object itemInFirstList in firstList)
			{
				combinedList.Add(itemInFirstList);
			}

			foreach (object itemInSecondList in secondList)
			{
				if (!combinedList.Contains(itemInSecondList))
				{
					combinedList.Add(itemInSecondList);
				}
			}

			combinedList.Sort();

			return combinedList;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the source key.
		/// </summary>
		/// <value>
		/// The source key.
		/// </value>
		protected override string SourceKey
		{
			get { return "DesignerEngineCalcError"; }
		}

		/// <summary>
		/// Gets the project id.
		/// </summary>
		/// <value>The project id.</value>
		protected override int ProjectId
		{
			get
			{
				// 0 marks the id as not yet read, so the first access reads the parent study id of
				// the run and caches it. If that stored id is itself 0, every access reads it
				// again.
				if (m_designerProjectId == 0)
				{
					m_designerProjectId = (int) EngineInput.GetSupportElementValue(DesignerRunName, "DesignRun_ParentStudyID", RunId);
				}
				return m_designerProjectId;
			}
		}

		/// <summary>
		/// Gets the designer engine input file.
		/// </summary>
		/// <value>The designer input file.</value>
		private DesignerInputFile DesignerInputFile
		{
			// The cast works because NewInputFile supplies a DesignerInputFile for InputFile.
			get { return (DesignerInputFile) InputFile; }
		}

		/// <summary>
		/// Gets the designer run element name.
		/// </summary>
		/// <value>The name of the designer run.</value>
		private string DesignerRunName
		{
			get { return DESIGNER_RUN_NAME; }
		}

		/// <summary>
		/// Gets the designer project element name.
		/// </summary>
		/// <value>The name of the designer project.</value>
		private string DesignerProjectName
		{
			get { return DESIGNER_PROJECT_NAME; }
		}

		/// <summary>
		/// Gets the designer event element name.
		/// </summary>
		/// <value>The name of the designer event.</value>
		private string DesignerEventName
		{
			get { return DESIGNER_DESIGN_EVENT_NAME; }
		}

		/// <summary>
		/// Gets the designer pipe group element name.
		/// </summary>
		/// <value>The name of the designer pipe group.</value>
		private string DesignerPipeGroupName
		{
			get { return DESIGNER_PIPE_GROUP_NAME; }
		}

		/// <summary>
		/// Gets the designer pipe configuration element name.
		/// </summary>
		/// <value>The name of the pipe configuration.</value>
		private string DesignPipeConfigurationName
		{
			get { return DESIGNER_PIPE_CONFIGURATION_NAME; }
		}

		/// <summary>
		/// Gets the designer rehab action element name.
		/// </summary>
		/// <value>The name of the rehab action</value>
		private string DesignRehabActionName
		{
			get { return DESIGNER_REHAB_ACTION_NAME; }
		}

		/// <summary>
		/// Gets the designer rehab function element name.
		/// </summary>
		/// <value>The name of the rehab function</value>
		private string DesignRehabFunctionName
		{
			get { return DESIGNER_REHAB_FUNCTION_NAME; }
		}

		/// <summary>
		/// Gets the type of the designer run.
		/// </summary>
		/// <value>The type of the designer run.</value>
		private DesignerRunType DesignerRunType
		{
			// Not cached, so every access reads the run element again. LoadData, LoadDesignGroup,
			// LoadRehabDesignGroup and LoadDesignerOptions each query it.
			get
			{
				// Query the designer run type
				return (DesignerRunType)EngineInput.GetSupportElementValue(DESIGNER_RUN_NAME, "DesignRunType", RunId);
			}
		}

		private DesignObjectiveType DesignObjectiveType
		{
			// Read afresh on each access through ProjectId, which is cached. LoadDesignType and
			// LoadAvailableBudget read the same value directly.
			get
			{
				// grab the design objective type
				return (DesignObjectiveType)EngineInput.GetSupportElementValue(DESIGNER_PROJECT_NAME, "DesignObjectiveType", ProjectId);
			}
		}

		/// <summary>
		/// Gets the type of the friction method.
		/// </summary>
		/// <value>The type of the friction method.</value>
		private FrictionMethod FrictionMethod
		{
			// Read from the calculation options on each access. LoadNewPipeCosts and
			// LoadDiameterRoughnessFunction use it to choose the roughness column.
			get
			{
				// let's query friction method
				return (FrictionMethod)EngineInput.GetCalculationOptionsValue("EpaNetEngine", "FrictionMethod");
			}
		}

		/// <summary>
		/// Gets all pipe sizes. (sorted array list)
		/// </summary>
		/// <value>All pipe sizes.</value>
		private ArrayList AllPipeSizes
		{
			get
			{
				// Created on first use so callers never see null. The list is shared by all option
				// groups and sorted once, after every active group has added its sizes.
				if (m_allPipeSizes == null)
				{
					m_allPipeSizes = new ArrayList();
				}
				return m_allPipeSizes;
			}
		}

		/// <summary>
		/// Gets the option group pipe sizes.
		/// </summary>
		/// <value>The option group pipe sizes.</value>
		private IDictionary OptionGroupPipeSizes
		{
			get
			{
				// Created on first use. PreProcessNewPipeSizesFor adds lists, and
				// BuildOptionGroupSkipSizesFor adds empty ones for groups without configurations.
				if (m_optionGroupPipeSizes == null)
				{
					m_optionGroupPipeSizes = new Hashtable();
				}
				return m_optionGroupPipeSizes;
			}
		}

		/// <summary>
		/// Gets the option group skip sizes.
		/// </summary>
		/// <value>The option group skip sizes.</value>
		private IDictionary OptionGroupSkipSizes
		{
			get
			{
				// Created on first use and filled only by BuildOptionGroupSkipSizesFor.
				if (m_optionGroupSkipSizes == null)
				{
					m_optionGroupSkipSizes = new Hashtable();
				}
				return m_optionGroupSkipSizes;
			}
		}

		/// <summary>
		/// Gets the used design option groups.
		/// </summary>
		/// <value>The used design option groups.</value>
		private IDictionary UsedDesignOptionGroups
		{
			get
			{
				// Created on first use. Values are a dummy 0, because only key presence is tested.
				if (m_usedDesignOptionGroups == null)
				{
					m_usedDesignOptionGroups = new Hashtable();
				}
				return m_usedDesignOptionGroups;
			}
		}

		/// <summary>
		/// Gets the material ids.
		/// </summary>
		/// <value>The material ids.</value>
		private IDictionary MaterialIds
		{
			get
			{
				// Created on first use. Its Count supplies the next material id, so entries are
				// never removed.
				if (m_materialIds == null)
				{
					m_materialIds = new Hashtable();
				}
				return m_materialIds;
			}
		}

		/// <summary>
		/// Gets the design pipe ids.
		/// </summary>
		/// <value>The design pipe ids.</value>
		private IDictionary DesignPipeIds
		{
			get
			{
				// Created on first use and filled one pipe id at a time by
				// CheckDuplicateDesignPipe.
				if (m_designPipeIds == null)
				{
					m_designPipeIds = new Hashtable();
				}
				return m_designPipeIds;
			}
		}

		/// <summary>
		/// Gets collection OptionGroupRehabActions.
		/// </summary>
		/// <value>The collection of OptionGroupRehabActions.</value>
		private IDictionary OptionGroupRehabActions
		{
			get
			{
				// Created on first use and filled by CacheOptionGroupRehabActions.
				if (m_optionGroupRehabActions == null)
				{
					m_optionGroupRehabActions = new Hashtable();
				}
				return m_optionGroupRehabActions;
			}
		}

		/// <summary>
		/// Gets collection RehabPipeGroupPreActionPipeSizes.
		/// </summary>
		/// <value>The collection of RehabPipeGroupPreActionPipeSizes.</value>
		private IDictionary RehabPipeGroupPreActionPipeSizes
		{
			get
			{
				// Created on first use and filled by CacheRehabPipeGroupPreActionPipeSizes.
				// UpdatePreActionPipeSizesForOptionGroup treats an id that is not here as having
				// no sizes.
				if (m_rehabPipeGroupPreActionPipeSizes == null)
				{
					m_rehabPipeGroupPreActionPipeSizes = new Hashtable();
				}
				return m_rehabPipeGroupPreActionPipeSizes;
			}
		}

		/// <summary>
		/// Gets collection RehabOptionGroupPreActionPipeSizes.
		/// </summary>
		/// <value>The collection of RehabOptionGroupPreActionPipeSizes.</value>
		private IDictionary RehabOptionGroupPreActionPipeSizes
		{
			get
			{
				// Created on first use. UpdatePreActionPipeSizesForOptionGroup replaces each entry
				// with a merged list on every merge.
				if (m_rehabOptionGroupPreActionPipeSizes == null)
				{
					m_rehabOptionGroupPreActionPipeSizes = new Hashtable();
				}
				return m_rehabOptionGroupPreActionPipeSizes;
			}
		}

		/// <summary>
		/// Gets the used rehab option groups.
		/// </summary>
		/// <value>The used rehab option groups.</value>
		private IDictionary UsedRehabOptionGroups
		{
			get
			{
				// Created on first use. Values are a dummy 0, because only key presence is tested.
				if (m_usedRehabOptionGroups == null)
				{
					m_usedRehabOptionGroups = new Hashtable();
				}
				return m_usedRehabOptionGroups;
			}
		}

		/// <summary>
		/// Gets the rehab functions.
		/// </summary>
		/// <value>The rehab functions.</value>
		private IDictionary RehabFunctions
		{
			get
			{
				// Created on first use. LoadRehabFunction adds each function once, keyed by its
				// id.
				if (m_rehabFunctions == null)
				{
					m_rehabFunctions = new Hashtable();
				}
				return m_rehabFunctions;
			}
		}

		#endregion

	}
}
