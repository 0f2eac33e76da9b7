// Stand-in for the AvalancheX framework: messages to the user, shown by the dialog host of the user's session.
namespace AvalancheX.Client.Components;

public enum MessageType { Information, Warning, Error }

public static class MessageSupport
{
	/// <summary>Raised on the context of the session that adds the message.</summary>
	public static event Action<MessageType, string> MessageAdded;

	public static Task AddMessageAsync(MessageType type, string text)
	{
		MessageAdded?.Invoke(type, text);
		return Task.CompletedTask;
	}
}
