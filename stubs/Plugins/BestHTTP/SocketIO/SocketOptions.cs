// Stands in for BestHTTP's Socket.IO connection options.
using System;
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
	public sealed class SocketOptions
	{
		public SocketOptions()
		{
			Reconnection = true;
			ReconnectionAttempts = int.MaxValue;
			ReconnectionDelay = TimeSpan.FromSeconds(1);
			ReconnectionDelayMax = TimeSpan.FromSeconds(5);
			RandomizationFactor = 0.5f;
			Timeout = TimeSpan.FromSeconds(20);
			AutoConnect = true;
		}

		/// <summary>Whether a lost or failed connection is tried again.</summary>
		public bool Reconnection { get; set; }

		/// <summary>How many tries in a row may fail before the manager gives up and closes.</summary>
		public int ReconnectionAttempts { get; set; }

		/// <summary>The wait before the first try; it doubles with each failed try up to <see cref="ReconnectionDelayMax"/>.</summary>
		public TimeSpan ReconnectionDelay { get; set; }

		public TimeSpan ReconnectionDelayMax { get; set; }

		/// <summary>Each wait is varied at random by up to this share of itself.</summary>
		public float RandomizationFactor { get; set; }

		/// <summary>How long a connection may take to open before the try counts as failed.</summary>
		public TimeSpan Timeout { get; set; }

		/// <summary>Whether the manager starts connecting as soon as it is made.</summary>
		public bool AutoConnect { get; set; }

		/// <summary>Extra parameters added to the query of the connection URL.</summary>
		public Dictionary<string, string> AdditionalQueryParams { get; set; }
	}
}
