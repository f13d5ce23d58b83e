/*
 * Asks the image service for a service over a pair of configured message queues, then reads the
 * service's reply to choose the controller's next state. The constructor gives the parent a new
 * message service that accepts only "Request" commands and attaches the parent to it. SendRequest
 * sends "Request,<service>,<site>", and ProcessResponse reads the service's LastResponse. A reply
 * moves the controller to an initialization state or marks this state as Error.
 * ImageResponseMessage splits a reply string at its first comma: the prefix gives the response
 * type and the rest becomes the original command.
 */
namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
    using System.Security.Permissions;

    using System.Runtime.InteropServices;
    using System;
    using System.Text;

    using BELLATIA.Interact.Framework.Configuration;


    /// <summary>
    /// Requests the image service and waits for its response.
    /// </summary>
    [ComVisible(false)]
    public class WaitForServiceState : AbstractImageControllerState
    {
        public WaitForServiceState(AbstractImageController parent)
            : base(parent)
        {
            InteractConfiguration config = InteractConfiguration.GetInstance();
            Type = ImageControllerStateType.Service;
            StatusMessage = "Requesting service.";
            // The parent's MessageService is replaced for each new state. The response queue is
            // passed before the command queue.
            parent.MessageService = new ImageMessageService(config.ImageControlResponseQueue,
                config.ImageControlCommandQueue, parent);
            parent.MessageService.Logger = base.ParentController.Logger;
            // Clearing first leaves "Request" as the only valid command.
            parent.MessageService.ValidCommands.Clear();
            parent.MessageService.ValidCommands.Add("Request");
            parent.MessageService.Attach(parent);
        }

        protected override void SendRequest()
        {
            InteractConfiguration config = InteractConfiguration.GetInstance();
            // For example, ServiceRequired "Sig" and site "S1" give "Request,Sig,S1".
            StringBuilder message = new StringBuilder("Request,");
            message.Append(ParentController.ServiceRequired);
            message.Append(",");
            message.Append(config.Site);
            ParentController.MessageService.SendCommand(new ImageCommandMessage(message.ToString()));
        }

        //ok - got a response.

        public override void ProcessResponse()
        {
            ImageResponseMessage response = ParentController.MessageService.LastResponse;
            if (response.Type == ImageResponseType.FinalAcknowledgement
                || response.Type == ImageResponseType.PreAcknowledgement)
            {
                // The service is disposed on an acknowledgement of either kind, whether or not the
                // parse below succeeds.
                ParentController.MessageService.Dispose();

                char[] delim = { '=', ',' };
                // Data must be a string, or the cast throws. Splitting on both '=' and ',' turns
                // "Request=Sig,Response=Q1" into ["Request","Sig","Response","Q1"].
                string[] parts = ((string)response.Data).Split(delim);
                // Any acknowledgement that does not split into exactly these four parts puts this
                // state into Error, since the disposed service can't take another reply.
                if (parts.Length == 4 && parts[0].Trim() == "Request"
                    && parts[2].Trim() == "Response")
                {
                    // The arguments go in the order parts[3], then parts[1], and the new state
                    // starts waiting at once.
                    ParentController.State = new WaitForInitializationState(ParentController, parts[3], parts[1]);
                    ParentController.State.Wait();

                }
                else
                {
                    StatusMessage = "Request for " + ParentController.ServiceRequired + " service failed:  " + (string)response.Data;
                    this.Type = ImageControllerStateType.Error;
                }
            }
            else
            {
                // Reached for NAK and for Unknown replies.
                StringBuilder message = new StringBuilder("Request for ");
                message.Append(ParentController.ServiceRequired);
                message.Append(" service failed:  ");
                message.Append((string)response.Data);
                StatusMessage = message.ToString();
                this.Type = ImageControllerStateType.Error;
            }

        }


    }
    /// <summary>
    /// Holds the results of a response from the ImageMessageService.
    /// </summary>
    [ComVisible(false)]
    public class ImageResponseMessage
    {
        private ImageResponseType m_type;
        public ImageResponseType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private object m_data;
        public object Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        private ImageCommandMessage m_originalCommand;
        public ImageCommandMessage OriginalCommand
        {
            get { return m_originalCommand; }
            set {m_originalCommand = value;}
        }
        public ImageResponseMessage():base()
        {
            // An instance built without a reply string is Unknown, with no data and no command.
            Type = ImageResponseType.Unknown;
            Data = null;
            OriginalCommand = null;
        }
        public ImageResponseMessage(string responseString, object data):this()
        {
            Type = ExtractReponseType(responseString);
            OriginalCommand = ExtractCommand(responseString);
            Data = data;
        }
        /// <summary>
        /// "ack,Request" has its prefix upper-cased and maps to FinalAcknowledgement. A string with
        /// no comma is compared as it stands, so "ACK" matches but "ack" gives Unknown. A null
        /// string throws.
        /// </summary>
        public static ImageResponseType ExtractReponseType(string responseString)
        {
            //ACK,[original command]
            //NAK,[original command]
            int index = responseString.IndexOf(',');
            string responseStr = responseString;
            if (index >= 0)
                responseStr = responseString.Substring(0, index).ToUpper();
            switch(responseStr)
            {
                case "ACK": return ImageResponseType.FinalAcknowledgement;
                // ProcessResponse treats an "ACJ" reply the same as "ACK".
                case "ACJ": return ImageResponseType.PreAcknowledgement;
                case "NAK": return ImageResponseType.NoAcknowledgement;
                default:
                    return ImageResponseType.Unknown;
            }
        }
        public static ImageCommandMessage ExtractCommand(string responseString)
        {
            // "NAK,Request,Sig" gives the command "Request,Sig". With no comma, the command text
            // is empty.
            int index = responseString.IndexOf(',');
            string commandStr = string.Empty;
            if (index >= 0)
                commandStr = responseString.Substring(index + 1, responseString.Length - index - 1);
            return new ImageCommandMessage(commandStr);
        }


    }

    /// <summary>
    /// Enumerates the states of the image controller.
    /// </summary>
    [ComVisible(false)]
    public enum ImageControllerStateType
    {
        /// <summary>
        /// The constructor sets Service. ProcessResponse sets Error when a request fails.
        /// </summary>
        Service,
        Initialization,
        Image,
        Configuration,
        Error,
        ExceptionThrown,
        Pending
    }

    /// <summary>
    /// Enumerates the possibilities of response types from the image service.
    /// </summary>
    [ComVisible(false)]
    public enum ImageResponseType
    {
        Unknown,
        FinalAcknowledgement,
        PreAcknowledgement,
        NoAcknowledgement
    }

    /// <summary>
    /// Implements a standard EventHandler for events raised by the ImageMessageService
    /// </summary>
    [ComVisible(false)]
    public delegate void ReceivedResponseEventHandler(ImageMessageService ims, EventArgs args);
}
