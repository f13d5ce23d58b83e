using System;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Business.DesignPatterns;
using BELLATIA.Interact.Framework.Configuration;
using BELLATIA.Interact.Framework.Logging;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{	
	/// <summary>
	/// Controller State abstract base class
	/// </summary>
	/// <remarks>
	/// Usually a state doesn't know much, if anything (a)about transitioning to
	/// or from other states, and (b) about implementation details of the controller.
	/// Given that, states have to communicate their status and decisions to the controller
	/// state by setting public member variables (properties) in the state.
	/// </remarks>
	[ComVisible(false)]
	public abstract class AbstractImageControllerState
	{
		#region Data Attributes
		/// <summary>
		/// child instances inherit access to their abstractor or factory from their parents
		/// </summary>
		public AbstractImageController ParentController
		{
			// Must be set before StatusMessage is assigned, because the setter reads the parent's
			// Logger.
			get { return m_parentController; }
			set { m_parentController = value; }
		}
		/// <summary>
		/// possibly most useful member variable
		/// </summary>
		/// <remarks>
		/// The controller's main thread should grab this string for use in GUI updates
		/// when it handles events resulting from state transitions.
		/// </remarks>
		public String StatusMessage
		{
			get { return m_statusMessage; }
			// Each assignment is also written to the parent's logger when there is one, so it
			// doubles as the state's log.
			set
			{
				m_statusMessage = value;

				if(m_parentController.Logger != null)
				{
					m_parentController.Logger.LogMessage(m_statusMessage);
				}
			}
		}
		/// <summary>
		/// state data attribute (must set this for every state subclass) 
		/// </summary>
		public ImageControllerStateType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}
		#endregion
		#region Private Member Variables
		private AbstractImageController m_parentController;
		private String m_statusMessage;
		private ImageControllerStateType m_type;
		#endregion
		#region Constructors / Destructors
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="parent">parent AbstractImageController instance</param>
		public AbstractImageControllerState(AbstractImageController parent)
		{
			ParentController = parent;
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// called immediately after any transition to any state (send first request here)
		/// </summary>
		public void Wait()
		{
			// The listener is started before the request goes out, so the response cannot arrive
			// before anything is listening.
			m_parentController.MessageService.StartListener();
			SendRequest();
		}
		#endregion
		#region Pure Virtual Functions
		/// <summary>
		/// called by parent to furnish notification of a state transition (can transition in a derived class)
		/// </summary>
		/// <remarks>
		/// It is conceivable that the state can process the request and immediately transition to the next state
		/// without waiting ... this would be true if the state did NOT send requests to a remote service
		/// the state might check for whether everything is initiated in the controller successfully?
		/// </remarks>
		public abstract void ProcessResponse();

		/// <summary>
		/// called by Wait to cause the new state to send a request (which generates a remote response)
		/// </summary>
		protected abstract void SendRequest();
		#endregion
	}
}
