using System;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Example
{
	/// <summary>
	/// Does the designer engine runner's part: loads the example model's run and writes its input file.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: DesignerInputExample <input file path>");
				return 2;
			}

			ExampleModel model = new ExampleModel();
			DesignerInputAdapter adapter = new DesignerInputAdapter(model.DataSet, ExampleModel.RunId, ExampleModel.ScenarioId);
			adapter.LoadData();
			adapter.InputFile.WriteInputFile(args[0]);

			Console.Write(adapter.InputFile.InputFileText);
			foreach (InputValidationError error in adapter.ValidationErrors)
			{
				Console.WriteLine(error);
			}

			Console.WriteLine("{0} validation error(s)", adapter.ValidationErrors.Count);
			return 0;
		}
	}
}
