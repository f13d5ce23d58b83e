/*
 * Checks how command and response labels are parsed and formatted back to text, without a running
 * server except in the last test. A command name keeps only its first letter upper case, as in
 * "sTATE" to "State". A response's type comes from the text before the first comma. The last test
 * shows that a SignatureController clears old replies when it is built. It also shows that an ACK
 * whose body is "no queues" puts the controller in Error.
 */
using System;
using System.Linq;
using System.Messaging;

using BELLATIA.Interact.Business.Services.Controllers.ImageCapture;
using Xunit;

namespace BELLATIA.Interact.Business.Services.Tests
{
	public class MessageTests
	{
		[Fact]
		public void ACommandIsParsedWithItsCaseSetAndFormattedBack()
		{
			var command = new ImageCommandMessage("sTATE,Weighing,A_12_1");
			Assert.Equal("State", command.Command);
			Assert.Equal(new[] { "Weighing", "A_12_1" }, new[] { command.Arguements[0], command.Arguements[1] });
			Assert.Equal("State,Weighing,A_12_1", command.ToString());

			// A command with no name and no arguments formats as an empty string. Arguments are
			// joined after the name with commas.
			var empty = new ImageCommandMessage();
			Assert.Equal(string.Empty, empty.ToString());
			empty.Command = "DONE";
			empty.Arguements.Add("ImageCapture");
			Assert.Equal("Done,ImageCapture", empty.ToString());
		}

		[Theory]
		[InlineData("ACK,Request,ImageCapture,A", ImageResponseType.FinalAcknowledgement)]
		[InlineData("acj,Request", ImageResponseType.PreAcknowledgement)]
		[InlineData("NAK,Request", ImageResponseType.NoAcknowledgement)]
		[InlineData("ack", ImageResponseType.Unknown)]
		[InlineData("WHAT,Request", ImageResponseType.Unknown)]
		public void AResponseTypeComesFromTheTextBeforeTheFirstComma(string label, ImageResponseType expected)
		{
			Assert.Equal(expected, ImageResponseMessage.ExtractReponseType(label));
		}

		[Fact]
		public void AResponseKeepsItsOriginalCommand()
		{
			var response = new ImageResponseMessage("ACK,State,Weighing,A_1_12_1", new byte[] { 1 });
			Assert.Equal(ImageResponseType.FinalAcknowledgement, response.Type);
			Assert.Equal("State", response.OriginalCommand.Command);
			Assert.Equal("A_1_12_1", response.OriginalCommand.Arguements[1]);
			// A label made of the type alone leaves an empty original command.
			Assert.Equal(string.Empty, ImageResponseMessage.ExtractCommand("ACK").ToString());
		}

		[Fact]
		public void StaleRepliesAreClearedAndAnAcknowledgementWithoutQueuesIsAnError()
		{
			TestSetup.Ensure();
			// No server runs in this class, so the queues are created here if they do not exist
			// yet.
			var commands = MessageQueue.Exists(TestSetup.CommandQueue) ? new MessageQueue(TestSetup.CommandQueue) : MessageQueue.Create(TestSetup.CommandQueue);
			var replies = MessageQueue.Exists(TestSetup.ResponseQueue) ? new MessageQueue(TestSetup.ResponseQueue) : MessageQueue.Create(TestSetup.ResponseQueue);
			replies.Formatter = new ActiveXMessageFormatter();
			replies.Send("stale one", "ACK,Request,SignatureCapture,A");
			replies.Send("stale two", "ACK,Request,SignatureCapture,A");

			var logger = new ListLogger();
			using (var controller = new SignatureController(logger))
			{
				// Each of the two old replies is removed and logged once while the controller is
				// being constructed.
				Assert.Equal(2, logger.Lines.Count(l => l.StartsWith("Removing stale message")));
				replies.Send("no queues", "ACK,Request,SignatureCapture,A");
				Assert.True(TestSetup.WaitFor(() => controller.State.Type == ImageControllerStateType.Error, 10));
				// The text after the two spaces is the body of the reply, "no queues".
				Assert.Equal("Request for SignatureCapture service failed:  no queues", controller.State.StatusMessage);
			}
			// The requests the controller sent are received and discarded, so they do not stay in
			// the shared command queue.
			foreach (var request in commands.GetAllMessages())
			{
				commands.ReceiveById(request.Id, TimeSpan.FromSeconds(1));
			}
		}
	}
}
