// Stands in for BestHTTP's Socket.IO error object, the argument of "error" events.
namespace BestHTTP.SocketIO
{
	public enum SocketIOErrors
	{
		/// <summary>The connection could not be made or was lost.</summary>
		Internal,
		/// <summary>The server refused the namespace connection (a CONNECT_ERROR packet).</summary>
		User
	}

	public sealed class Error
	{
		public Error(SocketIOErrors code, string message)
		{
			Code = code;
			Message = message;
		}

		public SocketIOErrors Code { get; private set; }

		public string Message { get; private set; }

		public override string ToString()
		{
			return Code + ": " + Message;
		}
	}
}
