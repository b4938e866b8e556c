using Syrofen.Support.User;

namespace Syrofen.Water.Darwin.Common.Engine.Loader
{
	/// <summary>
	/// One validation error reported while loading engine input.
	/// </summary>
	public class InputValidationError
	{
		/// <summary>
		/// Initializes a new instance of the <c>InputValidationError</c>.
		/// </summary>
		/// <param name="elementId">The id of the element the error is about.</param>
		/// <param name="messageKey">The message key.</param>
		/// <param name="messageId">The message id.</param>
		/// <param name="sourceKey">The key of the source that reported it.</param>
		public InputValidationError(int elementId, MessageKeys messageKey, int messageId, string sourceKey)
		{
			ElementId = elementId;
			MessageKey = messageKey;
			MessageId = messageId;
			SourceKey = sourceKey;
		}

		public int ElementId { get; private set; }

		public MessageKeys MessageKey { get; private set; }

		public int MessageId { get; private set; }

		public string SourceKey { get; private set; }

		public override string ToString()
		{
			return SourceKey + ": " + MessageKey + " (" + MessageId + ") on element " + ElementId;
		}
	}
}
