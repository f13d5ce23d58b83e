// Stand-in for MSMQ's System.Messaging (a Windows service): the members that 001's
// ImageMessageService and the BellatiaImage stand-in call. Each queue is a folder under the
// folder named by the environment variable MSMQ_ROOT, else <temp>/msmq; each message is a file
// in it holding the label, the body type and the body, taken in the order they were sent.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace System.Messaging
{
	public class MessageQueue : IDisposable
	{
		private static long sequence;
		private readonly string folder;

		public MessageQueue(string path)
		{
			Path = path;
			folder = FolderOf(path);
		}

		public string Path { get; private set; }

		public string Label
		{
			get { return Path; }
		}

		public IMessageFormatter Formatter { get; set; }

		public static bool Exists(string path)
		{
			return Directory.Exists(FolderOf(path));
		}

		public static MessageQueue Create(string path)
		{
			Directory.CreateDirectory(FolderOf(path));
			return new MessageQueue(path);
		}

		/// <summary>
		/// ".\private$\name" lives in the folder "private$_name"; queue names ignore case, as in MSMQ.
		/// </summary>
		private static string FolderOf(string path)
		{
			var root = Environment.GetEnvironmentVariable("MSMQ_ROOT");
			if (string.IsNullOrEmpty(root))
			{
				root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "msmq");
			}
			var name = path.StartsWith(".\\") ? path.Substring(2) : path;
			return System.IO.Path.Combine(root, name.Replace('\\', '_').Replace('/', '_').ToLowerInvariant());
		}

		public void Send(object body, string label)
		{
			var message = new Message { Label = label, Formatter = Formatter ?? new ActiveXMessageFormatter() };
			message.Formatter.Write(message, body);
			var id = DateTime.UtcNow.Ticks.ToString("D19") + "-" + Interlocked.Increment(ref sequence).ToString("D8") + "-" + Guid.NewGuid().ToString("N");
			var temp = System.IO.Path.Combine(folder, id + ".tmp");
			using (var writer = new BinaryWriter(File.Create(temp)))
			{
				writer.Write(label ?? string.Empty);
				writer.Write(message.BodyType);
				writer.Write(message.BodyBytes);
			}
			File.Move(temp, System.IO.Path.Combine(folder, id + ".msg"));
		}

		/// <summary>
		/// Peeks at every message on the queue, oldest first.
		/// </summary>
		public Message[] GetAllMessages()
		{
			return MessageFiles().Select(Read).Where(m => m != null).ToArray();
		}

		public Message ReceiveById(string id, TimeSpan timeout)
		{
			var file = System.IO.Path.Combine(folder, id + ".msg");
			var end = DateTime.UtcNow + timeout;
			while (true)
			{
				var message = Read(file);
				if (message != null)
				{
					try
					{
						File.Delete(file);
						return message;
					}
					catch (IOException)
					{
					}
				}
				if (DateTime.UtcNow >= end)
				{
					throw new InvalidOperationException("Message requested was not found in the queue specified.");
				}
				Thread.Sleep(10);
			}
		}

		public MessageEnumerator GetMessageEnumerator2()
		{
			return new MessageEnumerator(this, MessageFiles());
		}

		internal List<string> MessageFiles()
		{
			if (!Directory.Exists(folder))
			{
				throw new MessageQueueException("The queue does not exist: " + Path);
			}
			var files = Directory.GetFiles(folder, "*.msg").ToList();
			files.Sort(StringComparer.Ordinal);
			return files;
		}

		internal Message Read(string file)
		{
			byte[] content;
			try
			{
				content = File.ReadAllBytes(file);
			}
			catch (IOException)
			{
				return null;
			}
			using (var reader = new BinaryReader(new MemoryStream(content)))
			{
				var message = new Message { Id = System.IO.Path.GetFileNameWithoutExtension(file), Formatter = Formatter ?? new ActiveXMessageFormatter() };
				message.Label = reader.ReadString();
				message.BodyType = reader.ReadInt32();
				message.BodyBytes = reader.ReadBytes(content.Length);
				return message;
			}
		}

		public void Dispose()
		{
		}
	}

	public class MessageQueueException : Exception
	{
		public MessageQueueException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Walks the messages that were on the queue when it was made; RemoveCurrent takes the current one off the queue
	/// and moves on to the next, as MSMQ's does.
	/// </summary>
	public class MessageEnumerator : IDisposable
	{
		private readonly MessageQueue queue;
		private List<string> files;
		private int index = -1;

		internal MessageEnumerator(MessageQueue queue, List<string> files)
		{
			this.queue = queue;
			this.files = files;
		}

		public Message Current { get; private set; }

		public bool MoveNext()
		{
			while (++index < files.Count)
			{
				Current = queue.Read(files[index]);
				if (Current != null)
				{
					return true;
				}
			}
			Current = null;
			return false;
		}

		public Message RemoveCurrent()
		{
			var removed = Current;
			File.Delete(files[index]);
			MoveNext();
			return removed;
		}

		/// <summary>
		/// Goes back to the head of the queue as it is now.
		/// </summary>
		public void Reset()
		{
			files = queue.MessageFiles();
			index = -1;
			Current = null;
		}

		public void Dispose()
		{
		}
	}

	public class Message
	{
		public string Label { get; set; }

		public string Id { get; internal set; }

		public int BodyType { get; set; }

		internal byte[] BodyBytes { get; set; } = new byte[0];

		internal IMessageFormatter Formatter { get; set; }

		public Stream BodyStream
		{
			get { return new MemoryStream(BodyBytes); }
		}

		public object Body
		{
			get { return Formatter.Read(this); }
		}
	}

	public interface IMessageFormatter
	{
		object Read(Message message);

		void Write(Message message, object obj);
	}

	/// <summary>
	/// Bodies as the ActiveX formatter types them: VT_LPWSTR (31) for a string, VT_ARRAY | VT_UI1 (8209) for bytes, VT_EMPTY (0) for none.
	/// </summary>
	public class ActiveXMessageFormatter : IMessageFormatter
	{
		private const int Empty = 0;
		private const int Text = 31;
		private const int Bytes = 8209;

		public object Read(Message message)
		{
			switch (message.BodyType)
			{
				case Text:
					return Encoding.Unicode.GetString(message.BodyBytes);
				case Bytes:
					return message.BodyBytes;
				default:
					return null;
			}
		}

		public void Write(Message message, object obj)
		{
			if (obj == null)
			{
				message.BodyType = Empty;
				message.BodyBytes = new byte[0];
			}
			else if (obj is string)
			{
				message.BodyType = Text;
				message.BodyBytes = Encoding.Unicode.GetBytes((string)obj);
			}
			else if (obj is byte[])
			{
				message.BodyType = Bytes;
				message.BodyBytes = (byte[])obj;
			}
			else
			{
				throw new InvalidOperationException("The ActiveX formatter takes only strings and byte arrays here.");
			}
		}
	}
}
