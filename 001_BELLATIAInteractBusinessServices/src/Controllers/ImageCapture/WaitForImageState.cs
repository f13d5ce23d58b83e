using System;
using System.Text;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// wait for Image Server to send an image
	/// </summary>
	[ComVisible(false)]
	public class WaitForImageState : AbstractImageControllerState
	{
		/// <summary>
		/// The lock only serializes calls on this state instance.
		/// </summary>
		private object _lockObject = new object();

		public WaitForImageState(AbstractImageController parent) : base(parent)
		{
			StatusMessage = "Initialization succeeded ... ready to receive images.";
			Type = ImageControllerStateType.Image;

			// Once initialized, only State and Done commands are accepted.
			parent.MessageService.ValidCommands.Clear();
			parent.MessageService.ValidCommands.Add("State");
			parent.MessageService.ValidCommands.Add("Done");
		}

		/// <summary>
		/// There is nothing to do here
		/// </summary>
		protected override void SendRequest()
		{
		}

		public override void ProcessResponse()
		{
			// critical section
			lock(_lockObject)
			{
				// Request image save in the state controller subclass
				ImageResponseMessage response = ParentController.MessageService.LastResponse;

				// Also handles failed requests for service (bad controller type or site identifier)
				if(response.Type == ImageResponseType.FinalAcknowledgement || response.Type == ImageResponseType.PreAcknowledgement)
				{
					try
					{
						ParentController.SaveImage();
						StatusMessage = "Successfully received image.";
						Type = ImageControllerStateType.Image;
					}
					catch(Exception e)
					{
						StringBuilder builder = new StringBuilder("Attempt to save ");
						builder.Append(ParentController.ServiceRequired);
						builder.Append(" image failed:  ");
						builder.Append(e.Message);

						StatusMessage = builder.ToString();

						Type = ImageControllerStateType.Error;
					}
				}
				else
				{
					StringBuilder builder = new StringBuilder("Retrieval of  ");
					builder.Append(ParentController.ServiceRequired);
					builder.Append(" image failed:  ");
					builder.Append((String)response.Data);
					
					StatusMessage = builder.ToString();

					Type = ImageControllerStateType.Error;
				}
			}
		}
	}
}
