// Stands in for BestHTTP's WebSocket client, over System.Net.WebSockets.ClientWebSocket. Unlike
// the plug-in's, its events are raised on a network thread: the Socket.IO client, its only user,
// hands them to the main thread itself.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
	public sealed class WebSocket
	{
		private readonly Uri _uri;
		private readonly CancellationTokenSource _cts = new CancellationTokenSource();
		private readonly Channel<Frame> _sendQueue = Channel.CreateUnbounded<Frame>(new UnboundedChannelOptions { SingleReader = true });
		private readonly ClientWebSocket _client = new ClientWebSocket();
		private int _finished;
		private Task _sendLoop;
		private long _receiveTimeoutTicks;

		private struct Frame
		{
			public bool Binary;
			public byte[] Data;
		}

		public Action<WebSocket> OnOpen;
		public Action<WebSocket, string> OnMessage;
		public Action<WebSocket, byte[]> OnBinary;
		/// <summary>The server closed the connection, with its close code and reason.</summary>
		public Action<WebSocket, ushort, string> OnClosed;
		/// <summary>The connection could not be made, broke, or timed out.</summary>
		public Action<WebSocket, string> OnError;

		public WebSocket(Uri uri)
		{
			_uri = uri;
			ConnectTimeout = TimeSpan.FromSeconds(20);
			ReceiveTimeout = Timeout.InfiniteTimeSpan;
		}

		public TimeSpan ConnectTimeout { get; set; }

		/// <summary>The connection counts as lost when nothing arrives for this long (reset by every message).</summary>
		public TimeSpan ReceiveTimeout
		{
			get { return new TimeSpan(Interlocked.Read(ref _receiveTimeoutTicks)); }
			set { Interlocked.Exchange(ref _receiveTimeoutTicks, value.Ticks); }
		}

		public void Open()
		{
			Task.Run(RunAsync);
		}

		public void Send(string message)
		{
			_sendQueue.Writer.TryWrite(new Frame { Binary = false, Data = Encoding.UTF8.GetBytes(message) });
		}

		public void Send(byte[] data)
		{
			_sendQueue.Writer.TryWrite(new Frame { Binary = true, Data = data });
		}

		/// <summary>Closes the connection once what was queued is sent; no event is raised after this.</summary>
		public void Close()
		{
			if (Interlocked.Exchange(ref _finished, 1) != 0)
			{
				return;
			}
			_sendQueue.Writer.TryComplete();
			var client = _client;
			Task.Run(async () =>
			{
				try
				{
					var sendLoop = _sendLoop;
					if (sendLoop != null)
					{
						await Task.WhenAny(sendLoop, Task.Delay(2000)).ConfigureAwait(false);
					}
					if (client.State == WebSocketState.Open)
					{
						using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
						{
							await client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, timeout.Token).ConfigureAwait(false);
						}
					}
				}
				catch (Exception)
				{
				}
				_cts.Cancel();
				client.Dispose();
			});
		}

		private async Task RunAsync()
		{
			try
			{
				using (var connectTimeout = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token))
				{
					connectTimeout.CancelAfter(ConnectTimeout);
					await _client.ConnectAsync(_uri, connectTimeout.Token).ConfigureAwait(false);
				}
			}
			catch (Exception e)
			{
				Finish(() => OnError?.Invoke(this, _cts.IsCancellationRequested ? "closed" : "connect failed: " + e.Message));
				return;
			}
			if (_finished != 0)
			{
				return;
			}
			OnOpen?.Invoke(this);
			_sendLoop = Task.Run(SendLoopAsync);
			await ReceiveLoopAsync().ConfigureAwait(false);
		}

		private async Task SendLoopAsync()
		{
			try
			{
				while (await _sendQueue.Reader.WaitToReadAsync(_cts.Token).ConfigureAwait(false))
				{
					Frame frame;
					while (_sendQueue.Reader.TryRead(out frame))
					{
						await _client.SendAsync(new ArraySegment<byte>(frame.Data),
							frame.Binary ? WebSocketMessageType.Binary : WebSocketMessageType.Text,
							true, _cts.Token).ConfigureAwait(false);
					}
				}
			}
			catch (Exception e)
			{
				Finish(() => OnError?.Invoke(this, "send failed: " + e.Message));
				_cts.Cancel();
			}
		}

		private async Task ReceiveLoopAsync()
		{
			var buffer = new byte[16 * 1024];
			var message = new MemoryStream();
			try
			{
				while (true)
				{
					message.SetLength(0);
					WebSocketReceiveResult result;
					using (var receiveTimeout = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token))
					{
						TimeSpan timeout = ReceiveTimeout;
						if (timeout > TimeSpan.Zero)
						{
							receiveTimeout.CancelAfter(timeout);
						}
						do
						{
							result = await _client.ReceiveAsync(new ArraySegment<byte>(buffer), receiveTimeout.Token).ConfigureAwait(false);
							if (result.MessageType == WebSocketMessageType.Close)
							{
								ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
								string reason = result.CloseStatusDescription ?? string.Empty;
								try
								{
									await _client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
								}
								catch (Exception)
								{
								}
								Finish(() => OnClosed?.Invoke(this, code, reason));
								return;
							}
							message.Write(buffer, 0, result.Count);
						}
						while (!result.EndOfMessage);
					}
					if (_finished != 0)
					{
						return;
					}
					if (result.MessageType == WebSocketMessageType.Text)
					{
						OnMessage?.Invoke(this, Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
					}
					else
					{
						OnBinary?.Invoke(this, message.ToArray());
					}
				}
			}
			catch (Exception e)
			{
				bool timedOut = !_cts.IsCancellationRequested && e is OperationCanceledException;
				Finish(() => OnError?.Invoke(this, timedOut ? "timed out" : "receive failed: " + e.Message));
			}
			finally
			{
				_cts.Cancel();
				_sendQueue.Writer.TryComplete();
			}
		}

		/// <summary>Raises the one closing event of this connection, unless Close ran first.</summary>
		private void Finish(Action raise)
		{
			if (Interlocked.Exchange(ref _finished, 1) == 0)
			{
				raise();
			}
		}
	}
}
