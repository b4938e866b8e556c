namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Encapsulates a row of data in the GAPARAMETERS section of the input file: a parameter name
	/// and its value, written as an option row.
	/// </summary>
	public class GAParametersItem : OptionsItem
	{
		/// <summary>
		/// Initializes a new instance of the <c>GAParametersItem</c>.
		/// </summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="value">The parameter value.</param>
		public GAParametersItem(string name, string value) : base(name, value)
		{
		}
	}
}
