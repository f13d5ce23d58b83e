using System;

namespace BELLATIA.Business.Printing
{
	/// <summary>
	/// A node that prints text at the current position: text, ticket, ticket item, printer state
	/// and flag nodes, which RIGHT gathers.
	/// </summary>
	public interface ITextOutputNode
	{
	}

	/// <summary>
	/// A node whose text comes from the ticket item being printed.
	/// </summary>
	public interface ITicketItemNode
	{
		string Resolve(Ticket ticket, TicketItem ticketItem);
	}

	/// <summary>
	/// What the printer keeps while it prints one ticket: the page, the print date and the user
	/// variables that VAR sets and WHEN tests.
	/// </summary>
	public class StaticPrinterState
	{
		public int Page { get; set; } = 1;
		public DateTime PrintDate { get; set; } = DateTime.Now;
		public double UserVar1 { get; set; }
		public double UserVar2 { get; set; }
		public string UserVarString { get; set; } = "";
	}
}
