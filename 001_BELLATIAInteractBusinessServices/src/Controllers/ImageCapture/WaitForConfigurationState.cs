using System;
using System.Text;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// State used for the Configuration command behavior
	/// </summary>
	[ComVisible(false)]
	public class WaitForConfigurationState : AbstractImageControllerState
	{
		#region Constructors / Destructors
		/// <param name="parent"></param>
		public WaitForConfigurationState(AbstractImageController parent) : base(parent)
		{
			// Configuration mode uses the queues from InteractConfiguration rather than queue
			// names passed in by the caller.
			InteractConfiguration config = InteractConfiguration.GetInstance();

			Type = ImageControllerStateType.Configuration;

			// Set the status message
			StatusMessage = "Requesting configuration screen.";

			// Instantiate the message service with a configuration command queue
			ParentController.MessageService = new ImageMessageService(config.ImageControlResponseQueue, config.ImageControlCommandQueue, parent);
			ParentController.MessageService.Logger = ParentController.Logger;
			ParentController.MessageService.ValidCommands.Clear();
			// In this state only the Configure command is accepted.
			ParentController.MessageService.ValidCommands.Add("Configure");
			ParentController.MessageService.Attach(ParentController);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// SendRequest is the special case for this state
		/// </summary>
		protected override void SendRequest()
		{
			InteractConfiguration config = InteractConfiguration.GetInstance();

			// Form the request message
			StringBuilder message = new StringBuilder("Configure,");
			message.Append(ParentController.ServiceRequired);
			message.Append(",");
			message.Append(config.Site);

			// Create the configuration command
			ImageCommandMessage command = new ImageCommandMessage(message.ToString());

			// Send the configuration request
			ParentController.MessageService.SendCommand(command);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// This function processes the response message from the image capture server
		/// </summary>
		public override void ProcessResponse()
		{
			ImageResponseMessage response = ParentController.MessageService.LastResponse;

			// Use the response type to establish direction
			if(response.Type == ImageResponseType.FinalAcknowledgement || response.Type == ImageResponseType.PreAcknowledgement)
			{
				// Success keeps the controller in configuration mode; there is no transition to
				// another state.
				Type = ImageControllerStateType.Configuration;
			}
			else
			{
				// Fall through on errors ... stick around to give the server the chance to block on us
				StringBuilder builder = new StringBuilder("Request for configuration screen failed:  ");
				builder.Append((String)response.Data);
				
				StatusMessage = builder.ToString();

				Type = ImageControllerStateType.Error;
			}
		}
		#endregion
	}
}
