/*
 * Sends JSON messages to the manager over an outbound named pipe from a single background thread.
 * SendMessage enqueues each message under the queue's SyncRoot lock and signals an AutoResetEvent.
 * The first call starts the thread, which waits for that signal, connects if needed, then drains
 * the queue, writing one message per line and flushing after each. SendToolOptionChanged builds
 * and sends the tool-option-change message.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Newtonsoft.Json;

namespace BrivoRa
{
	public class NamedPipeOverlayToMgr
	{
		public static NamedPipeOverlayToMgr Instance = new NamedPipeOverlayToMgr();
	}


	public static class PostToMgr
	{
		/// <summary>
		/// Appending the session id gives each Windows session its own pipe name.
		/// </summary>
		private static readonly string ClientAddress = "FenleRix{43934ff4-74ad-4df3-aabf-d1a70657cdbc-" + Process.GetCurrentProcess().SessionId + "}";
		private static Thread _namedPipeClientThread;
		private static AutoResetEvent _clientMessageAvailableEvent = new AutoResetEvent(false);
		private static Queue _clientMessages = new Queue();

		private static void NamedPipeClientThread()
		{
			string msg = null;
			using (NamedPipeClientStream namedPipeClient = new NamedPipeClientStream(".", ClientAddress, PipeDirection.Out, PipeOptions.Asynchronous))
			using (StreamWriter writer = new StreamWriter(namedPipeClient))
			{
				while (true)
				{
					// A message left in msg by a failed write skips the wait, so it is retried
					// before the rest of the queue is drained.
					if (string.IsNullOrEmpty(msg))
					{
						_clientMessageAvailableEvent.WaitOne();
					}

					// If connecting fails, the queued messages stay in the queue and the loop
					// waits for the next signal before trying again.
					if (!namedPipeClient.IsConnected)
					{
						try
						{
							namedPipeClient.Connect();
						}
						catch (Exception e)
						{
							LanbeTro.GarlanixTracer.TraceError(string.Format("[OVERLAY] [OUTPIPE] [ERROR] Caught exception while opening pipe OverlayToMgr: {0}", e.Message));
							LanbeTro.GarlanixTracer.TraceException(e);
						}
					}
					if (namedPipeClient.IsConnected)
					{
						try
						{
							if (!string.IsNullOrEmpty(msg))
							{
								writer.WriteLine(msg);
								writer.Flush();

								LanbeTro.GarlanixTracer.TraceInformation(string.Format("[OVERLAY] [OUTPIPE] Wrote to pipe: {0}", msg));
								msg = "";
							}
							while (_clientMessages.Count > 0)
							{
								lock (_clientMessages.SyncRoot)
								{
									// msg holds the dequeued message until its write succeeds.
									msg = _clientMessages.Dequeue() as string;
								}
								writer.WriteLine(msg);
								writer.Flush();

								LanbeTro.GarlanixTracer.TraceInformation(string.Format("[OVERLAY] [OUTPIPE] Wrote to pipe: {0}", msg));
								msg = "";
							}
						}
						catch (Exception e)
						{
							LanbeTro.GarlanixTracer.TraceError(string.Format("[OVERLAY] [OUTPIPE] [ERROR] Caught exception while writing pipe OverlayToMgr: {0}", e.Message));
							LanbeTro.GarlanixTracer.TraceException(e);
						}
					}
					else
					{
						LanbeTro.GarlanixTracer.TraceError("[OVERLAY] [OUTPIPE] [ERROR] Not connected to PipeClient");
					}
				}
			}
		}

		private static bool OpenConnection_Async()
		{
			if (_namedPipeClientThread == null)
			{
				_namedPipeClientThread = new Thread(NamedPipeClientThread);
				_namedPipeClientThread.SetApartmentState(ApartmentState.STA);
				// A background thread does not keep the process alive on exit.
				_namedPipeClientThread.IsBackground = true;
				_namedPipeClientThread.Start();
			}

			return true;
		}

		public static Exception SendMessage(string msg)
		{
			LanbeTro.GarlanixTracer.TraceInformation(string.Format("[OVERLAY] [OUTPIPE] Queuing message: {0}", msg));
			// Always returns null; the pipe thread writes the message later, so write failures
			// never reach the caller.
			if (OpenConnection_Async())
			{
				lock (_clientMessages.SyncRoot)
				{
					_clientMessages.Enqueue(msg);
					LanbeTro.GarlanixTracer.TraceInformation(string.Format("[OVERLAY] [OUTPIPE] Message queued: {0}", msg));
				}
				_clientMessageAvailableEvent.Set();
			}

			return null;
		}

		public static void SendToolOptionChanged(string activeGuid, string taskId, TaskOption taskOptions)
		{
			LanbeTro.GarlanixTracer.TraceInformation("[OVERLAY] [OUTPIPE] SendToolOptionChanged");
			// Id becomes 2005 and is written under the key "id"; the other fields keep their own
			// names as JSON keys.
			string sendMessage = JsonConvert.SerializeObject(new OverlayToMgrMessages.ToolOptionValueUpdateMessage()
			{
				Id = (uint)CrownPipeMessages.LDEVICEMGR_TOOL_OPTION_CHANGE,
				active_plugin_guid = activeGuid,
				task_id = taskId,
				task_options = taskOptions
			});
			SendMessage(sendMessage);
			LanbeTro.GarlanixTracer.TraceInformation(string.Format("[OVERLAY] [OUTPIPE] SendToolOptionChanged message: {0}", sendMessage));
		}
	}
}
