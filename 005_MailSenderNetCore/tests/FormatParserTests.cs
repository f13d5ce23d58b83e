/*
 * Tests that FormatParser turns format text into header, body and footer node lists, and that a
 * bad element raises an Exception whose message gives its line, position and text. Each test
 * instance gets settings from a freshly reset test database, and Parse passes them to the parser.
 * Error requires the failure to be of type Exception itself and returns its message.
 */
using System;
using System.Drawing;
using System.Linq;
using BELLATIA.Business.Printing;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing;
using Xunit;

namespace MailSender.Tests
{
	public class FormatParserTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so Database.Reset reloads the ticket data
		/// before every test in this class.
		/// </summary>
		private readonly PrintingINIPrefs prefs = PrintingINIPrefs.LoadFromInteractSettings(Database.Reset());

		private PrinterFormat Parse(string format)
		{
			return FormatParser.Parse(format, prefs);
		}

		private string Error(string format)
		{
			// Assert.Throws matches the exact type, so a parser error thrown as a subclass of
			// Exception would fail these tests.
			return Assert.Throws<Exception>(() => Parse(format)).Message;
		}

		[Fact]
		public void SectionsAndCommandsBecomeTheirNodes()
		{
			// Elements before any section marker go to Header. RAW keeps its numbers as bytes.
			// IMAGE takes a name, then X, Y, Height and Width. PICTURE takes the picture number
			// first. FLAG "MIN" MIN CHARGE reads the two-word flag as one, so Footer has 2 nodes.
			var format = Parse("X 1.5 Y 2 LINE 3 SIZE 10 FONT \"Arial\" BOLD REGULAR RAW 27 64\n[BODY]\n\"text with spaces\" IMAGE \"logo.png\" 1 2 3 4 PICTURE 2 1 2 3 4\n[FOOTER]\nFLAG \"VOID\" VOID FLAG \"MIN\" MIN CHARGE");

			Assert.Equal(new[] { typeof(HorizontalPositionNode), typeof(VerticalPositionNode), typeof(GoToLineNode), typeof(FontSizeNode), typeof(FontNameNode), typeof(FontWeightNode), typeof(FontWeightNode), typeof(RawSerialCommandNode) },
				format.Header.Select(n => n.GetType()));
			Assert.Equal(1.5f, ((HorizontalPositionNode)format.Header[0]).Hpos);
			Assert.Equal(3, ((GoToLineNode)format.Header[2]).NumberOfLineToGoTo);
			Assert.Equal("Arial", ((FontNameNode)format.Header[4]).Name);
			Assert.Equal(FontStyle.Bold, ((FontWeightNode)format.Header[5]).WeightAsStyle);
			Assert.Equal(new byte[] { 27, 64 }, ((RawSerialCommandNode)format.Header[7]).Commands);

			Assert.Equal("text with spaces", ((TextNode)format.Body[0]).Text);
			// The text starts in column 1, and its position is the column after the opening quote.
			// The line counts the [BODY] marker line, so the body's first line is 3.
			Assert.Equal(2, format.Body[0].SourceElement.Position);
			Assert.Equal(3, format.Body[0].SourceElement.Line);
			var image = (ImageNode)format.Body[1];
			Assert.Equal(("logo.png", 1d, 2d, 3d, 4d), (image.Name, image.X, image.Y, image.Height, image.Width));
			Assert.Equal(2, ((DynamicImageNode)format.Body[2]).ImageNumber);
			Assert.Equal(2, format.Footer.Count);
			Assert.All(format.Footer, n => Assert.IsType<FlagNode>(n));
		}

		[Fact]
		public void FieldsKnowTheirUnitAndTheirKind()
		{
			// ":U" only turns on ShowPrintUnit. ":kg" sets the unit and turns it on too. Data
			// drops the suffix and OriginalLexedData keeps it. Lower case "net weight" still
			// parses as a field. <Gate> is accepted as a field, and the settings name Gate as a
			// note title.
			var format = Parse("<TICKET WEIGHT:U> <NET WEIGHT:kg> <net weight> <PAGE> <TICKET> <PRODUCT DESCRIPTION> <TRUCK NUMBER> <Gate>");
			var nodes = format.Header;

			var withUnit = (TicketItemNode)nodes[0];
			Assert.True(withUnit.ShowPrintUnit);
			Assert.Equal("TICKET WEIGHT", withUnit.SourceElement.Data);
			var inKilograms = (TicketItemNode)nodes[1];
			Assert.Equal(UOM.UOMTypes.Kilograms, inKilograms.SourceElement.SpecifiedUnit);
			Assert.Equal("NET WEIGHT", inKilograms.SourceElement.Data);
			Assert.Equal("NET WEIGHT:kg", inKilograms.SourceElement.OriginalLexedData);
			Assert.True(inKilograms.ShowPrintUnit);
			Assert.False(((TicketItemNode)nodes[2]).ShowPrintUnit);
			Assert.IsType<SharedPrinterStuffNode>(nodes[3]);
			Assert.IsType<TicketNode>(nodes[4]);
			Assert.All(nodes.Skip(5), n => Assert.IsType<TicketItemNode>(n));
		}

		[Fact]
		public void WhenElseRightAndVarGatherTheirNodes()
		{
			// The value after VAR parses as its own node, which follows the SetUserVarNode. When
			// printing, SetUserVarNode receives the node queue and takes that value from it.
			var format = Parse("VAR 1 \"12\" VAR 2 <TICKET NUMBER>\nWHEN VAR1 > 10 \"big\" ELSE \"small\" <PAGE> END\nWHEN VARSTRING = \"12\" \"same\" END RIGHT 7.5 \"a\" <CHARGE> END\nWHEN VAR1 < 400 \"small\" ELSE \"big\" END WHEN VARSTRING <>\n\"12\" \"differs\" END");
			var nodes = format.Header;

			Assert.IsType<SetUserVarNode>(nodes[0]);
			Assert.IsType<TextNode>(nodes[1]);
			Assert.IsType<SetUserVarNode>(nodes[2]);
			Assert.IsType<TicketItemNode>(nodes[3]);

			// The true branch holds "big". The ELSE branch holds "small" and <PAGE>. The test is a
			// strict >: 12 passes and 10 fails.
			var when = (ConditionNode)nodes[4];
			Assert.Single(when.NodesIfTrue);
			Assert.Equal(2, when.NodesIfFalse.Count);
			var state = new StaticPrinterState { UserVar1 = 12, UserVarString = "12" };
			Assert.True(when.Condition(state));
			state.UserVar1 = 10;
			Assert.False(when.Condition(state));
			// A WHEN with no ELSE gets an empty NodesIfFalse list, not null.
			Assert.True(((ConditionNode)nodes[5]).Condition(state));
			Assert.Empty(((ConditionNode)nodes[5]).NodesIfFalse);

			// Hrpos 7.5 is the right edge in inches, and RIGHT gathers the two text nodes before
			// END.
			var right = (RightJustifyTextNode)nodes[6];
			Assert.Equal(7.5f, right.Hrpos);
			Assert.Equal(2, right.TextNodes.Count);

			// A < or <> alone is an operator, at the end of a line too.
			Assert.True(((ConditionNode)nodes[7]).Condition(state));
			// The <> ends its line and "12" is on the next line. The test is false while VARSTRING
			// is "12" and true once it is "13".
			Assert.False(((ConditionNode)nodes[8]).Condition(state));
			state.UserVarString = "13";
			Assert.True(((ConditionNode)nodes[8]).Condition(state));
		}

		/// <summary>
		/// Errors on an unclosed WHEN or RIGHT are reported at the opening keyword. A field's
		/// position is the column after its "&lt;", as 2:4 shows.
		/// </summary>
		[Theory]
		[InlineData("\"ok\"\n  <NO SUCH FIELD>", "Element at 2:4 that looks like \"NO SUCH FIELD\", is not a field.")]
		[InlineData("WHEN VAR1 = 1 \"x\"", "Element at 1:1 that looks like \"WHEN\", WHEN has no END.")]
		[InlineData("RIGHT 2 \"x\"", "Element at 1:1 that looks like \"RIGHT\", RIGHT has no END.")]
		[InlineData("\"x\" END", "Element at 1:5 that looks like \"END\", END closes nothing.")]
		[InlineData("BLINK", "Element at 1:1 that looks like \"BLINK\", is not a command.")]
		[InlineData("X left", "Element at 1:3 that looks like \"left\", is not a number for X.")]
		[InlineData("<WEIGHT IN:furlong>", "Element at 1:2 that looks like \"WEIGHT IN:furlong\", \"furlong\" is not U or a unit.")]
		[InlineData("WHEN VAR3 = 1 END", "Element at 1:6 that looks like \"VAR3\", is not VAR1, VAR2 or VARSTRING.")]
		[InlineData("VAR 3 \"x\"", "Element at 1:1 that looks like \"VAR\", Unknown user variable number: \"3\".")]
		[InlineData("FLAG \"x\" LATE", "Element at 1:10 that looks like \"LATE\", is not a flag: REPRINT, EDITED, VOID, MIN CHARGE, OVERWEIGHT or CASH.")]
		[InlineData("\"open", "Element at 1:1 that looks like \"\"open\", has no closing quote.")]
		[InlineData("RIGHT 2 X 1 END", "Element at 1:9 that looks like \"X\", only text and fields can be right justified.")]
		public void ABadElementIsReportedWithItsLineAndPosition(string format, string message)
		{
			Assert.Equal(message, Error(format));
		}
	}
}
