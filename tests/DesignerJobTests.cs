/*
 * Runs whole loads of the example model and its variants and checks the written input file section
 * by section. Each test builds the model, changes the run type or collections where needed, and
 * constructs LoadedRun. Assertions then go through Rows, Errors and Reported, and one test also
 * writes the file to disk to compare it with the in-memory text.
 */
using System.IO;
using System.Linq;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Designer.Engine.Loader.Example;
using Xunit;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Tests
{
	/// <summary>
	/// Each test loads the example model (or a variant) as the caller does.
	/// </summary>
	public class DesignerJobTests
	{
		[Fact]
		public void OptimizedNewPipeRunWritesGroupsSizesCostsOptionsAndGAParameters()
		{
			LoadedRun run = new LoadedRun(new ExampleModel());
			// Writes to a temporary file and reads it back before deleting it, so the written file
			// must match InputFileText exactly.
			string path = Path.GetTempFileName();
			run.Adapter.InputFile.WriteInputFile(path);
			string text = File.ReadAllText(path);
			File.Delete(path);

			Assert.Empty(run.Errors);
			Assert.Equal(run.Adapter.InputFile.InputFileText, text);
			// Sections are separated by bare newlines, the group section comes first, and [END]
			// closes the text.
			Assert.StartsWith("[DESIGNGROUP]\n120 0 150 250 - - -\n121 0 200 300 - - -\n", text);
			Assert.Equal(new[] { "40 120 130 - - -", "41 120 130 - - -", "42 121 131 - - -" }, run.Rows("[DESIGNPIPE]")[..3]);
			Assert.Equal(new[] { "120 csv 300", "121 csv 150 250" }, run.Rows("[SKIPSIZE]"));
			Assert.Equal(new[] { "130 150 140 50 1", "131 200 130 80 2", "130 200 140 70 1", "130 250 130 95 2", "131 300 130 120 2" },
				run.Rows("[NEWPIPECOST]"));
			// Material rows are compared after sorting, because their IDs are fixed but their
			// order is not.
			Assert.Equal(new[] { "1 PVC", "2 Ductile_Iron" }, run.Rows("[MATERIALS]").Order());
			Assert.Equal(new[] { "DESIGN TYPE MINCOST", "DESIGN RUN OPTIMIZATION", "NUMBER OF TOP SOLUTIONS 3", "BUDGET AVAILABLE 1000000",
				"MAX TRIALS 10000", "MAX NON-IMPROVEMENT GENERATIONS 100", "BENEFIT TYPE DIMENSIONLESS", "PRESSURE BENEFIT COEFFICIENT 1",
				"PRESSURE BENEFIT EXPONENT 2", "FLOW BENEFIT COEFFICIENT 0", "FLOW BENEFIT EXPONENT 0", "REHABILITATION BENEFIT COEFFICIENT 1",
				"INTEREST RATE 0", "PENALTY FACTOR 500000", "COST EVALUATION YEARS 0", "GA PARAMETER DEFINED" }, run.Rows("[OPTIONS]"));
			Assert.Equal(new[] { "MAXIMUM ERA NUMBER 3", "ERA GENERATION NUMBER 50", "POPULATION SIZE 100", "CUT PROBABILITY 0.01",
				"SPLICE PROBABILITY 0.6", "MUTATION PROBABILITY 0.015", "RANDOM SEED 0.5" }, run.Rows("[GAPARAMETERS]"));
			Assert.EndsWith("[END]\n", text);
		}

		[Fact]
		public void ManualRunFixesEachGroupToItsConfigurationOrAction()
		{
			ExampleModel model = new ExampleModel();
			model.Run["DesignRunType"] = DesignerRunType.Manual;
			LoadedRun run = new LoadedRun(model);

			Assert.Empty(run.Errors);
			// In a manual run, each new-pipe group's fifth column holds its chosen size: 200 from
			// configuration 141 and 300 from 144. The rehab group holds action 150 in its sixth
			// column.
			Assert.Equal(new[] { "120 0 150 250 200 - -", "121 0 200 300 300 - -", "122 1 0 0 - 150 -" }, run.Rows("[DESIGNGROUP]"));
			Assert.Contains("DESIGN RUN MANUAL", run.Rows("[OPTIONS]"));
			Assert.DoesNotContain("GA PARAMETER DEFINED", run.Rows("[OPTIONS]"));
			Assert.Empty(run.Rows("[GAPARAMETERS]"));
		}

		[Fact]
		public void RehabilitationWritesTheGroupItsPipesAndACostRowPerExistingDiameter()
		{
			LoadedRun run = new LoadedRun(new ExampleModel());

			// In an optimized run, the rehab group instead lists its possible actions after csv.
			Assert.Equal("122 1 0 0 - - csv 150", run.Rows("[DESIGNGROUP]")[2]);
			Assert.Equal(new[] { "43 122 132 - - -", "44 122 132 - - -" }, run.Rows("[DESIGNPIPE]")[3..]);
			// Diameters 150 and 200 through the diameter, roughness (Hazen-Williams) and cost functions.
			Assert.Equal(new[] { "150 132 150 135 122.5 50", "150 132 200 180 125 60" }, run.Rows("[REHABILITATIONCOST]"));
		}

		/// <summary>
		/// A design-type group yields no rehab diameters and a missing group has no pipes, so
		/// either way the rehab action loads with no cost rows; errors are not checked here.
		/// </summary>
		[Theory]
		[InlineData(121)]    // a pipe group of design type
		[InlineData(999)]    // no such pipe group
		public void ARehabGroupWhosePipeGroupGivesNoExistingDiametersLoadsWithoutCostRows(int rehabPipeGroupId)
		{
			ExampleModel model = new ExampleModel();
			model.Run["RunRehabGroupsCollection"] = model.DataSet.NewCollection().AddRow(("RunRehabGroupsCollection_IsActive", true),
				("RunRehabGroupsCollection_RehabPipeGroupID", rehabPipeGroupId), ("RunRehabGroupsCollection_OptionGroupID", 132));
			LoadedRun run = new LoadedRun(model);

			Assert.Empty(run.Rows("[REHABILITATIONCOST]"));
		}

		[Fact]
		public void DesignEventWritesConstraintsBenefitsAndDemandSet()
		{
			LoadedRun run = new LoadedRun(new ExampleModel());

			// Node 1 takes the event's defaults, node 2 overrides them; likewise pipes 40 and 42.
			Assert.Equal(new[] { "110 1 40 120", "110 2 50 100" }, run.Rows("[PRESSURECONSTRAINT]"));
			Assert.Equal(new[] { "110 40 0.3 3 10000", "110 42 0.5 2.5 10000" }, run.Rows("[FLOWCONSTRAINT]"));
			Assert.Equal(new[] { "110 2 50" }, run.Rows("[PRESSUREBENEFIT]"));
			Assert.Equal(new[] { "110 1" }, run.Rows("[DEMANDSET]"));
		}

		[Fact]
		public void DemandsAreEveryJunctionsPatternedDemandTimesTheEventMultiplier()
		{
			LoadedRun run = new LoadedRun(new ExampleModel());

			// At 08:00 pattern 303 gives 1.5: (10 x 1.5) x 2 and (4 + 2 x 1.5) x 2; junction 3 has none.
			Assert.Equal(new[] { "110 1 30", "110 2 14", "110 3 0" }, run.Rows("[PRIMARYDEMANDS]"));
			Assert.Equal(new[] { "110 3 5" }, run.Rows("[ADDITIONALDEMANDS]"));
		}

		[Fact]
		public void BoundariesWriteSettingsPatternAdjustedValuesAndLinkStatuses()
		{
			LoadedRun run = new LoadedRun(new ExampleModel());

			// Tank HGL 120 on base 100; reservoir 150 x 1.25; variable-speed pump 31 at 1.0 x 0.75.
			Assert.Equal(new[] { "110 10 0 20", "110 20 0 187.5", "110 31 2 0.75" }, run.Rows("[DESIGNSETTING]"));
			Assert.Equal(new[] { "110 30 2 1" }, run.Rows("[LINKSTATUS]"));
		}

		/// <summary>
		/// Three independent faults each give one error: zero solutions to keep against the run,
		/// tank level 31 above the maximum 30 against tank 10, and the repeated diameter 100
		/// against function 162. The repeated point is dropped, leaving 100 and 200, so the
		/// function keeps two points and no invalid-function error adds a fourth.
		/// </summary>
		[Fact]
		public void EveryValidationErrorReachesTheCallerWithItsKeyAndElement()
		{
			ExampleModel model = new ExampleModel();
			model.Run["DesignRun_SolutionsToKeep"] = 0;
			LoadedRun.Collection(model.Event, "DesignObsBoundaries").AddRow(("DesignObsBoundaries_DomainElementID", 10),
				("DesignTargetElementType", DesignTargetElementType.Tank),
				("DesignBoundaryTankAttributeType", DesignBoundaryTankAttributeType.Level), ("DesignBoundaryTankType_Level", 31.0));
			model.DataSet.AddSupportElement(162, "RehabFunction", ("RehabFunctionType", RehabFunctionType.DiamCostFunction),
				("PreDiamPostUnitCostCollection", model.DataSet.NewCollection()
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 100.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 40.0))
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 100.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 45.0))
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 200.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 60.0))));
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(3, run.Errors.Length);
			Assert.True(run.Reported(MessageKeys.ValidationDuplicatePipeDiameterPair, 162));
			Assert.True(run.Reported(MessageKeys.DesignerEngineTotalSolutionsToKeepMustBeGreaterThen0, ExampleModel.RunId));
			Assert.True(run.Reported(MessageKeys.ValidationTankLevelOutOfRange, 10));
			// Every error carries the same source key, whatever its message.
			Assert.All(run.Errors, error => Assert.Equal("DesignerEngineCalcError", error.SourceKey));
		}
	}
}
