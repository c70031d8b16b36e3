// Stands in for BestHTTP's WebSocket, on System.Net.WebSockets.ClientWebSocket: a receive thread, one OnBinary per
// whole message, every event run on the game loop thread, and no events at all once Close() was called.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket {
	public class WebSocket {
		public Action<WebSocket> OnOpen;
		public Action<WebSocket, string> OnMessage;
		public Action<WebSocket, byte[]> OnBinary;
		public Action<WebSocket, ushort, string> OnClosed;
		public Action<WebSocket, Exception> OnError;

		private readonly Uri uri;
		private readonly ClientWebSocket socket = new ClientWebSocket();
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private readonly object sendLock = new object();
		private Task sending = Task.CompletedTask;
		private volatile bool isOpen;
		private volatile bool closed;

		public WebSocket(Uri uri) {
			this.uri = uri;
		}

		public bool IsOpen {
			get { return isOpen; }
		}

		public void Open() {
			Thread thread = new Thread(Receive);
			thread.IsBackground = true;
			thread.Start();
		}

		// Ignored unless open; sends leave in call order, one at a time, from any thread.
		public void Send(byte[] data) {
			if (!isOpen)
				return;
			lock (sendLock) {
				sending = sending.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, cancel.Token)).Unwrap();
			}
		}

		public void Close() {
			if (closed)
				return;
			// Unlike BestHTTP, whose Close still raises OnClosed once the closing handshake
			// finishes, this stub raises no OnClosed after its own Close(), so any cleanup hung on
			// OnClosed does not run for a close the client starts.
			closed = true;
			isOpen = false;
			lock (sendLock) {
				sending = sending.ContinueWith(_ => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None)).Unwrap()
					.ContinueWith(_ => {
						cancel.Cancel();
						socket.Abort();
					});
			}
		}

		private void Receive() {
			try {
				using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token)) {
					timeout.CancelAfter(HTTPManager.ConnectTimeout);
					socket.ConnectAsync(uri, timeout.Token).GetAwaiter().GetResult();
				}
				isOpen = true;
				Post(() => OnOpen?.Invoke(this));

				byte[] buffer = new byte[16384];
				MemoryStream message = new MemoryStream();
				while (true) {
					WebSocketReceiveResult result = socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token).GetAwaiter().GetResult();
					if (result.MessageType == WebSocketMessageType.Close) {
						isOpen = false;
						ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
						string reason = result.CloseStatusDescription;
						Post(() => OnClosed?.Invoke(this, code, reason));
						lock (sendLock) {
							sending = sending.ContinueWith(_ => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None)).Unwrap();
						}
						return;
					}
					message.Write(buffer, 0, result.Count);
					if (!result.EndOfMessage)
						continue;
					byte[] data = message.ToArray();
					message.SetLength(0);
					if (result.MessageType == WebSocketMessageType.Binary)
						Post(() => OnBinary?.Invoke(this, data));
					else
						Post(() => OnMessage?.Invoke(this, Encoding.UTF8.GetString(data)));
				}
			}
			catch (Exception ex) {
				isOpen = false;
				Post(() => OnError?.Invoke(this, ex));
			}
		}

		// As in BestHTTP, a handler's exception is logged and does not stop the socket.
		private void Post(Action action) {
			Engine.Post(() => {
				if (closed)
					return;
				try {
					action();
				}
				catch (Exception ex) {
					Debug.Log("WebSocket handler error: " + ex);
				}
			});
		}
	}
}
