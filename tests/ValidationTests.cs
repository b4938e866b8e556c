/*
 * Each test builds an ExampleModel, edits a few fields or collections on its Run, Study or Event
 * records, then builds a LoadedRun from it and checks the errors it reported and the section rows
 * it wrote. The options test expects exactly one error after a single edit, so the unedited
 * example model must load without errors and every failure seen comes from the edit. Reported
 * pairs a message key with the id of the record the error was filed against.
 */
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Designer.Engine.Loader.Example;
using Xunit;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Tests
{
	/// <summary>
	/// The validation families: run-level checks, option and GA ranges, and references.
	/// </summary>
	public class ValidationTests
	{
		/// <summary>
		/// The three run collections are replaced together. The only design event is inactive, the
		/// rehab groups are empty, and a single active pipe group leaves fewer than two active
		/// groups. All three errors are filed against the run id, and with no active event no
		/// pressure constraint rows are written.
		/// </summary>
		[Fact]
		public void ARunNeedsAnActiveEventWithConstraintsAndTwoActiveGroups()
		{
			ExampleModel model = new ExampleModel();
			model.Run["RunDesignEventsCollection"] = model.DataSet.NewCollection()
				.AddRow(("RunDesignEventsCollection_IsActive", false), ("RunDesignEventsCollection_DesignEventID", ExampleModel.EventId));
			model.Run["RunRehabGroupsCollection"] = model.DataSet.NewCollection();
			model.Run["RunPipeGroupsCollection"] = model.DataSet.NewCollection().AddRow(("RunPipeGroupsCollection_IsActive", true),
				("RunPipeGroupsCollection_DesignPipeGroupID", 120), ("RunPipeGroupsCollection_OptionGroupID", 130));
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumOneDesignEventRequired, ExampleModel.RunId));
			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumOneConstraintRequired, ExampleModel.RunId));
			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumTwoDesignOrRehabGroupsRequired, ExampleModel.RunId));
			Assert.Empty(run.Rows("[PRESSURECONSTRAINT]"));
		}

		/// <summary>
		/// Emptying both the pressure and the flow constraint collections of the still-active
		/// default event must give exactly one error. That makes the missing constraints the sole
		/// failure.
		/// </summary>
		[Fact]
		public void AnActiveEventWithoutConstraintsIsReported()
		{
			ExampleModel model = new ExampleModel();
			model.Event["DesignPressureConstraints"] = model.DataSet.NewCollection();
			model.Event["DesignFlowConstraints"] = model.DataSet.NewCollection();
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(MessageKeys.DesignerEngineMinimumOneConstraintRequired, Assert.Single(run.Errors).MessageKey);
		}

		/// <summary>
		/// Each row moves one run field just outside its range: a count of 0, or -1 for
		/// non-improvement generations, a penalty factor of 0.0, a cut probability of 1.01 above 1,
		/// a splice probability below 0, or a seed of 1.5 that is not whole. The single error is
		/// filed against the run.
		/// </summary>
		[Theory]
		[InlineData("DesignRun_SolutionsToKeep", 0, MessageKeys.DesignerEngineTotalSolutionsToKeepMustBeGreaterThen0)]
		[InlineData("DesignRun_DesignRunMaxTrials", 0, MessageKeys.DesignerEngineMaximumTrialsMustBeGreaterThen0)]
		[InlineData("DesignRun_NonImprovementGenerations", -1, MessageKeys.DesignerEngineMaximumNonImprovementGenerationsMustBeGreaterThen0)]
		[InlineData("DesignRun_PenaltyFactor", 0.0, MessageKeys.DesignerEngineInvalidPenaltyFactor)]
		[InlineData("DesignRun_MaximumEraNumber", 0, MessageKeys.DesignerEngineInvalidMaximumEraNumber)]
		[InlineData("DesignRun_EraGenerationNumber", 0, MessageKeys.DesignerEngineInvalidEraGenerationNumber)]
		[InlineData("DesignRun_DesignPopulationSize", 0, MessageKeys.DesignerEngineInvalidPopulationSize)]
		[InlineData("DesignRun_CutProbability", 1.01, MessageKeys.DesignerEngineInvalidCutProbability)]
		[InlineData("DesignRun_SpliceProbability", -0.1, MessageKeys.DesignerEngineInvalidSpliceProbability)]
		[InlineData("DesignRun_MutationProbability", 2.0, MessageKeys.DesignerEngineInvalidMutationProbability)]
		[InlineData("DesignRun_DesignRandomSeed", 1.5, MessageKeys.DesignerEngineInvalidRandomSeedvalue)]
		public void OptionsAndGAParametersOutOfRangeAreReportedAgainstTheRun(string fieldName, object value, MessageKeys expectedKey)
		{
			ExampleModel model = new ExampleModel();
			model.Run[fieldName] = value;
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(expectedKey, ExampleModel.RunId));
			Assert.Single(run.Errors);
		}

		/// <summary>
		/// The same -1 budget is first accepted under the model's default objective. It is rejected
		/// once the objective is a multi-objective tradeoff and the event considers pressure
		/// benefit. The options section then holds a tradeoff design type line.
		/// </summary>
		[Fact]
		public void ANegativeBudgetIsReportedOnlyForBenefitObjectives()
		{
			ExampleModel model = new ExampleModel();
			model.Study["DesignStudy_DesignAvailableBudget"] = -1.0;
			Assert.Empty(new LoadedRun(model).Errors);

			model.Study["DesignObjectiveType"] = DesignObjectiveType.MultiObjectiveTradeoff;
			model.Event["DesignEvent_ConsiderPressureBenefit"] = true;
			LoadedRun run = new LoadedRun(model);

			Assert.Equal(MessageKeys.DesignerEngineNegativeAvailableBudget, Assert.Single(run.Errors).MessageKey);
			Assert.Contains("DESIGN TYPE TRADEOFF", run.Rows("[OPTIONS]"));
		}

		/// <summary>
		/// The row is added to the existing pipe group collection rather than replacing it. A null
		/// option group id and an id of 999 give different keys and no other error. The skip-size
		/// section is still expected to hold two rows.
		/// </summary>
		[Theory]
		[InlineData(null, MessageKeys.DesignerEnginePipeGroupOptionGroupEmpty)]
		[InlineData(999, MessageKeys.DesignerEnginePipeGroupOptionGroupMissing)]
		public void AnEmptyReferenceAndAMissingOneAreReportedApart(object optionGroupId, MessageKeys expectedKey)
		{
			ExampleModel model = new ExampleModel();
			LoadedRun.Collection(model.Run, "RunPipeGroupsCollection").AddRow(("RunPipeGroupsCollection_IsActive", true),
				("RunPipeGroupsCollection_DesignPipeGroupID", 121), ("RunPipeGroupsCollection_OptionGroupID", optionGroupId));
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(expectedKey, ExampleModel.RunId));
			Assert.DoesNotContain(run.Errors, error => error.MessageKey != expectedKey);
			Assert.Equal(2, run.Rows("[SKIPSIZE]").Length);
		}

		/// <summary>
		/// Group 122 is a rehab group added with no further values and is reported under its own
		/// id. The values 999 and 40 given with group 123 surface as a missing rehab pipe filed
		/// under id 0 and as a duplicate pipe filed under 40. The design-pipe missing key must
		/// never appear for rehab groups.
		/// </summary>
		[Fact]
		public void RehabPipeGroupsReportRehabKeysAndPipesMayNotRepeat()
		{
			ExampleModel model = new ExampleModel();
			model.AddPipeGroup(122, PipeGroupType.RehabGroup);
			model.AddPipeGroup(123, PipeGroupType.RehabGroup, 999, 40);
			LoadedRun.Collection(model.Run, "RunRehabGroupsCollection").AddRow(("RunRehabGroupsCollection_IsActive", true),
				("RunRehabGroupsCollection_RehabPipeGroupID", 123), ("RunRehabGroupsCollection_OptionGroupID", 132));
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(MessageKeys.DesignerEngineMinimumPipesPerRehabGroup, 122));
			Assert.True(run.Reported(MessageKeys.DesignerEngineRehabPipeMissing, 0));
			Assert.True(run.Reported(MessageKeys.DesignerEngineDuplicateDesignPipe, 40));
			Assert.DoesNotContain(run.Errors, error => error.MessageKey == MessageKeys.DesignerEngineDesignPipeMissing);
		}
	}
}
