/*
 * Builds one complete designer model in a DomainDataSet: network elements and their physical
 * values, patterns, junction demands, pipe configurations in option groups, pipe groups, rehab
 * functions, one design event, a study and an optimized run that refers to them by ID. The
 * constructor fills these in order through the helpers, which write physical fields to alternative
 * 201 and the rest as support elements. Tests create a fresh instance, change entries of Run,
 * Study or Event or add elements with the public helpers, and then pass the model to the loader.
 */
using System;
using System.Collections.Generic;
using Syrofen.Domain;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Example
{
	/// <summary>
	/// A small water network with one optimized designer run, filled into the platform stand-in:
	/// two new-pipe groups, one rehab group and one design event at 08:00.
	/// </summary>
	public class ExampleModel
	{
		/// <summary>
		/// Tests use these IDs to reach the run, study, event and alternatives and to check which
		/// element an error is reported against; the initial-settings alternative 203 has no
		/// constant.
		/// </summary>
		public const int ScenarioId = 1;
		public const int RunId = 100;
		public const int StudyId = 101;
		public const int EventId = 110;
		public const int PhysicalAlternativeId = 201;
		public const int DemandAlternativeId = 202;

		public readonly DomainDataSet DataSet = new DomainDataSet();
		/// <summary>
		/// Field dictionaries of the run, study and event, as returned when they are added; the
		/// constructor and the tests set further entries, such as collections, through them.
		/// </summary>
		public readonly IDictionary<string, object> Run;
		public readonly IDictionary<string, object> Study;
		public readonly IDictionary<string, object> Event;

		public ExampleModel()
		{
			// Hazen-Williams decides which roughness the loader writes: C 140 for configuration
			// 140 and 122.5 from the rehab roughness function at diameter 150. The roughness tests
			// switch this option to get the Darcy-Weisbach and Manning columns.
			DataSet.SetCalculationOption("EpaNetEngine", "FrictionMethod", FrictionMethod.HazenWilliams);
			DataSet.AddAlternative(PhysicalAlternativeId);
			DataSet.AddAlternative(DemandAlternativeId);
			DataSet.AddAlternative(203);
			// Binds the three alternatives to scenario 1: 201 receives every value
			// AddPhysicalElements sets, 202 the junction demands and 203 pump 31's relative speed
			// factor.
			DataSet.SetScenarioAlternative(ScenarioId, "Physical", PhysicalAlternativeId);
			DataSet.SetScenarioAlternative(ScenarioId, "Demand", DemandAlternativeId);
			DataSet.SetScenarioAlternative(ScenarioId, "InitialSettings", 203);

			// Network: junctions 1-3, tank 10, reservoir 20, pumps 30 and 31, pipes 40-44.
			AddPhysicalElements(55, new[] { 1, 2, 3 });
			// An HGL boundary of 120 is written as level 20, the HGL less this base elevation of
			// 100; a level boundary of 31 exceeds the maximum of 30 and is reported against tank
			// 10.
			AddPhysicalElements(52, new[] { 10 }, ("Physical_BaseElevation", 100.0), ("Physical_MinimumLevel", 0.0), ("Physical_MaximumLevel", 30.0));
			// The reservoir's 150 follows pattern 301, which is 1.25 at 08:00, so its setting is
			// written as 187.5; with the pattern set to 0 it stays 150.
			AddPhysicalElements(56, new[] { 20 }, ("Physical_NodeElevation", 150.0), ("Physical_HglPattern", 301));
			// Pump 30 is not variable speed, so it gets no pattern-adjusted setting; the event's
			// On status reaches it as a link status row.
			AddPhysicalElements(68, new[] { 30 }, ("Physical_IsVariableSpeedPump", false));
			// The relative speed factor 1.0 follows pattern 302, which is 0.75 at 08:00, so pump
			// 31 is written with setting 0.75.
			AddPhysicalElements(68, new[] { 31 }, ("Physical_IsVariableSpeedPump", true), ("VSPType", 0), ("PatternBasedType_Pattern", 302));
			DataSet.SetAlternativeValue(203, 31, "InitialSettings_RelativeSpeedFactor", 1.0);
			// Pipes 40 to 42 belong to the new-pipe groups; 43 and 44, at 150 and 200, form rehab
			// group 122, which gets one cost row per existing diameter.
			AddPhysicalElements(69, new[] { 40, 41, 42 }, ("Physical_PipeDiameter", 100.0));
			AddPhysicalElements(69, new[] { 43 }, ("Physical_PipeDiameter", 150.0));
			AddPhysicalElements(69, new[] { 44 }, ("Physical_PipeDiameter", 200.0));

			// Patterns: steps of (hour of day, multiplier).
			AddPattern(301, (0, 1.0), (6, 1.25), (18, 1.0));
			// Each multiplier holds from its hour until the next step, as the tests compute: at
			// 08:00 patterns 301, 302 and 303 give 1.25, 0.75 and 1.5 from their hour-6 steps.
			AddPattern(302, (0, 0.5), (6, 0.75), (22, 0.5));
			AddPattern(303, (0, 0.5), (6, 1.5), (20, 0.5));

			// Junction demands: 10 on pattern 303 at junction 1; 4 fixed and 2 on pattern 303 at junction 2.
			DataSet.SetAlternativeValue(DemandAlternativeId, 1, "DemandCollection", DataSet.NewCollection()
				.AddRow(("DemandCollection_BaseFlow", 10.0), ("DemandCollection_DemandPattern", 303)));
			// A junction's rows add up: junction 2 is 4 + 2 x 1.5 = 7 at 08:00 before the event
			// multiplier, while junction 3 has no demand collection and gets 0.
			DataSet.SetAlternativeValue(DemandAlternativeId, 2, "DemandCollection", DataSet.NewCollection()
				.AddRow(("DemandCollection_BaseFlow", 4.0), ("DemandCollection_DemandPattern", null))
				.AddRow(("DemandCollection_BaseFlow", 2.0), ("DemandCollection_DemandPattern", 303)));

			// Option groups, and the pipe sizes on offer in the two new-pipe option groups.
			DataSet.AddSupportElement(130, "DesignOptionGroup");
			DataSet.AddSupportElement(131, "DesignOptionGroup");
			DataSet.AddSupportElement(132, "DesignOptionGroup");
			// Group 130 offers 150, 200 and 250, and group 131 offers 200 and 300. Each new-pipe
			// group is written with its smallest and largest size, 150 to 250 and 200 to 300. It
			// skips the sizes that only other groups offer: 300 for 130, and 150 and 250 for 131.
			AddPipeConfiguration(140, 130, 150.0, "PVC", 140.0, 50.0);
			AddPipeConfiguration(141, 130, 200.0, "PVC", 140.0, 70.0);
			AddPipeConfiguration(142, 130, 250.0, "Ductile Iron", 130.0, 95.0);
			AddPipeConfiguration(143, 131, 200.0, "Ductile Iron", 130.0, 80.0);
			AddPipeConfiguration(144, 131, 300.0, "Ductile Iron", 130.0, 120.0);

			// Pipe groups: 120 and 121 get new pipes, 122 is rehabilitated.
			AddPipeGroup(120, PipeGroupType.DesignGroup, 40, 41);
			AddPipeGroup(121, PipeGroupType.DesignGroup, 42);
			AddPipeGroup(122, PipeGroupType.RehabGroup, 43, 44);

			// Rehab action 150 (option group 132) and its diameter, roughness and cost functions.
			DataSet.AddSupportElement(150, "DesignRehabAction", ("DesignRehabAction_OptionGroupID", 132),
				("DesignRehabAction_DiamDiamFunctionID", 160), ("DesignRehabAction_DiamRoughFunctionID", 161),
				("DesignRehabAction_DiamCostFunctionID", 162));
			DataSet.AddSupportElement(160, "RehabFunction", ("RehabFunctionType", RehabFunctionType.DiamDiamFunction),
				("PreDiamPostDiamCollection", DataSet.NewCollection()
					.AddRow(("PreDiamPostDiamCollection_PreReDiameter", 100.0), ("PreDiamPostDiamCollection_PostReDiameter", 90.0))
					.AddRow(("PreDiamPostDiamCollection_PreReDiameter", 200.0), ("PreDiamPostDiamCollection_PostReDiameter", 180.0))
					.AddRow(("PreDiamPostDiamCollection_PreReDiameter", 300.0), ("PreDiamPostDiamCollection_PostReDiameter", 280.0))));
			// The function is read at the existing diameter, not the post-rehab one: at 150 the
			// Hazen-Williams C is 120 + (50 / 200) x 10 = 122.5, Darcy-Weisbach gives 0.4 and
			// Manning gives 0.0115.
			DataSet.AddSupportElement(161, "RehabFunction", ("RehabFunctionType", RehabFunctionType.DiamRoughnessFunction),
				("PreDiamPostRoughCollection", DataSet.NewCollection()
					.AddRow(("PreDiamPostRoughCollection_PreReDiameter", 100.0), ("PreDiamPostRoughCollection_PostReHazenWilliamsC", 120.0),
						("PreDiamPostRoughCollection_PostReDarcyWeisbachE", 0.5), ("PreDiamPostRoughCollection_PostReManningsN", 0.012))
					.AddRow(("PreDiamPostRoughCollection_PreReDiameter", 300.0), ("PreDiamPostRoughCollection_PostReHazenWilliamsC", 130.0),
						("PreDiamPostRoughCollection_PostReDarcyWeisbachE", 0.1), ("PreDiamPostRoughCollection_PostReManningsN", 0.010))));
			// At 150 the unit cost is 50 and at 200 it is 60. With fewer than two points, the load
			// reports the function and writes cost 0.
			DataSet.AddSupportElement(162, "RehabFunction", ("RehabFunctionType", RehabFunctionType.DiamCostFunction),
				("PreDiamPostUnitCostCollection", DataSet.NewCollection()
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 100.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 40.0))
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 200.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 60.0))));

			// The design event: constraints, a tank boundary, a pump switched on, and 5 more demand at junction 3.
			Event = DataSet.AddSupportElement(EventId, "DesignEvent",
				("DesignEvent_DesignTime", new DateTime(2026, 1, 1, 8, 0, 0)), ("DesignEvent_DemandMultiplier", 2.0),
				("DesignEvent_OverrideScenarioDemandAlternative", false), ("DesignEvent_DemandAlternativeID", null),
				("DesignEvent_ConsiderPressureBenefit", false),
				("DesignEvent_MinPressure", 40.0), ("DesignEvent_MaxPressure", 120.0),
				("DesignEvent_MinVelocity", 0.3), ("DesignEvent_MaxVelocity", 3.0));
			// Node 1 keeps the event's 40 and 120 and its benefit flag, false. Node 2 overrides
			// with 50 and 100 and is the one pressure-benefit node, written with its minimum 50.
			// Pipes 40 and 42 below follow the same rule for velocities.
			Event["DesignPressureConstraints"] = DataSet.NewCollection()
				.AddRow(("DesignPressureConstraints_NodeID", 1), ("DesignPressureConstraints_OverrideDefaults", false),
					("DesignPressureConstraints_ConsiderPressureBenefit", false))
				.AddRow(("DesignPressureConstraints_NodeID", 2), ("DesignPressureConstraints_OverrideDefaults", true),
					("DesignPressureConstraints_MinimumPressure", 50.0), ("DesignPressureConstraints_MaximumPressure", 100.0),
					("DesignPressureConstraints_ConsiderPressureBenefit", true));
			Event["DesignFlowConstraints"] = DataSet.NewCollection()
				.AddRow(("DesignFlowConstraints_FlowConstraintPipeID", 40), ("DesignFlowConstraints_OverrideDefaults", false))
				.AddRow(("DesignFlowConstraints_FlowConstraintPipeID", 42), ("DesignFlowConstraints_OverrideDefaults", true),
					("DesignFlowConstraints_ConstraintMinimumVelocity", 0.5), ("DesignFlowConstraints_ConstraintMaximumVelocity", 2.5));
			// The tank boundary becomes a design setting and the pump status becomes a link status
			// row; a user boundary replaces the pattern-adjusted setting of the same element.
			Event["DesignObsBoundaries"] = DataSet.NewCollection()
				.AddRow(("DesignObsBoundaries_DomainElementID", 10), ("DesignTargetElementType", DesignTargetElementType.Tank),
					("DesignBoundaryTankAttributeType", DesignBoundaryTankAttributeType.HGL), ("DesignBoundaryTankType_HydraulicGrade", 120.0))
				.AddRow(("DesignObsBoundaries_DomainElementID", 30), ("DesignTargetElementType", DesignTargetElementType.Pump),
					("DesignBoundaryPumpAttributeType", DesignBoundaryPumpAttributeType.Status), ("DesignBoundaryPumpStatus", DesignBoundaryPumpStatus.On));
			Event["DesignDemandAdjustmentCollection"] = DataSet.NewCollection()
				.AddRow(("DesignDemandAdjustmentCollection_DemandNodeID", 3), ("DesignDemandAdjustmentCollection_AdditionalDemand", 5.0));

			// Benefit coefficient 1 and exponent 2 are written as the pressure benefit options;
			// under MaximizeBenefit the run also needs a pressure-benefit junction.
			Study = DataSet.AddSupportElement(StudyId, "DesignStudy",
				("DesignObjectiveType", DesignObjectiveType.MinimizeCost), ("DesignBenefitType", DesignBenefitType.Dimensionless),
				("DesignStudy_DesignAvailableBudget", 1000000.0),
				("DesignStudy_DesignPressureBenefitCoefficient", 1.0), ("DesignStudy_DesignPressureBenefitExponent", 2.0));

			// Run type Optimized also writes these GA parameters. A manual run writes none and
			// takes each group's configuration or action ID from the group rows below.
			Run = DataSet.AddSupportElement(RunId, "DesignRun",
				("DesignRunType", DesignerRunType.Optimized), ("DesignRun_ParentStudyID", StudyId),
				("DesignRun_SolutionsToKeep", 3), ("DesignRun_DesignRunMaxTrials", 10000), ("DesignRun_NonImprovementGenerations", 100),
				("DesignRun_PenaltyFactor", 500000.0), ("DesignRun_MaximumEraNumber", 3), ("DesignRun_EraGenerationNumber", 50),
				("DesignRun_DesignPopulationSize", 100), ("DesignRun_CutProbability", 0.01), ("DesignRun_SpliceProbability", 0.6),
				("DesignRun_MutationProbability", 0.015), ("DesignRun_DesignRandomSeed", 0.5));
			Run["RunDesignEventsCollection"] = DataSet.NewCollection()
				.AddRow(("RunDesignEventsCollection_IsActive", true), ("RunDesignEventsCollection_DesignEventID", EventId));
			// A manual run would fix each new-pipe group to its configuration and the rehab group to its action.
			Run["RunPipeGroupsCollection"] = DataSet.NewCollection()
				.AddRow(("RunPipeGroupsCollection_IsActive", true), ("RunPipeGroupsCollection_DesignPipeGroupID", 120),
					("RunPipeGroupsCollection_OptionGroupID", 130), ("RunPipeGroupsCollection_DesignPipeConfigurationID", 141))
				.AddRow(("RunPipeGroupsCollection_IsActive", true), ("RunPipeGroupsCollection_DesignPipeGroupID", 121),
					("RunPipeGroupsCollection_OptionGroupID", 131), ("RunPipeGroupsCollection_DesignPipeConfigurationID", 144));
			Run["RunRehabGroupsCollection"] = DataSet.NewCollection()
				.AddRow(("RunRehabGroupsCollection_IsActive", true), ("RunRehabGroupsCollection_RehabPipeGroupID", 122),
					("RunRehabGroupsCollection_OptionGroupID", 132), ("RunRehabGroupsCollection_DesignRehabActionID", 150));
		}

		/// <summary>
		/// Adds a pipe group of the given type holding the given pipes, and returns its fields.
		/// </summary>
		public IDictionary<string, object> AddPipeGroup(int id, PipeGroupType pipeGroupType, params int[] pipeIds)
		{
			// Adds one row per pipe ID, in the given order; with no IDs the group gets an empty
			// pipe list.
			CollectionFieldListManager pipes = DataSet.NewCollection();
			foreach (int pipeId in pipeIds)
			{
				pipes.AddRow(("PipeGroupIDs_PipeID", pipeId));
			}

			return DataSet.AddSupportElement(id, "DesignPipeGroup", ("PipeGroupType", pipeGroupType), ("PipeGroupIDs", pipes));
		}

		/// <summary>
		/// Registers each ID with the element type, then writes each field pair into physical
		/// alternative 201; with no pairs the elements are only registered.
		/// </summary>
		private void AddPhysicalElements(int elementTypeId, int[] ids, params (string Field, object Value)[] values)
		{
			foreach (int id in ids)
			{
				DataSet.AddDomainElement(id, elementTypeId);
				foreach ((string Field, object Value) value in values)
				{
					DataSet.SetAlternativeValue(PhysicalAlternativeId, id, value.Field, value.Value);
				}
			}
		}

		private void AddPattern(int id, params (double Hour, double Multiplier)[] steps)
		{
			CollectionFieldListManager curve = DataSet.NewCollection();
			foreach ((double Hour, double Multiplier) step in steps)
			{
				curve.AddRow(("PatternCurve_TimeFromStart", step.Hour), ("PatternCurve_Multiplier", step.Multiplier));
			}

			DataSet.AddSupportElement(id, "Pattern", ("PatternCurve", curve));
		}

		/// <summary>
		/// Darcy-Weisbach roughness is derived as diameter / 1000, so 150 gives 0.15, and Manning's
		/// n is 0.011 for every size. Tests call this to add sizes to option groups.
		/// </summary>
		public void AddPipeConfiguration(int id, int optionGroupId, double diameter, string material, double hazenWilliamsC, double unitCost)
		{
			DataSet.AddSupportElement(id, "DesignPipeConfiguration", ("DesignPipeConfiguration_OptionGroupID", optionGroupId),
				("DesignPipeConfiguration_Diameter", diameter), ("DesignPipeConfiguration_Material", material),
				("DesignPipeConfiguration_HazenWilliamsC", hazenWilliamsC), ("DesignPipeConfiguration_DarcyWeisbachE", diameter / 1000),
				("DesignPipeConfiguration_ManningsN", 0.011), ("DesignPipeConfiguration_UnitCost", unitCost));
		}
	}
}
