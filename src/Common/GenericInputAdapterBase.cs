using System.Collections;
using Syrofen.Support.User;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// Base of the engine input adapters: collects the validation errors a load reports.
	/// </summary>
	public abstract class GenericInputAdapterBase
	{
		#region Fields

		private IList m_validationErrors;

		#endregion

		#region Public Methods

		/// <summary>
		/// Records a validation error against an element.
		/// </summary>
		/// <param name="elementId">The id of the element the error is about.</param>
		/// <param name="messageKey">The message key.</param>
		/// <param name="messageId">The message id.</param>
		public void ValidationError(int elementId, MessageKeys messageKey, int messageId)
		{
			ValidationErrors.Add(new InputValidationError(elementId, messageKey, messageId, SourceKey));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the validation errors recorded so far, in the order they were reported.
		/// </summary>
		/// <value>A list of <see cref="InputValidationError"/>.</value>
		public IList ValidationErrors
		{
			get
			{
				if (m_validationErrors == null)
				{
					m_validationErrors = new ArrayList();
				}

				return m_validationErrors;
			}
		}

		/// <summary>
		/// Gets the key of the source the errors are reported from.
		/// </summary>
		protected abstract string SourceKey { get; }

		#endregion
	}
}
