using System;
using System.Linq;
using Syrofen.Domain;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;
using Syrofen.Water.Darwin.Designer.Engine.Loader.Example;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader.Tests
{
	/// <summary>
	/// A model's run loaded the way a caller does it, with its file's rows and its errors.
	/// </summary>
	internal class LoadedRun
	{
		public readonly DesignerInputAdapter Adapter;

		public LoadedRun(ExampleModel model)
		{
			Adapter = new DesignerInputAdapter(model.DataSet, ExampleModel.RunId, ExampleModel.ScenarioId);
			Adapter.LoadData();
		}

		public string[] Rows(string sectionTitle)
		{
			string[] lines = Adapter.InputFile.InputFileText.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
			return lines.Skip(Array.IndexOf(lines, sectionTitle) + 1).TakeWhile(line => !line.StartsWith("[")).ToArray();
		}

		public InputValidationError[] Errors
		{
			get { return Adapter.ValidationErrors.Cast<InputValidationError>().ToArray(); }
		}

		public bool Reported(MessageKeys messageKey, int elementId)
		{
			return Errors.Any(error => error.MessageKey == messageKey && error.ElementId == elementId && error.MessageId == (int)messageKey);
		}

		/// <summary>
		/// Gets a collection of the model to add rows to.
		/// </summary>
		public static CollectionFieldListManager Collection(System.Collections.Generic.IDictionary<string, object> element, string fieldName)
		{
			return (CollectionFieldListManager)element[fieldName];
		}
	}
}
