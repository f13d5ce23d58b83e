// Stand-in for BellatiaImage.exe, the image capture server (a device program not in this
// repository). It serves the queue protocol that 001's image controller states speak, with the
// site and the control queue names of Interact.ini:
//   Request,<service>,<site>   ACK whose body is "Request=<command queue>,Response=<response queue>",
//                              the queue pair made for that service
//   Configure,<service>,<site> ACK
//   Initialize,<service>       ACK
//   State,<state>,<s_t_i>      ACK,State,<state>,<file name> whose body is a JPEG made from the request;
//                              the file name is site_ticket_item for signatures and
//                              site_<camera>_ticket_item for pictures (camera 1)
//   Done,<service>,<site>      ends that client
// An unknown service, site or command gets a NAK whose body is the reason.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Threading;

using BELLATIA.Interact.Framework.Configuration;

namespace BellatiaImage
{
	class Program
	{
		private static readonly string[] Services = { "ImageCapture", "SignatureCapture" };
		private static InteractConfiguration config;

		/// <summary>
		/// The queue pair (command, response) of each service being served.
		/// </summary>
		private static readonly Dictionary<string, MessageQueue[]> clients = new Dictionary<string, MessageQueue[]>();

		static void Main(string[] args)
		{
			config = InteractConfiguration.GetInstance();
			var control = new[] { Open(config.ImageControlCommandQueue), Open(config.ImageControlResponseQueue) };
			Console.WriteLine($"Serving site {config.Site} on {config.ImageControlCommandQueue}");
			while (true)
			{
				Serve(control, HandleControl);
				foreach (var client in clients.ToList())
				{
					Serve(client.Value, command => HandleClient(client.Key, command));
				}
				Thread.Sleep(50);
			}
		}

		private static MessageQueue Open(string path)
		{
			var queue = MessageQueue.Exists(path) ? new MessageQueue(path) : MessageQueue.Create(path);
			queue.Formatter = new ActiveXMessageFormatter();
			return queue;
		}

		/// <summary>
		/// Answers each command on the pair's command queue; a handler gives the reply's label and body.
		/// </summary>
		private static void Serve(MessageQueue[] pair, Func<string, object[]> handle)
		{
			foreach (var message in pair[0].GetAllMessages())
			{
				var command = pair[0].ReceiveById(message.Id, TimeSpan.FromSeconds(1)).Label;
				var reply = handle(command);
				Console.WriteLine($"{command} -> {reply[0]}");
				pair[1].Send(reply[1], (string)reply[0]);
			}
		}

		private static object[] Reply(string type, string command, object body)
		{
			return new[] { type + "," + command, body };
		}

		/// <summary>
		/// Why a service and site can't be served, or null.
		/// </summary>
		private static string Refusal(string[] command)
		{
			if (command.Length < 2 || !Services.Contains(command[1]))
			{
				return "Unknown service " + (command.Length < 2 ? string.Empty : command[1]);
			}
			if (command.Length < 3 || !string.Equals(command[2], config.Site, StringComparison.OrdinalIgnoreCase))
			{
				return "Unknown site " + (command.Length < 3 ? string.Empty : command[2]);
			}
			return null;
		}

		private static object[] HandleControl(string text)
		{
			var command = text.Split(',');
			if (command[0] != "Request" && command[0] != "Configure")
			{
				return Reply("NAK", text, "Unknown command " + command[0]);
			}
			var refusal = Refusal(command);
			if (refusal != null)
			{
				return Reply("NAK", text, refusal);
			}
			if (command[0] == "Configure")
			{
				return Reply("ACK", text, "Configuration of " + command[1] + " opened");
			}
			var pair = new[] { Open(config.ImageControlCommandQueue + "_" + command[1]), Open(config.ImageControlResponseQueue + "_" + command[1]) };
			foreach (var queue in pair)
			{
				var stale = queue.GetMessageEnumerator2();
				while (stale.MoveNext())
				{
					stale.RemoveCurrent();
					stale.Reset();
				}
			}
			clients[command[1]] = pair;
			return Reply("ACK", text, "Request=" + pair[0].Path + ",Response=" + pair[1].Path);
		}

		private static object[] HandleClient(string service, string text)
		{
			var command = text.Split(',');
			switch (command[0])
			{
				case "Initialize":
					return command.Length == 2 && command[1] == service ? Reply("ACK", text, "Initialized " + service) : Reply("NAK", text, "Unknown service");
				case "Done":
					clients.Remove(service);
					return Reply("ACK", text, "Done");
				case "State":
					var parts = command.Length == 3 ? command[2].Split('_') : new string[0];
					if (parts.Length != 3)
					{
						return Reply("NAK", text, "Bad transaction " + text);
					}
					var fileName = service == "ImageCapture" ? parts[0] + "_1_" + parts[1] + "_" + parts[2] : command[2];
					return Reply("ACK", "State," + command[1] + "," + fileName, MakeImage(text));
				default:
					return Reply("NAK", text, "Unknown command " + command[0]);
			}
		}

		/// <summary>
		/// A small JPEG whose stripes are coloured from the bytes of the request.
		/// </summary>
		private static byte[] MakeImage(string request)
		{
			using (var bitmap = new Bitmap(64, 48))
			using (var graphics = Graphics.FromImage(bitmap))
			using (var stream = new MemoryStream())
			{
				var bytes = System.Text.Encoding.ASCII.GetBytes(request);
				for (var i = 0; i < bytes.Length; i++)
				{
					using (var brush = new SolidBrush(Color.FromArgb(bytes[i], (bytes[i] * 7) % 256, (bytes[i] * 13) % 256)))
					{
						graphics.FillRectangle(brush, i * 64 / bytes.Length, 0, 64 / bytes.Length + 1, 48);
					}
				}
				bitmap.Save(stream, ImageFormat.Jpeg);
				return stream.ToArray();
			}
		}
	}
}
