/*
 * Sends image commands to one MSMQ queue and polls a second queue on a background thread for
 * responses, passing each accepted response to attached observers. The constructor opens both
 * queues and fails if either is missing. StartListener clears stale responses when the parent
 * controller is in the Service state, then starts the polling thread. SendCommand posts only
 * commands listed in ValidCommands, and the poll loop leaves queued responses alone until a
 * command has been sent. Each accepted response overwrites the one shared LastResponse object
 * before Notify raises ReceivedResponse on the polling thread.
 */
using System;
using System.Text;
using System.Messaging;
using System.Threading;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Logging;
using BELLATIA.Interact.Business.DesignPatterns;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	[ComVisible(false)]
	public class ImageMessageService : IObservable, IDisposable
	{
		#region Instance Variables

		#region Private Variables
		private MessageQueue m_responseQueue;
		private MessageQueue m_commandQueue;
        private Thread waitForResponseThread;
        /// <summary>
        /// Loop condition for the polling thread, checked at the top of each pass; Dispose sets it
        /// to true.
        /// </summary>
        private bool stopWaitForResponseThread;
        /// <summary>
        /// Milliseconds to sleep between polls; also used to turn the miss count into seconds in
        /// the timeout log line.
        /// </summary>
        private int m_checkMessagesInterval;
        /// <summary>
        /// Number of consecutive polls without a matching message before a "No Response" line is
        /// logged and the count restarts.
        /// </summary>
        private int _maxReadAttemps;
        private AbstractImageController m_parentController;
        /// <summary>
        /// Null until the first successful SendCommand; while null, the poll loop leaves every
        /// queued response in place.
        /// </summary>
        private ImageCommandMessage m_command;
        private ILogger m_logger;
		#endregion

		#region Protected Variables
		/// <summary>
		/// Starts empty, so SendCommand sends nothing until callers add command strings through
		/// ValidCommands.
		/// </summary>
		private StringCollection m_validCommands = new StringCollection();
        /// <summary>
        /// One instance reused for every response; each receive overwrites its fields, so an
        /// observer reading LastResponse sees the most recent arrival.
        /// </summary>
        private ImageResponseMessage m_response = new ImageResponseMessage();
		#endregion

		#endregion

		#region Constructor

		public ImageMessageService(string responseQueueName, string commandQueueName, AbstractImageController parent) 
		{
			// GetQueue throws when a queue does not exist, so construction fails; the response
			// queue is checked before the command queue.
			m_responseQueue = GetQueue(responseQueueName, "Response queue does not exist.");
			m_commandQueue = GetQueue(commandQueueName, "Command queue does not exist.");
            m_parentController = parent;
            stopWaitForResponseThread = false;
            // With these defaults a poll runs every 200 ms, and 15 misses pass before a timeout is
            // logged.
            CheckMessagesInterval = 200;
            MaxReadAttempts = 15;
		}

        /// <summary>
        /// The finalizer runs the same Dispose: it sets the stop flag and disposes both queues.
        /// </summary>
        ~ImageMessageService() 
        {
            Dispose();
        }

        public void StartListener()
        {
            // Stale responses are cleared before the thread starts, so the first poll cannot pick
            // up a leftover service reply.
            InitializeControlQueue(m_parentController.ServiceRequired);
            // A new thread is created on each call; threads are foreground by default, so this one
            // keeps the process alive until the stop flag ends its loop.
            waitForResponseThread = new Thread(WaitForResponse);
            waitForResponseThread.Start();
        }
		#endregion

		#region Properties
        public int CheckMessagesInterval
        {
            get { return m_checkMessagesInterval; }
            set { m_checkMessagesInterval = value; }
        }

        public int MaxReadAttempts
        {
            get { return _maxReadAttemps; }
            set { _maxReadAttemps = value; }
        }

        public AbstractImageController ParentController
        {
            get { return m_parentController; }
            set { m_parentController = value; }
        }

        public ImageResponseMessage LastResponse
        {
            get { return m_response; }
        }

        public string ResponseQueueName
        {
            get { return m_responseQueue.Path; }
        }

        public ImageCommandMessage LastCommand
        {
            get { return m_command; }
        }
        
        public string CommandQueueName
        {
            get { return m_commandQueue.Path; }
        }

        public StringCollection ValidCommands
        {
            get { return m_validCommands; }
        }

        public ILogger Logger
        {
            get { return m_logger; }
            set { m_logger = value; }
        }

        // IObservable
        public int ObserverCount
        {
            get
            {
                // The count is zero when no handler is attached; otherwise it is the length of the
                // delegate's invocation list.
                if (ReceivedResponse == null) { return 0; }
                return ReceivedResponse.GetInvocationList().Length;
            }
        }
        #endregion

	
		
		#region Event/Delegate handling

		/*
		 * Note: To implement the interface "IObservable", use the 
		 * events and methods stored in the interface "IObservable".
		 * 
		 */
        public event ReceivedResponseEventHandler ReceivedResponse;

        #endregion

        #region Public Methods

        public void SendCommand(ImageCommandMessage icm)
        {
            SendCommand(icm, true);
        }

        public void SendCommand(ImageCommandMessage icm, bool logLine)
        {
            // A command missing from the list, or a null command queue, means the call does
            // nothing: nothing is logged, sent or recorded.
            if ((m_validCommands.Contains(icm.Command)) && (m_commandQueue is MessageQueue))
            {
                // Log
                if (m_logger is ILogger)
                {
                    // Passing false only suppresses the log line; the command is still sent.
                    if (logLine == true)
                    {
                        StringBuilder sb = new StringBuilder("Sent Queue=");
                        sb.Append(this.CommandQueueName);
                        sb.Append("  Label=");
                        sb.Append(icm.ToString());
                        sb.Append("  Body=");
                        m_logger.LogMessage(sb.ToString());
                    }
                }
                // The message body is null; the command text travels only in the message label.
                m_commandQueue.Send(null, icm.ToString());
                // This is recorded after Send, so a Send that throws leaves LastCommand unchanged.
                m_command = icm;
            }
        }

        public void Dispose()
        {
            // The stop flag is set before the queues are disposed.
            stopWaitForResponseThread = true;
            if (m_responseQueue != null) { m_responseQueue.Dispose(); }
            if (m_commandQueue != null) { m_commandQueue.Dispose(); }
        }

		#endregion

        #region Event/Delegate Handling

        private void OnReceivedResponse(EventArgs args)
        {
            // Handlers run synchronously on the calling thread, which for responses is the polling
            // thread.
            ReceivedResponse?.Invoke(this, args);
        }

        #endregion

        #region IObservable Methods

        public void Attach(IObserver observer)
        {
            ReceivedResponse += new ReceivedResponseEventHandler(observer.Update);
        }

        public void Detach(IObserver observer)
        {
            // Delegates compare equal by target and method, so this removes one handler added by
            // Attach for the same observer.
            ReceivedResponse -= new ReceivedResponseEventHandler(observer.Update);
        }

        public void Notify()
        {
            OnReceivedResponse(new EventArgs());
        }

        #endregion

        #region Private/Protected Methods  
        private MessageQueue GetQueue(string queueName, string exceptionMessage) 
        {
            MessageQueue mq = null;
		
            if (true == MessageQueue.Exists(queueName))
            {
                mq = new MessageQueue(queueName);
                // Reads from this queue go through the ActiveX formatter whenever Body is used.
                mq.Formatter = new ActiveXMessageFormatter();
            } 
            else 
            {
                throw new Exception(exceptionMessage);
            }

            return mq;
        }

        private void InitializeControlQueue(string controllerName)
        {
          	// We need to check the queue for a service message response.
            // If we are still initializing then we can not identify the
            // message based upon a command.  So we need to validate the queue and remove
            // any invalid messages.  We check control and configuration control messages
            // and image control messages bases upon controller name that are currently waiting
            // on the queue.

            if (ParentController.State.Type != ImageControllerStateType.Service)
            {
                // Only need to clear queue every time when we initialize the Service
                return;
            }

            Logger?.LogMessage("Initializing Control Queue for : " + controllerName);

            // This runs only in the Service state, and any response whose label contains the
            // controller name is removed. RemoveCurrent already moves the cursor on, so the walk
            // starts again from the head after each removal.
            using (MessageEnumerator enumerator = m_responseQueue.GetMessageEnumerator2())
            {
                while (enumerator.MoveNext())
                {
                    // Labels are matched by substring, so any label that contains the controller
                    // name anywhere is removed.
                    if (enumerator.Current.Label.Contains(controllerName))
                    {
                        Logger?.LogMessage("Removing stale message from Queue:" + enumerator.Current.Label);
                        enumerator.RemoveCurrent();
                        enumerator.Reset();
                    }
                }
            }

            Logger?.LogMessage("Queue Messages on Control Queue have been validated - Stale messages cleared.");
        }

        private void WaitForResponse() 
        {
            lock (new object())
            {
                try
                {
                    int interval = 0;
                    while (stopWaitForResponseThread == false)
                    {
                        // GetAllMessages takes a snapshot without removing anything; only
                        // ReceiveById below takes a message off the queue.
                        Message[] all = m_responseQueue.GetAllMessages();
                        if (all.Length > 0)
                        {
                            if (this.LastCommand == null)
                            {
                                m_logger?.LogMessage("No command sent.");
                                Thread.Sleep(CheckMessagesInterval);
                                continue;
                            }

                            string id = String.Empty;
                            bool foundMessage = false;
                            // The search stops at the first match, so the earliest message in the
                            // snapshot that qualifies wins.
                            for (int i = 0; (foundMessage == false) && (i < all.Length); i++)
                            {
                                switch (ParentController.State.Type)
                                {
                                    // The Service and Initialization states both accept only
                                    // labels containing ServiceRequired.
                                    case ImageControllerStateType.Service:
                                        if (all[i].Label.Contains(m_parentController.ServiceRequired))
                                        {
                                            foundMessage = true;
                                            id = all[i].Id;
                                        }
                                        break;

                                    case ImageControllerStateType.Initialization:
                                        if (all[i].Label.Contains(ParentController.ServiceRequired))
                                        {
                                            foundMessage = true;
                                            id = all[i].Id;
                                        }
                                        break;

                                    // In the Image and Configuration states the first message is
                                    // taken, whatever its label.
                                    case ImageControllerStateType.Image:
                                        {
                                            foundMessage = true;
                                            id = all[i].Id;
                                        }
                                        break;

                                    case ImageControllerStateType.Configuration:
                                        {
                                            foundMessage = true;
                                            id = all[i].Id;
                                        }
                                        break;
                                }
                            }

                            if (foundMessage == false)
                            {
                                if (interval >= _maxReadAttemps)
                                {
                                    // Example: with a 200 ms interval and 15 attempts, the log
                                    // fires once interval reaches 15, reporting 200 * 15 / 1000 =
                                    // 3 seconds (integer division).
                                    m_logger?.LogMessage("No Response on Queue (after " + (m_checkMessagesInterval * interval / 1000).ToString() + " seconds). Current Wait State: " + ParentController.State.Type);
                                    interval = 0;
                                }
                                else { interval++; }
                                Thread.Sleep(m_checkMessagesInterval);
                                continue;
                            }

                            // Receive message from queue
                            Message message = m_responseQueue.ReceiveById(id, new TimeSpan(1000 * 1000));
                            // ReceiveById has already removed the chosen message, waiting up to
                            // 1,000,000 ticks (0.1 seconds). If the message is gone by then, the
                            // exception goes to the catch below and ends the loop.
                            m_logger?.LogMessage("Received Message off the Queue: " + m_responseQueue.Label + "  On thread: " + Thread.CurrentThread.ManagedThreadId.ToString());
                            // The response type and the command it answers are both parsed from
                            // the label, not from the body.
                            m_response.Type = ImageResponseMessage.ExtractReponseType(message.Label);
                            m_response.OriginalCommand = ImageResponseMessage.ExtractCommand(message.Label);
                            // For BodyType 8209 the raw bytes are read from BodyStream after
                            // rewinding it to 0. Any other type is taken from Body through the
                            // ActiveX formatter.
                            if (message.BodyType == 8209)
                            {
                                message.BodyStream.Position = 0;
                                byte[] data = new byte[message.BodyStream.Length];
                                message.BodyStream.Read(data, 0, (int)message.BodyStream.Length);
                                m_response.Data = data;
                            }
                            else
                            {
                                m_response.Data = message.Body;
                            }

                            // Log 
                            if (m_logger is ILogger)
                            {
                                StringBuilder sb = new StringBuilder("Received Queue=");
                                sb.Append(this.ResponseQueueName);
                                sb.Append("  Label=");
                                sb.Append(message.Label);
                                sb.Append("  Body=");

                                // Only string bodies are written to the log; anything else is
                                // logged as a placeholder.
                                if (m_response.Data.GetType() == typeof(string))
                                {
                                    sb.Append((string)m_response.Data);
                                }
                                else
                                {
                                    sb.Append("...image data...");
                                }
                                m_logger.LogMessage(sb.ToString());
                            }

                            // Observers are notified only after Type, OriginalCommand and Data
                            // have all been set for this response.
                            this.Notify();
                        }
                        // The loop sleeps after a handled response too, so each pass takes at most
                        // one message. Five queued responses take about five intervals, roughly 1
                        // second at 200 ms.
                        Thread.Sleep(this.CheckMessagesInterval);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the loop and the thread; it is logged only when a logger
                    // is set, and nothing here restarts the thread.
                    if (m_logger is ILogger)
                    {
                        StringBuilder sb = new StringBuilder("Response Error=");
                        sb.Append(ex.Message);
                        m_logger.LogMessage(sb.ToString());
                    }
                }
            }
        }
		#endregion
	}
}
