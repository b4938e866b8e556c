/*
 * Feeds points to single RehabilitationFunction instances and checks their interpolated values and
 * the errors their adapter collects. The adapter is built from the example model's data set, run
 * and scenario. A last test runs a full load in which a function has too few points.
 */
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;
using Syrofen.Water.Darwin.Designer.Engine.Loader.Example;
using Xunit;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Tests
{
	public class RehabilitationFunctionTests
	{
		/// <summary>
		/// xUnit creates a new class instance for each test, so every test starts with a fresh
		/// adapter and an empty error list.
		/// </summary>
		private readonly DesignerInputAdapter m_adapter =
			new DesignerInputAdapter(new ExampleModel().DataSet, ExampleModel.RunId, ExampleModel.ScenarioId);

		/// <summary>
		/// Whatever the order of adding, the points are used sorted by diameter: 250 gives 180 +
		/// 0.5 x 100 = 230, and 600 gives 180 + 4 x 100 = 580.
		/// </summary>
		[Theory]
		[InlineData(150, 135)]    // between (100, 90) and (200, 180)
		[InlineData(250, 230)]    // between (200, 180) and (300, 280)
		[InlineData(50, 45)]      // below the first point: the line from the origin to (100, 90)
		[InlineData(600, 580)]    // beyond the last point: the last segment, (200, 180) to (300, 280), extended
		public void InterpolatesBetweenPointsAddedInAnyOrder(double diameter, float expected)
		{
			// 7 is the element ID that any rejected point is reported against.
			RehabilitationFunction function = new RehabilitationFunction(m_adapter, 7, RehabFunctionType.DiamDiamFunction);
			function.AddPoint(300, 280);
			function.AddPoint(100, 90);
			function.AddPoint(200, 180);

			Assert.Equal(expected, function.InterpolatedPostRehabValueFor(diameter), 4);
		}

		/// <summary>
		/// A diameter of 0 and a post-rehab diameter of 0 are rejected. A repeated diameter 100 is
		/// rejected even with cost 0, which a cost function otherwise accepts. The rejected point
		/// is dropped, leaving one point, so the function is invalid and interpolates to 0.
		/// </summary>
		[Theory]
		[InlineData(RehabFunctionType.DiamCostFunction, 0, 10, MessageKeys.ValidationZeroOrNegativeDiameterNotValid)]
		[InlineData(RehabFunctionType.DiamDiamFunction, 150, 0, MessageKeys.ValidationZeroOrNegativePostRehabilitationNotValid)]
		[InlineData(RehabFunctionType.DiamCostFunction, 100, 0, MessageKeys.ValidationDuplicatePipeDiameterPair)]
		public void RejectedPointsAreReportedAgainstTheFunctionAndDropped(RehabFunctionType type, double diameter, double value, MessageKeys expectedKey)
		{
			RehabilitationFunction function = new RehabilitationFunction(m_adapter, 7, type);
			function.AddPoint(100, 50);
			function.AddPoint(diameter, value);

			InputValidationError error = Assert.IsType<InputValidationError>(Assert.Single(m_adapter.ValidationErrors));
			Assert.Equal(expectedKey, error.MessageKey);
			Assert.Equal(7, error.ElementId);
			Assert.Equal(1, function.Count);
			Assert.False(function.IsValid);
			Assert.Equal(0f, function.InterpolatedPostRehabValueFor(100));
		}

		[Fact]
		public void ACostFunctionTakesAZeroCost()
		{
			RehabilitationFunction function = new RehabilitationFunction(m_adapter, 7, RehabFunctionType.DiamCostFunction);
			function.AddPoint(100, 0);
			function.AddPoint(200, 20);

			Assert.True(function.IsValid);
			// Between 0 at 100 and 20 at 200, diameter 150 gives 10.
			Assert.Equal(10f, function.InterpolatedPostRehabValueFor(150));
			Assert.Empty(m_adapter.ValidationErrors);
		}

		[Fact]
		public void AFunctionWithFewerThanTwoPointsIsReportedAsInvalidByTheLoad()
		{
			ExampleModel model = new ExampleModel();
			model.DataSet.AddSupportElement(162, "RehabFunction", ("RehabFunctionType", RehabFunctionType.DiamCostFunction),
				("PreDiamPostUnitCostCollection", model.DataSet.NewCollection()
					.AddRow(("PreDiamPostUnitCostCollection_PreReDiameter", 100.0), ("PreDiamPostUnitCostCollection_PostReUnitCost", 40.0))));
			LoadedRun run = new LoadedRun(model);

			Assert.True(run.Reported(MessageKeys.DesignerEngineInvalidRehabFunction, ExampleModel.RunId));
			// The single-point cost function is reported against the run, not against function
			// 162, and both rehab rows keep their diameter and roughness with cost 0.
			Assert.Equal(new[] { "150 132 150 135 122.5 0", "150 132 200 180 125 0" }, run.Rows("[REHABILITATIONCOST]"));
		}
	}
}
