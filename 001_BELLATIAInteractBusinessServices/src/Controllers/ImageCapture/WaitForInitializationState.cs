/*
 * First state of an image controller. The constructor gives the parent a new ImageMessageService
 * on the given queues, accepts only Initialize and State, and attaches the parent as observer. The
 * base Wait then starts the listener and sends the Initialize request. An acknowledged reply moves
 * the parent to WaitForImageState; any other reply keeps this state with an error status.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// wait for Image Server to get serviceName
	/// </summary>
	[ComVisible(false)]
	public class WaitForInitializationState : AbstractImageControllerState
	{
		public WaitForInitializationState(AbstractImageController parent, String responseQueueName,
			String commandQueueName) : base(parent)
		{
			this.Type = ImageControllerStateType.Initialization;

			StatusMessage = "Obtained service, initializing ...";

			// The service must exist here, because the base Wait calls StartListener on it before
			// SendRequest.
			ParentController.MessageService = new ImageMessageService(responseQueueName, commandQueueName, parent);
			ParentController.MessageService.Logger = ParentController.Logger;
			ParentController.MessageService.ValidCommands.Clear();
			ParentController.MessageService.ValidCommands.Add("Initialize");
            ParentController.MessageService.ValidCommands.Add("State");
			ParentController.MessageService.Attach(ParentController);
		}
		protected override void SendRequest()
		{
			// For ServiceRequired "ImageCapture", ToString gives "Initialize,ImageCapture".
			ImageCommandMessage command = new ImageCommandMessage("Initialize");
			command.Arguements.Add(ParentController.ServiceRequired);

			ParentController.MessageService.SendCommand(command);
		}

		public override void ProcessResponse()
		{
			ImageResponseMessage response = ParentController.MessageService.LastResponse;

			// Use the response type to establish direction
			if(response.Type == ImageResponseType.FinalAcknowledgement || response.Type == ImageResponseType.PreAcknowledgement)
			{
				// The new state's constructor narrows the same service's valid commands to State
				// and Done.
				ParentController.State = new WaitForImageState(ParentController);
			}
			else
			{
				StringBuilder builder = new StringBuilder("Initialization of ");
				builder.Append(ParentController.ServiceRequired);
				builder.Append(" service failed:  ");
				builder.Append((String)response.Data);
				
				StatusMessage = builder.ToString();

				Type = ImageControllerStateType.Error;
			}
		}
	}
}
