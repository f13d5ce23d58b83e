using System.Drawing;
using System;
using System.Collections.Generic;
using BELLATIA.Business;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing.IA6Models;
using PdfSharp.Drawing;

namespace BELLATIA.Business.Printing
{
	/// <summary>
	/// Default font state for rendering, Courier New at 12 points.
	/// </summary>
	public class FontStuff
	{
		public string FontFamily = "Courier New";
		public double FontSize = 12;
		public FontStyle FontWeight;
		public FontStyle FontStyle;
	}

	public static class PrintingStuff
	{
		/// <summary>
		/// Always throws rather than logging, so any call aborts rendering of the layout.
		/// </summary>
		public static void LogError(LexedElement sourceElement, String message)
		{
			throw new Exception(string.Format("Element at {0}:{1} that looks like \"{2}\", {3}", sourceElement.Line, sourceElement.Position, sourceElement.OriginalLexedData, message));
		}
	}

	/**
	 * Wrapper class around a piece of text passed around in the
	 * printer language.
	 **/
	public class LexedElement
	{
		public int Position{get;}
		public int Line{get;}
		public string Data{get;set;}
		/// <summary>
		/// Kept unchanged even when Data is rewritten, so error messages show the text as first
		/// read.
		/// </summary>
		public readonly string OriginalLexedData;
		public UOM.UOMTypes SpecifiedUnit { get; set; }

		public LexedElement(int position, int line, string data)
		{
			this.Position = position;
			this.Line = line;
			this.Data = data;
			this.OriginalLexedData = data;
			this.SpecifiedUnit = UOM.UOMTypes.None;
		}
	}

	/**
	 * The base printer tree node; every node in the source tree
	 * extends it.
	 **/
	public class PrinterNode
	{
		public LexedElement SourceElement { get; set; }

		public PrinterNode(LexedElement sourceElement)
		{
			this.SourceElement = sourceElement;
		}
	}

	/**
	 * An image referenced by its number, with its position and size.
	 **/
	public class DynamicImageNode : PrinterNode
	{
		public int ImageNumber;
		public double X, Y, Height, Width;

		public DynamicImageNode(LexedElement sourceElement, int imageNumber, double x, double y, double height, double width) : base(sourceElement)
		{
			this.ImageNumber = imageNumber;
			this.X = x;
			this.Y = y;
			this.Height = height;
			this.Width = width;
		}
	}

	/**
	 * A printable image.
	 **/
	public class ImageNode : PrinterNode
	{
		public string Name;
		public double X, Y, Height, Width;

		public ImageNode(LexedElement sourceElement, string name, double x, double y, double height, double width) : base(sourceElement)
		{
			this.Name = name;
			this.X = x;
			this.Y = y;
			this.Height = height;
			this.Width = width;
		}
	}

	/**
	 * Raw command bytes meant for the printer.
	 **/
	public class RawSerialCommandNode : PrinterNode
	{
		public byte[] Commands;

		public RawSerialCommandNode(LexedElement sourceElement, byte[] commands) : base(sourceElement)
		{
			this.Commands = commands;
		}
	}

	/**
	 * Go to a new line.
	 **/
	public class GoToLineNode : PrinterNode
	{
		public readonly int NumberOfLineToGoTo;

		public GoToLineNode(LexedElement sourceElement, int numberOfLineToGoTo) : base(sourceElement)
		{
			this.NumberOfLineToGoTo = numberOfLineToGoTo;
		}
	}

	/**
	 * Resolves text from the shared printer state.
	 **/
	public class SharedPrinterStuffNode : PrinterNode, ITextOutputNode
	{
		public Func<StaticPrinterState, string> Binding { get; set; }

		public SharedPrinterStuffNode(LexedElement sourceElement, Func<StaticPrinterState, string> binding) : base(sourceElement)
		{
			this.Binding = binding;
		}

		public string Resolve(StaticPrinterState s)
		{
			return Binding(s);
		}
	}

	/**
	 * Takes the next node, resolves its text and stores it in one of the user defined variables.
	 **/
	public class SetUserVarNode : PrinterNode
	{
		readonly int varNumber;

		public SetUserVarNode(LexedElement sourceElement, int varNumber) : base(sourceElement)
		{
			this.varNumber = varNumber;
		}

		/// <summary>
		/// Consumes exactly one node from the queue; it must be a text, ticket or ticket item node.
		/// </summary>
		public void Resolve(StaticPrinterState s, Ticket t, TicketItem ti, Queue<PrinterNode> otherNodes)
		{
			String text = "";
			var other = otherNodes.Dequeue();

			if(other is TextNode)
			{
				var o = (TextNode)other;
				text = o.Text;
			}
			else if(other is TicketNode)
			{
				var o = (TicketNode)other;
				text = o.Resolve(t);
			}
			else if(other is TicketItemNode)
			{
				var o = (TicketItemNode)other;
				text = o.Resolve(t, ti);
			}
			else
			{
				PrintingStuff.LogError(SourceElement, $"Cannot use command of type \"{other.GetType()}\" with the VAR command.");
			}

			double value;
			// A failed parse leaves value at 0, so non-numeric text stores 0 while variable 1
			// still keeps the text.
			double.TryParse(text, out value);

			// Only variables 1 and 2 exist; variable 1 also keeps the raw string.
			if(varNumber == 1)
			{
				s.UserVarString = text;
				s.UserVar1 = value;
			}
			else if(varNumber == 2)
			{
				s.UserVar2 = value;
			}
			else
			{
				PrintingStuff.LogError(SourceElement, $"Unknown user variable number: \"{varNumber}\".");
			}
		}
	}

	/**
	 * Sets the horizontal position on the page for considered output.
	 **/
	public class HorizontalPositionNode : PrinterNode
	{
		public readonly float Hpos;
		public HorizontalPositionNode(LexedElement sourceElement, float hpos)
			: base(sourceElement)
		{
			this.Hpos = hpos;
		}
	}

	/**
	 * Sets the vertical position on the page for considered output.
	 **/
	public class VerticalPositionNode : PrinterNode
	{
		public readonly float Vpos;
		public VerticalPositionNode(LexedElement sourceElement, float vpos)
			: base(sourceElement)
		{
			this.Vpos = vpos;
		}
	}

	/**
	 * Sets the current height of the text in the printer language.
	 **/
	public class FontSizeNode : PrinterNode
	{
		public readonly float Size;

		public FontSizeNode(LexedElement sourceElement, float size)
			: base(sourceElement)
		{
			this.Size = size;
		}
	}

	/**
	 * Sets the font of the current text
	 **/
	public class FontNameNode : PrinterNode
	{
		public readonly string Name;

		public FontNameNode(LexedElement sourceElement, string name)
			: base(sourceElement)
		{
			this.Name = name;
		}
	}

	/**
	 * Sets the weight of the font (Bold or regular)
	 **/
	public class FontWeightNode : PrinterNode
	{
		public readonly FontStyle Weight, WeightAsStyle;
		public readonly XFontStyleEx XWeightAsStyle;

		public FontWeightNode(LexedElement sourceElement, FontStyle weight)
			: base(sourceElement)
		{
			this.Weight = weight;
			// Any style other than Bold, including Italic, becomes Regular.
			if(Weight == FontStyle.Bold)
			{
				this.WeightAsStyle = FontStyle.Bold;
				this.XWeightAsStyle = XFontStyleEx.Bold;
			}
			else
			{
				this.WeightAsStyle = FontStyle.Regular;
				this.XWeightAsStyle = XFontStyleEx.Regular;
			}
		}
	}

	/**
	 * Outputs a flag message if it matches a condition placed on the flag; typically from the
	 * context of the transaction being printed
	 **/
	public class FlagNode : PrinterNode, ITicketItemNode, ITextOutputNode
	{
		public readonly string Message;
		public readonly Func<Ticket, TicketItem, bool> Condition;

		public FlagNode(LexedElement sourceElement, string message, Func<Ticket, TicketItem, bool> condition)
			: base(sourceElement)
		{
			this.Message = message;
			this.Condition = condition;
		}

		/// <summary>
		/// Yields an empty string, never null, when the condition is false.
		/// </summary>
		public string Resolve(Ticket t, TicketItem ti)
		{
			if(Condition(t, ti))
			{
				return Message;
			}
			else
			{
				return "";
			}
		}
	}

	/**
	 * Right justifies the collected text nodes at the given horizontal position.
	 **/
	public class RightJustifyTextNode : PrinterNode
	{
		public List<ITextOutputNode> TextNodes { get; set; }
		public readonly float Hrpos;

		public RightJustifyTextNode(LexedElement sourceElement, float hrpos)
			: base(sourceElement)
		{
			this.Hrpos = hrpos;
			this.TextNodes = new List<ITextOutputNode>();
		}
	}

	/**
	 * Wrapper class for text resolved from the ticket.
	 **/
	public class TicketNode : PrinterNode, ITextOutputNode
	{
		public Func<Ticket, string> Binding { get; set; }

		public TicketNode(LexedElement sourceElement, Func<Ticket, string> binding) : base(sourceElement)
		{
			this.Binding = binding;
		}

		public string Resolve(Ticket ticket)
		{
			return Binding(ticket);
		}
	}

	/**
	 * Wrapper class for the standard IA6 commands.
	 **/
	public class TicketItemNode : PrinterNode, ITicketItemNode, ITextOutputNode
	{
		public bool ShowPrintUnit { get; set; }
		public Func<Ticket, TicketItem, UOM.UOMTypes, string> Binding { get; set; }

		public TicketItemNode(LexedElement sourceElement, Func<Ticket, TicketItem, UOM.UOMTypes, string> binding) : base(sourceElement)
		{
			this.Binding = binding;
		}

		public string Resolve(Ticket ticket, TicketItem ticketItem)
		{
			UOM.UOMTypes printUnit = FindPrintUnit(ticketItem);
			String outputString = this.Binding(ticket, ticketItem, printUnit);
			// A null result is passed through without a unit suffix.
			if(outputString != null && ShowPrintUnit)
				return outputString + StringifiyPrintUnit(SourceElement.Data, printUnit);
			else
				return outputString;
		}

		/// <summary>
		/// Precedence: an explicitly specified unit, then totals with no unit, then the field's own
		/// rules.
		/// </summary>
		public UOM.UOMTypes FindPrintUnit(TicketItem ticketItem)
		{
			// Check for a specified unit first
			if(this.SourceElement.SpecifiedUnit != UOM.UOMTypes.None)
				return this.SourceElement.SpecifiedUnit;

			// Then check for the built in units
			UOM.UOMTypes returnUnit = UOM.UOMTypes.None;
			var data = this.SourceElement.Data;

			// Grand totals get no unit label.
			if(data.Contains("GRAND TOTAL"))
				return returnUnit;

			if(data == "TICKET WEIGHT")
				return ticketItem.Transaction.UOMType;

			if(data.Contains("RATE"))
			{
				// returnUnit is still None here, so rate fields always take the transaction unit.
				if(returnUnit == UOM.UOMTypes.None || ticketItem.Transaction.UOMType == UOM.UOMTypes.Meters || ticketItem.Transaction.UOMType == UOM.UOMTypes.Yards)
				{
					returnUnit = ticketItem.Transaction.UOMType;
					return returnUnit;
				}
			}
			else
			{
				// Length units print as is; every other field shows the base weight unit, since
				// the transaction stores weights in it.
				if(ticketItem.Transaction.UOMType == UOM.UOMTypes.Yards || ticketItem.Transaction.UOMType == UOM.UOMTypes.Meters)
				{
					returnUnit = ticketItem.Transaction.UOMType;
				}
				else if(returnUnit == UOM.UOMTypes.None)
				{
					returnUnit = ticketItem.Transaction.BaseUOMType;
				}
			}
			return returnUnit;
		}

		private static String StringifiyPrintUnit(string rawDatabaseField, UOM.UOMTypes printUnit)
		{
			// Indexes the unit table by enum value, so the table order must match the enum.
			var printUnitString = " " + UOM.Units[(int)printUnit].Abbreviation;
			if(UOM.IsAWeight(printUnit))
			{
				// Converted weight fields print the Net1 or Net2 description instead of an
				// abbreviation; WEIGHT2 wins if both appear.
				if(rawDatabaseField.Contains("CONV WEIGHT1"))
					printUnitString = " " + UOM.Units[(int)UOM.UOMTypes.Net1].Description;

				if(rawDatabaseField.Contains("CONV WEIGHT2"))
					printUnitString = " " + UOM.Units[(int)UOM.UOMTypes.Net2].Description;
			}
			return printUnitString;
		}
	}

	/**
	 * See the WHEN node; makes the lang. conditional, holding the nodes to
	 * output when the condition is true and when it is false.
	 **/
	public class ConditionNode : PrinterNode
	{
		/// <summary>
		/// Both node lists start null and must be assigned before use.
		/// </summary>
		public readonly Func<StaticPrinterState, bool> Condition;

		public List<PrinterNode> NodesIfTrue { get; set; }
		public List<PrinterNode> NodesIfFalse { get; set; }

		public ConditionNode(LexedElement sourceElement, Func<StaticPrinterState, bool> condition) : base(sourceElement)
		{
			this.Condition = condition;
		}
	}

	public class EndNode : PrinterNode
	{
		public EndNode(LexedElement sourceElement) : base(sourceElement) { }
	}

	public class PrinterFormat
	{
		/// <summary>
		/// Three sections all start empty, never null.
		/// </summary>
		public List<PrinterNode> Header { get; set; } = new List<PrinterNode>();
		public List<PrinterNode> Body { get; set; } = new List<PrinterNode>();
		public List<PrinterNode> Footer { get; set; } = new List<PrinterNode>();
	}
}
