namespace BELLATIA.Interact.Business.Services.Facade
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    using BELLATIA.Interact.Business.Model;
    using BELLATIA.Interact.Business.DesignPatterns;
    using System.Timers;
    using System.IO;
    using BELLATIA.Interact.Business.Services.Controllers.ImageCapture;
    using System.Text;

    /// <summary>
    /// Exposes COM-interoperability activity used by Interact.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(ITransactionService))]
    public class TransactionService : ITransactionService, IObservable, IDisposable
    {
        /// <summary>
        /// The heartbeat raises Notify every 100 ms on a thread-pool thread, so observers receive
        /// Update calls even when State has not changed, and not on the caller's thread.
        /// </summary>
        System.Timers.Timer serviceHeartBeat;

        #region Properties

        /// <summary>
        /// The transaction.
        /// </summary>
        private Transaction m_transaction;

        /// <summary>
        /// Gets or sets the Transaction
        /// </summary>
        public ITransaction Transaction
        {
            get{ return m_transaction;}
            set{m_transaction = (Transaction)value;}
        }

		/// <summary>
		/// The transaction state.
		/// </summary>
		private TransactionState m_state;

        /// <summary>
        /// Gets or sets the State
        /// </summary>
        public TransactionState State
        {
            get{ return m_state;}
            // Assigning the same State again raises no event, but observers are still notified on
            // every heartbeat tick.
            set
            { 
                // Prevents raising event when it does not need to
                if (value == m_state) return;
                m_state = value;
                this.Notify();
            }
        }

        #endregion

        /// A publisher has subscribers – the publisher, in some way, must be able to notify or raise an event to
        /// the list of subscriber that an event has occured to let all the subscribers know ab0ut it. So we got to give 
        /// subscribers, a way to subcribe or hook up for the event.
        /// GoF see this as a direct and natural mapping to the observer
        /// pattern where the receiver is the Observer and the source is
        /// the Subject. 
        /// We would not have to add any code for multicast support because the event model would handle it for us.
        public event StateChangeEventHandler StateChange;

        /// Return the number of subscribers of the event
        public int ObserverCount
        {
            get 
            {   
                // Returns the number of subscribers of the event
                if (this.StateChange == null)  return 0;
                return this.StateChange.GetInvocationList().Length;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the TransactionService class.
        /// </summary>
        public TransactionService()
        {
            // State is set before the heartbeat starts. No handler can be attached yet at this
            // point, so this first Notify reaches no observers.
            State = TransactionState.New;
            m_transaction = new Transaction();

			serviceHeartBeat = new System.Timers.Timer();
            serviceHeartBeat.Interval = 100.0;
            serviceHeartBeat.AutoReset = true;
            serviceHeartBeat.Elapsed += new ElapsedEventHandler(serviceHeartBeat_Elapsed);
            // The timer keeps running until Dispose is called. Until then, Notify keeps firing for
            // the life of the object.
            serviceHeartBeat.Start();
        }

        void serviceHeartBeat_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Notify();
        }

        /// <summary>
        /// Retrieves the path to the last signature image.
        /// </summary>
        /// <returns></returns>
        public string GetSignatureFile()
        {
            // This check only matters after a caller sets Transaction to null, because the
            // constructor always creates a transaction.
            if (m_transaction == null)
                return string.Empty;
            // The pattern is "<site>_<ticket>_*.jpg". For example, site "S1" with ticket 42 gives
            // "S1_42_*.jpg".
            StringBuilder stringBuilder = new StringBuilder(m_transaction.Site);
            stringBuilder.Append("_");
            stringBuilder.Append(m_transaction.TicketNumber.ToString());
            stringBuilder.Append("_");
            stringBuilder.Append("*.jpg");
            string[] files = Directory.GetFiles(ImageControlHelpers.GetSignatureFolderPath(), stringBuilder.ToString());
            if (files.Length > 0)
                return files[0];
            return string.Empty;
        }
        
        /// <summary>
        /// Retrieves the path to the image collection.
        /// </summary>
        /// <returns></returns>
        public string[] GetImageFiles()
        {
            if (m_transaction == null)
                return new string[0];
            // The pattern is "<site>_*_<ticket>_*.jpg". For example, "S1_*_42_*.jpg" matches any
            // segment between the site and the ticket number.
            StringBuilder stringBuilder = new StringBuilder(m_transaction.Site);
            stringBuilder.Append("_*_");
            stringBuilder.Append(m_transaction.TicketNumber.ToString());
            stringBuilder.Append("_*.jpg");
            string[] files = Directory.GetFiles(ImageControlHelpers.GetPictureFolderPath(), stringBuilder.ToString());
            if (files.Length > 0)
                return files;
            return new string[0];
        }

        /// <summary>
        /// Attaches an IObserver to this subject.
        /// </summary>
        /// <param name="observer">The IObserver to attach.</param>
        public void Attach(IObserver observer)
        {
            // Attaching the same observer twice adds two handlers, so that observer receives two
            // Update calls for each notification.
            this.StateChange += new StateChangeEventHandler(observer.Update);
        }

        /// <summary>
        /// Detaches an IObserver from this subject.
        /// </summary>
        /// <param name="observer">The IObserver to detach.</param>
        public void Detach(IObserver observer)
        {
			// Removing a newly built delegate works because delegate equality compares the target
			// and the method. Each call removes only one attached copy.
			this.StateChange -= new StateChangeEventHandler(observer.Update);
        }

		/// <summary>
		/// Notifies any observers registered with this subject of a state change.
		/// </summary>
		public void Notify()
		{
			// Raises event hook up to event StateChangeEvent. 
			// This is the heart of the observer pattern implementation for this method
			// Instead of many explicit method calls to notify the observer, we 
			// call this method
            OnStateChange(new System.EventArgs());
		}

        /// <summary>
		/// Raises the StateChangeEvent
		/// </summary> 
        private void OnStateChange(EventArgs eventArgs)
        {
            try
            {
                // StateChange is read once, so a Detach on another thread can't empty it between
                // the check and the call.
                StateChange?.Invoke(this, eventArgs);
            }
            catch(Exception ex)
            {
                // A handler failure is wrapped in a plain Exception that keeps only the message.
                // When this runs on the timer thread, the timer swallows the exception.
                throw new Exception("Error occurred while communicating a state change: "
                    + ex.Message);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (serviceHeartBeat == null)
                return;
            // Only the timer is disposed. The event subscriptions remain attached after Dispose.
            serviceHeartBeat.Dispose();
        }

        #endregion
    }
}
