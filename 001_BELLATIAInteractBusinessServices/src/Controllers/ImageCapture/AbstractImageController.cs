/*
 * Coordinates image capture by observing two services: transaction updates become "State" commands
 * sent through the image message service, and image responses are handed to the current state
 * object. The constructor picks the starting state and calls Wait on it at once. Subclasses supply
 * the target folder and file path, which SaveImage uses to write the last response's bytes to
 * disk. Update and SaveImage share one lock, so for a given instance response handling, heartbeat
 * handling and file writing run one at a time.
 */
namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using DesignPatterns;
    using Facade;
    using Framework.Logging;

    /// <summary>
    /// The main controller in charge of overseeing the image capture process.
    /// </summary>
    [ComVisible(false)]
    public abstract class AbstractImageController : IObserver, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Directory for the image; SaveImage creates it if it does not exist before writing.
        /// </summary>
        public abstract string GetFolderPath();

        /// <summary>
        /// Full path of the image file; a path containing "*" makes SaveImage skip the write.
        /// </summary>
        public abstract string GetImageFilePath();

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Gets or sets internal message service.
        /// </summary>
        public ImageMessageService MessageService 
        { 
            // Must be assigned before SaveImage or an Image-state heartbeat runs, since both
            // dereference it without a null check.
            get { return m_messageService; } 
            set { m_messageService = value; }
        }

        /// <summary>
        /// Gets or sets internal state.
        /// </summary>
        public AbstractImageControllerState State 
        {
            get { return m_state; }
            set { m_state = value; }
        }

        /// <summary>
        /// Last transaction state seen by Update; a heartbeat carrying a different state forces a
        /// command to be sent.
        /// </summary>
        public TransactionState CurrentTransactionState
        {
            get { return _currentTransactionState; }
            set { _currentTransactionState = value; }
        }

        public string ServiceRequired
        {
            get { return m_serviceRequired; }
            set { m_serviceRequired = value; }
        }

        public ILogger Logger
        {
            get { return m_logger; }
            set { m_logger = value; }
        }
        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Chains to the three-argument constructor with no logger and no configuration mode; every
        /// log call uses ?. so a null logger is allowed.
        /// </summary>
        public AbstractImageController(string serviceRequired) : this(serviceRequired, null, false) { }

        public AbstractImageController(string serviceRequired, ILogger logger) : this(serviceRequired, logger, false) { }

        #endregion // Constructors

        /// <summary>
        /// Shared by SaveImage and Update so neither runs while the other holds it.
        /// </summary>
        private object _lockObject = new object();
        public AbstractImageController(string serviceRequired, ILogger logger, bool startConfigurationMode)
        {
            m_serviceRequired = serviceRequired;
            m_logger = logger;
            // Configuration mode starts in WaitForConfigurationState, otherwise in
            // WaitForServiceState; the state receives this instance before any derived constructor
            // body has run.
            if (startConfigurationMode)
            {
                m_state = new WaitForConfigurationState(this);
                m_state.Wait();
            }
            else
            {
                m_state = new WaitForServiceState(this);
                m_state.Wait();
            }
        }

        /// <summary>
        /// Disposes the message service through Dispose if it has not been disposed already.
        /// </summary>
        ~AbstractImageController()
        {
            this.Dispose();
        }

        public void SaveImage()
        {
            lock (_lockObject)
            {
                // Retrieve file name
                if (MessageService.LastResponse.OriginalCommand.Command != "State" || MessageService.LastResponse.OriginalCommand.Arguements.Count != 2)
                    return;

                // Reached only when the last response answers a two-argument State command, the
                // shape Update builds; any other response returns silently.
                string folderName = GetFolderPath();
                string fileName = GetImageFilePath();

                m_logger?.LogMessage(" - Preparing to write file to: [" + fileName + "]");

                // Create directory
                try
                {
                    // Any failure here is rethrown unchanged, so no write is attempted.
                    if (!Directory.Exists(folderName))
                    {
                        m_logger?.LogMessage(" - Creating Directory: [" + folderName + "]");
                        Directory.CreateDirectory(folderName);
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // Save image
                try
                {
                    // If the filename includes extension wildcard then don't write it.
                    if (!fileName.Contains("*"))
                    {
                        // FileMode.Create replaces an existing file with the same name.
                        using (FileStream fs = new FileStream(fileName, FileMode.Create))
                        {
                            m_logger?.LogMessage(" - Retrieving image data on thread: " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
                            // Data must be a byte array; any other type throws an
                            // InvalidCastException, which the catch rethrows.
                            byte[] data = (byte[])MessageService.LastResponse.Data;

                            m_logger?.LogMessage(" - Writing image data to file.");
                            fs.Write(data, 0, data.Length);
                            fs.Flush();
                            fs.Close();
                        }
                    }
                    else
                    {
                        // With a wildcard path the data is read and an error is logged, but no
                        // file is written.
                        m_logger?.LogMessage(" - Retrieving image data on thread: " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
                        byte[] data = (byte[])MessageService.LastResponse.Data;
                        m_logger?.LogMessage(" - Assign Ticket Number on way out - Image capture of Inbound not supported - Error.");
                    }
                }
                catch (Exception)
                {
                    throw;
                }       
            }
        }

        #region IDisposable

        /// <summary>
        /// The flag is set even when no message service exists, so a service assigned afterwards is
        /// not disposed by a later call.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed && this.m_messageService != null)
                m_messageService.Dispose();
            this.disposed = true;
        }

        #endregion // IDisposable

        #region IObserver

        /// <summary>
        /// Dispatches on the observable's exact runtime type; a subclass of either service matches
        /// neither branch and is ignored.
        /// </summary>
        public void Update(object observable, EventArgs eventArgs)
        {
            lock (_lockObject)
            {
                if (observable.GetType() == typeof(ImageMessageService))
                {
                    m_logger?.LogMessage("Image Message Service will Process the Response");
                    // The current state object decides what to do with the response.
                    m_state.ProcessResponse();
                }
                else if (observable.GetType() == typeof(TransactionService))
                {
                    // Heartbeats with an unchanged state only send on every tenth count: the
                    // counter starts at 0, so the first call sends and leaves it at 1, calls with
                    // no change raise it to 10, and that call sends again.
                    ITransactionService transaction = (ITransactionService)observable;

                    // If the state has changed, or on every 10th heartbeat, send message
                    if ((transaction.State != CurrentTransactionState) || (_heartBeatCount % 10 == 0))
                    {
                        // Record the new state
                        CurrentTransactionState = transaction.State;


                        // At 0, 600, 1200 and so on the counter is reset and the listening and
                        // transaction states are logged; the increment below then makes it 1.
                        if (_heartBeatCount % 600 == 0)
                        {
                            _heartBeatCount = 0;
                            m_logger?.LogMessage("Transaction Service Heartbeat - Listening State: " + this.State.ToString() + "    Transaction State: " +  transaction.State.ToString());
                        }

                        _heartBeatCount++;

                        // Build the message
                        if (State.Type == ImageControllerStateType.Image || State.Type == ImageControllerStateType.Initialization)
                        {
                            if (State.Type == ImageControllerStateType.Image)
                            {
                                // Only the Image state sends commands; Initialization just logs,
                                // and any other non-Error state sends nothing.
                                ImageCommandMessage command = new ImageCommandMessage();
                                command.Command = "State";
                                command.Arguements.Add(transaction.State.ToString());

                                // Second argument is Site_TicketNumber_ItemNumber, for example
                                // site 3, ticket 1042, item 2 gives "3_1042_2"; a null site gives "_1042_2". SaveImage relies
                                // on this command having exactly two arguments.
                                StringBuilder data = new StringBuilder(transaction.Transaction.Site);
                                data.Append("_");
                                data.Append(transaction.Transaction.TicketNumber.ToString());
                                data.Append("_");
                                data.Append(transaction.Transaction.ItemNumber.ToString());

                                command.Arguements.Add(data.ToString());

                                // A repeat of the previous command, such as the every-tenth
                                // heartbeat with the same state and ticket, is still sent but
                                // flagged as not new.
                                bool isNew = (command.ToString() != MessageService.LastCommand.ToString());
                                // Send the message
                                MessageService.SendCommand(command, isNew);
                            }
                            else
                            {
                                // Heartbeats during initialization are logged, not forwarded.
                                m_logger?.LogMessage("Received state heartbeat while initializing; Blocking Transaction State : " + transaction.State.ToString());
                            }
                        }
                        else if (State.Type == ImageControllerStateType.Error)
                        {
                            m_logger?.LogMessage("Transaction Service error.");
                            // Switching to ExceptionThrown before throwing means later heartbeats
                            // match no branch, so the exception is raised once; it propagates to
                            // whoever called Update after the lock is released.
                            State.Type = ImageControllerStateType.ExceptionThrown;
                            throw new Exception(State.StatusMessage);
                        }
                    }
                    else
                    {
                        _heartBeatCount++;
                    }
                }
            }
        }

    #endregion // IObserver

    #region Private Data Members
        private ImageMessageService m_messageService;

        
        private AbstractImageControllerState m_state;

        private TransactionState _currentTransactionState;

        private string m_serviceRequired;

        private ILogger m_logger;

        private bool disposed;

        /// <summary>
        /// Only changed inside the lock in Update.
        /// </summary>
        private volatile int _heartBeatCount;

        #endregion // /Private Data Members
    }
}
