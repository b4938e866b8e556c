/*
 * Checks how the loader turns model values into written rows and validation errors. Each test
 * builds a fresh ExampleModel and alters one thing through its fields or helpers. It then loads
 * the model with LoadedRun and reads sections by header through Rows, and errors through Reported
 * and Errors. Expected rows are space-separated values, usually headed by event 110 and an element
 * ID, so each number can be traced back to the model's arithmetic.
 */
using System;
using System.Globalization;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Designer.Engine.Loader.Example;
using Xunit;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Tests
{
	/// <summary>
	/// The rules the jobs rest on: sizes, costs, roughness, constraints, benefits, boundaries and demands.
	/// </summary>
	public class DesignRuleTests
	{
		/// <summary>
		/// Option group 133 offers only 175, so group 123 is written with 175 as both bounds and
		/// the option group is reported. Skip sizes are all offered sizes, now 150, 175, 200, 250
		/// and 300, less the group's own. So 120 drops 150, 200 and 250 and keeps 175 and 300.
		/// </summary>
		[Fact]
		public void SkipSizesAreTheSizesOtherGroupsOfferAndASingleSizeGroupIsReported()
		{
			ExampleModel model = new ExampleModel();
			model.DataSet.AddDomainElement(45, 69);
			model.DataSet.AddSupportElement(133, "DesignOptionGroup");
			model.AddPipeConfiguration(145, 133, 175.0, "PVC", 140.0, 60.0);
			model.AddPipeGroup(123, PipeGroupType.DesignGroup, 45);
			// The added row names no pipe configuration, which an optimized run does not read.
			LoadedRun.Collection(model.Run, "RunPipeGroupsCollection").AddRow(("RunPipeGroupsCollection_IsActive", true),
				("RunPipeGroupsCollection_DesignPipeGroupID", 123), ("RunPipeGroupsCollection_OptionGroupID", 133));
			LoadedRun run = new LoadedRun(model);

			// Group 123 comes third, after design groups 120 and 121.
			Assert.Equal("123 0 175 175 - - -", run.Rows("[DESIGNGROUP]")[2]);
			Assert.Equal(new[] { "120 csv 175 300", "121 csv 150 175 250", "123 csv 150 200 250 300" }, run.Rows("[SKIPSIZE]"));
			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumTwoPipeSizeVariantsRequired, 133));
		}

		/// <summary>
		/// Configuration 145 repeats 140 exactly and gives no second row. Configuration 146 differs
		/// from 141 only in its material, HDPE, which is seen third and so gets ID 3, and it keeps
		/// a row of its own. Rows run by diameter.
		/// </summary>
		[Fact]
		public void NewPipeCostsAreSortedWithoutDuplicatesAndMaterialIdsFollowFirstSight()
		{
			ExampleModel model = new ExampleModel();
			model.AddPipeConfiguration(145, 130, 150.0, "PVC", 140.0, 50.0);
			model.AddPipeConfiguration(146, 130, 200.0, "HDPE", 140.0, 70.0);
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(new[] { "130 150 140 50 1", "131 200 130 80 2", "130 200 140 70 1", "130 200 140 70 3", "130 250 130 95 2",
				"131 300 130 120 2" }, run.Rows("[NEWPIPECOST]"));
			Assert.Contains("3 HDPE", run.Rows("[MATERIALS]"));
		}

		/// <summary>
		/// These are worked values for configuration 140 and the 150 rehab pipe. Darcy-Weisbach
		/// gives 150 / 1000 = 0.15 and 0.5 - 0.25 x (0.5 - 0.1) = 0.4. Manning gives 0.011 for
		/// every size and 0.012 - 0.25 x 0.002 = 0.0115.
		/// </summary>
		[Theory]
		[InlineData(FrictionMethod.HazenWilliams, 140f, 122.5f)]
		[InlineData(FrictionMethod.DarcyWeisbach, 0.15f, 0.4f)]
		[InlineData(FrictionMethod.Mannings, 0.011f, 0.0115f)]
		public void RoughnessFollowsTheFrictionMethod(FrictionMethod frictionMethod, float newPipeRoughness, float rehabRoughness)
		{
			ExampleModel model = new ExampleModel();
			model.DataSet.SetCalculationOption("EpaNetEngine", "FrictionMethod", frictionMethod);
			LoadedRun run = new LoadedRun(model);

			// Column 2 of a new-pipe cost row and column 4 of a rehab cost row hold the roughness;
			// both compare to 5 decimal places.
			Assert.Equal(newPipeRoughness, Column(run.Rows("[NEWPIPECOST]")[0], 2), 5);
			Assert.Equal(rehabRoughness, Column(run.Rows("[REHABILITATIONCOST]")[0], 4), 5);
		}

		/// <summary>
		/// Negative event defaults are reported against the rows that take them, node 1 and pipe
		/// 40, not against the event. Rows with min above max, node 3 and pipe 41, are reported
		/// against themselves. Node 2 and pipe 42 override the defaults, so exactly four errors
		/// arise.
		/// </summary>
		[Fact]
		public void ConstraintsOutOfOrderOrNegativeAreReportedAgainstTheirElement()
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignEvent_MinPressure"] = -5.0;
			LoadedRun.Collection(model.Event, "DesignPressureConstraints").AddRow(("DesignPressureConstraints_NodeID", 3),
				("DesignPressureConstraints_OverrideDefaults", true), ("DesignPressureConstraints_MinimumPressure", 50.0),
				("DesignPressureConstraints_MaximumPressure", 40.0), ("DesignPressureConstraints_ConsiderPressureBenefit", false));
			LoadedRun.Collection(model.Event, "DesignFlowConstraints").AddRow(("DesignFlowConstraints_FlowConstraintPipeID", 41),
				("DesignFlowConstraints_OverrideDefaults", true), ("DesignFlowConstraints_ConstraintMinimumVelocity", 2.0),
				("DesignFlowConstraints_ConstraintMaximumVelocity", 1.0));
			model.Event["DesignEvent_MinVelocity"] = -1.0;
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(MessageKeys.DesignerEngineInvalidPressureConstraints, 1));
			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumMaximumPressureConstraints, 3));
			Assert.True(run.Reported(MessageKeys.DesignerEngineInvalidVelocityConstraints, 40));
			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumMaximumVelocityConstraints, 41));
			Assert.Equal(4, run.Errors.Length);
			// The reversed row for node 3 is still written as given.
			Assert.Equal("110 3 50 40", run.Rows("[PRESSURECONSTRAINT]")[2]);
		}

		/// <summary>
		/// With the event default now true, node 1, which does not override, becomes a benefit node
		/// at the event minimum 40. Node 2 overrides with true at 50, and node 3 overrides with
		/// false and is left out.
		/// </summary>
		[Fact]
		public void PressureBenefitsFollowTheEventDefaultUnlessARowOverridesIt()
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignEvent_ConsiderPressureBenefit"] = true;
			LoadedRun.Collection(model.Event, "DesignPressureConstraints").AddRow(("DesignPressureConstraints_NodeID", 3),
				("DesignPressureConstraints_OverrideDefaults", true), ("DesignPressureConstraints_MinimumPressure", 45.0),
				("DesignPressureConstraints_MaximumPressure", 90.0), ("DesignPressureConstraints_ConsiderPressureBenefit", false));
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(new[] { "110 1 40", "110 2 50" }, run.Rows("[PRESSUREBENEFIT]"));
		}

		/// <summary>
		/// The one pressure row declines the benefit, so no junction qualifies; the error is
		/// reported against the run, while the options still name MAXBENEFIT.
		/// </summary>
		[Fact]
		public void BenefitObjectivesNeedAPressureBenefitJunction()
		{
			ExampleModel model = new ExampleModel();
			model.Study["DesignObjectiveType"] = DesignObjectiveType.MaximizeBenefit;
			model.Event["DesignPressureConstraints"] = model.DataSet.NewCollection().AddRow(("DesignPressureConstraints_NodeID", 1),
				("DesignPressureConstraints_OverrideDefaults", false), ("DesignPressureConstraints_ConsiderPressureBenefit", false));
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumOneBenifitJunctionRequired, ExampleModel.RunId));
			Assert.Contains("DESIGN TYPE MAXBENEFIT", run.Rows("[OPTIONS]"));
		}

		/// <summary>
		/// Each case replaces all boundaries with one. The written value is the setting itself, so
		/// a tank level of 12 is not reduced by the base elevation. The element's pattern-adjusted
		/// row, such as reservoir 20's 187.5, is replaced rather than kept alongside.
		/// </summary>
		[Theory]
		[InlineData(10, DesignTargetElementType.Tank, "DesignBoundaryTankAttributeType", DesignBoundaryTankAttributeType.Level, "DesignBoundaryTankType_Level", 12.0, "110 10 0 12")]
		[InlineData(20, DesignTargetElementType.Reservoir, null, null, "DesignBoundaryReservoirType_ReservoirHydraulicGrade", 160.0, "110 20 0 160")]
		[InlineData(30, DesignTargetElementType.Pump, "DesignBoundaryPumpAttributeType", DesignBoundaryPumpAttributeType.Setting, "DesignBoundaryPumpType_PumpSetting", 0.9, "110 30 2 0.9")]
		[InlineData(41, DesignTargetElementType.PressureValve, "DesignBoundaryPressureValveAttributeType", DesignBoundaryPressureValveAttributeType.Setting, "DesignBoundaryPressureValveType_PressureSetting", 55.0, "110 41 1 55")]
		[InlineData(41, DesignTargetElementType.FCV, "DesignBoundaryFcvAttributeType", DesignBoundaryFcvAttributeType.Setting, "DesignBoundaryFcvType_FlowSetting", 12.5, "110 41 1 12.5")]
		[InlineData(41, DesignTargetElementType.TCV, "DesignBoundaryTcvAttributeType", DesignBoundaryTcvAttributeType.Setting, "DesignBoundaryTcvType_HeadlossSetting", 3.0, "110 41 1 3")]
		public void BoundarySettingsMapToOneSettingRowAndNoPatternAdjustedRow(int elementId, DesignTargetElementType targetType,
			string attributeField, object attribute, string settingField, double setting, string expectedRow)
		{
			ExampleModel model = new ExampleModel();
			// A case with no attribute field still passes a pair, under the name Unused, with a
			// null value.
			model.Event["DesignObsBoundaries"] = model.DataSet.NewCollection().AddRow(("DesignObsBoundaries_DomainElementID", elementId),
				("DesignTargetElementType", targetType), (attributeField ?? "Unused", attribute), (settingField, setting));
			LoadedRun run = new LoadedRun(model);

			// The prefix up to the last space, such as 110 30 2, must start exactly one row, so no
			// second setting for that element remains.
			Assert.Single(run.Rows("[DESIGNSETTING]"), row => row.StartsWith(expectedRow.Substring(0, expectedRow.LastIndexOf(' '))));
			Assert.Contains(expectedRow, run.Rows("[DESIGNSETTING]"));
			// Replacing the boundaries also drops the example's pump 30 status row.
			Assert.Empty(run.Rows("[LINKSTATUS]"));
			Assert.Empty(run.Errors);
		}

		/// <summary>
		/// Every status lands on link 41 as given. The third column is 2 for the pump case, 3 for
		/// the pipe and 1 for the valves. The last column is 0 for off or closed and 1 for inactive
		/// or active.
		/// </summary>
		[Theory]
		[InlineData(DesignTargetElementType.Pump, "DesignBoundaryPumpAttributeType", DesignBoundaryPumpAttributeType.Status, "DesignBoundaryPumpStatus", DesignBoundaryPumpStatus.Off, "110 41 2 0")]
		[InlineData(DesignTargetElementType.Pipe, null, null, "DesignBoundaryPipeStatus", DesignBoundaryPipeStatus.Closed, "110 41 3 0")]
		[InlineData(DesignTargetElementType.PressureValve, "DesignBoundaryPressureValveAttributeType", DesignBoundaryPressureValveAttributeType.Status, "DesignBoundaryPressureValveStatus", DesignBoundaryPressureValveStatus.Inactive, "110 41 1 1")]
		[InlineData(DesignTargetElementType.FCV, "DesignBoundaryFcvAttributeType", DesignBoundaryFcvAttributeType.Status, "DesignBoundaryFcvStatus", DesignBoundaryFcvStatus.Closed, "110 41 1 0")]
		[InlineData(DesignTargetElementType.TCV, "DesignBoundaryTcvAttributeType", DesignBoundaryTcvAttributeType.Status, "DesignBoundaryTcvStatus", DesignBoundaryTcvStatus.Closed, "110 41 1 0")]
		[InlineData(DesignTargetElementType.GPV, null, null, "DesignBoundaryGpvStatus", DesignBoundaryGpvStatus.Active, "110 41 1 1")]
		public void BoundaryStatusesMapToLinkStatusRows(DesignTargetElementType targetType, string attributeField, object attribute,
			string statusField, object status, string expectedRow)
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignObsBoundaries"] = model.DataSet.NewCollection().AddRow(("DesignObsBoundaries_DomainElementID", 41),
				("DesignTargetElementType", targetType), (attributeField ?? "Unused", attribute), (statusField, status));
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(new[] { expectedRow }, run.Rows("[LINKSTATUS]"));
			// A status boundary writes no design setting for the same element.
			Assert.DoesNotContain(run.Rows("[DESIGNSETTING]"), row => row.StartsWith("110 41 "));
		}

		/// <summary>
		/// Clearing the boundaries leaves only the pattern-adjusted rows, and pattern 0 leaves each
		/// base value unscaled: reservoir 20 at its elevation 150 and pump 31 at its speed factor
		/// 1.
		/// </summary>
		[Fact]
		public void UnpatternedReservoirsAndVariableSpeedPumpsKeepTheirBaseValues()
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignObsBoundaries"] = model.DataSet.NewCollection();
			model.DataSet.SetAlternativeValue(ExampleModel.PhysicalAlternativeId, 20, "Physical_HglPattern", 0);
			model.DataSet.SetAlternativeValue(ExampleModel.PhysicalAlternativeId, 31, "PatternBasedType_Pattern", 0);
			LoadedRun run = new LoadedRun(model);

			// Pump 30 runs at fixed speed, so it gets no setting once the user sets none.
			Assert.Equal(new[] { "110 20 0 150", "110 31 2 1" }, run.Rows("[DESIGNSETTING]"));
		}

		/// <summary>
		/// Alternative 204 gives junction 1 a demand of 7, so 7 x 1.5 x 2 = 21. Junctions 2 and 3
		/// have no demand in 204 and are written as 0, with no error.
		/// </summary>
		[Fact]
		public void PrimaryDemandsComeFromTheAlternativeTheEventOverridesWith()
		{
			ExampleModel model = new ExampleModel();
			model.DataSet.AddAlternative(204);
			model.DataSet.SetAlternativeValue(204, 1, "DemandCollection", model.DataSet.NewCollection()
				.AddRow(("DemandCollection_BaseFlow", 7.0), ("DemandCollection_DemandPattern", 303)));
			model.Event["DesignEvent_OverrideScenarioDemandAlternative"] = true;
			model.Event["DesignEvent_DemandAlternativeID"] = 204;
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(new[] { "110 1 21", "110 2 0", "110 3 0" }, run.Rows("[PRIMARYDEMANDS]"));
			Assert.Empty(run.Errors);
		}

		/// <summary>
		/// A null ID and an unknown ID are each reported against event 110, and the demand section
		/// then holds no rows at all, not even zeros.
		/// </summary>
		[Theory]
		[InlineData(null, MessageKeys.DesignerEngineDemandAlternativeEmpty)]
		[InlineData(999, MessageKeys.DesignerEngineDemandAlternativeMissing)]
		public void AnOverridingDemandAlternativeThatCannotBeReadIsReportedAndGivesNoDemands(object alternativeId, MessageKeys expectedKey)
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignEvent_OverrideScenarioDemandAlternative"] = true;
			model.Event["DesignEvent_DemandAlternativeID"] = alternativeId;
			model.Event["DesignEvent_DemandMultiplier"] = 0.0;
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(expectedKey, ExampleModel.EventId));
			Assert.True(run.Reported(MessageKeys.DesignerEngineInvalidPrimaryDemandMultiplier, ExampleModel.EventId));
			Assert.Empty(run.Rows("[PRIMARYDEMANDS]"));
		}

		/// <summary>
		/// Splits on single spaces and parses with the invariant culture, so a decimal point reads
		/// the same on any machine.
		/// </summary>
		private static float Column(string row, int index)
		{
			return Single.Parse(row.Split(' ')[index], CultureInfo.InvariantCulture);
		}
	}
}
