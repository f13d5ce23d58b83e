/*
 * Compiles ticket format text in two stages. Parse lexes each line into Word, Text and Field
 * elements and collects them until a [HEADER], [BODY] or [FOOTER] line, then hands them to
 * ParseNodes as one queue for the current section. ParseNodes takes commands off that shared
 * queue, pulls their arguments with Number, Text, Condition and FlagCondition, and calls itself
 * for RIGHT and WHEN blocks, which return on END or ELSE. Fields become nodes holding lambdas, so
 * ticket values are read only at print time. Problems go to PrintingStuff.LogError with the
 * element's column and line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing;

namespace BELLATIA.Business.Printing
{
	/**
	 * Turns the text of a ticket format into a PrinterFormat: its lines split into elements
	 * ("text", <FIELD> and bare words), and the elements into printer nodes. The language is
	 * written down in the README.
	 **/
	public static class FormatParser
	{
		/// <summary>
		/// Word covers commands, numbers, operators and flag names; Text is a quoted string; Field
		/// is a name in angle brackets.
		/// </summary>
		private enum ElementKind { Word, Text, Field }

		private class Element
		{
			public ElementKind Kind;
			public LexedElement Lexed;
		}

		/// <summary>
		/// Numbers are parsed and printed in the invariant culture, so 1.5 reads the same whatever
		/// the machine's locale.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		public static PrinterFormat Parse(string formatData, PrintingINIPrefs prefs)
		{
			var format = new PrinterFormat();
			// Elements before the first section line belong to the header.
			var section = format.Header;
			var elements = new List<Element>();
			// Normalising CRLF first keeps a trailing carriage return out of the last word or text
			// on each line.
			var lines = formatData.Replace("\r\n", "\n").Split('\n');

			for(int i = 0; i < lines.Length; i++)
			{
				// A section line must hold only its marker, in any case and with any surrounding
				// spaces.
				var trimmed = lines[i].Trim().ToUpperInvariant();
				if(trimmed == "[HEADER]" || trimmed == "[BODY]" || trimmed == "[FOOTER]")
				{
					// The queue is parsed per section, so a block cannot span sections: a WHEN
					// opened in the header runs out of elements and reports a missing END, and the
					// END in the body then closes nothing.
					ParseNodes(new Queue<Element>(elements), section, prefs, null);
					elements.Clear();
					section = trimmed == "[HEADER]" ? format.Header : trimmed == "[BODY]" ? format.Body : format.Footer;
					continue;
				}
				elements.AddRange(Lex(lines[i], i + 1));
			}
			ParseNodes(new Queue<Element>(elements), section, prefs, null);
			return format;
		}

		/// <summary>
		/// Splits a line at spaces; "..." is one text element without its quotes and &lt;...&gt; one
		/// field element, either of which may hold spaces.
		/// </summary>
		private static IEnumerable<Element> Lex(string line, int lineNumber)
		{
			int position = 0;
			while(position < line.Length)
			{
				if(char.IsWhiteSpace(line[position]))
				{
					position++;
					continue;
				}
				// end first marks the run of non-space characters; a word uses it as is, and it is
				// also what spots a lone < or <>.
				int start = position;
				int end = position;
				while(end < line.Length && !char.IsWhiteSpace(line[end]))
					end++;
				// A < or <> standing alone as a word is a WHEN operator, not a field.
				var word = line.Substring(start, end - start);
				var kind = line[position] == '"' ? ElementKind.Text : line[position] == '<' && word != "<" && word != "<>" ? ElementKind.Field : ElementKind.Word;
				if(kind == ElementKind.Word)
					position = end;
				else
				{
					// For text and fields, the end is searched again from just past the opening
					// character, so spaces inside are kept: in X 10 "Hi there" the quote is at
					// index 5, start becomes 6, end is 14, and the text is Hi there at column 7.
					end = line.IndexOf(kind == ElementKind.Text ? '"' : '>', position + 1);
					if(end < 0)
						PrintingStuff.LogError(new LexedElement(start + 1, lineNumber, line.Substring(start)), "has no closing " + (kind == ElementKind.Text ? "quote." : "'>'."));
					start++;
					position = end + 1;
				}
				yield return new Element { Kind = kind, Lexed = new LexedElement(start + 1, lineNumber, line.Substring(start, end - start)) };
			}
		}

		/// <summary>
		/// Parses elements into nodes until the queue is empty, or, inside a RIGHT or WHEN block,
		/// until its END (or ELSE), which is returned.
		/// </summary>
		private static string ParseNodes(Queue<Element> elements, List<PrinterNode> nodes, PrintingINIPrefs prefs, Element block)
		{
			// block is the RIGHT or WHEN element that opened this call, or null at section level;
			// nested calls take from the same queue, so what a block consumes is gone for its
			// caller.
			while(elements.Count > 0)
			{
				var element = elements.Dequeue();
				var lexed = element.Lexed;
				if(element.Kind == ElementKind.Text)
				{
					// Text and fields need no command and become output nodes as they stand; only
					// Word elements are read as commands.
					nodes.Add(new TextNode(lexed, lexed.Data));
					continue;
				}
				if(element.Kind == ElementKind.Field)
				{
					nodes.Add(ParseField(lexed, prefs));
					continue;
				}

				var word = lexed.Data.ToUpperInvariant();
				switch(word)
				{
					case "X":
						nodes.Add(new HorizontalPositionNode(lexed, (float)Number(elements, lexed)));
						break;
					case "Y":
						nodes.Add(new VerticalPositionNode(lexed, (float)Number(elements, lexed)));
						break;
					case "LINE":
						nodes.Add(new GoToLineNode(lexed, (int)Number(elements, lexed)));
						break;
					case "SIZE":
						nodes.Add(new FontSizeNode(lexed, (float)Number(elements, lexed)));
						break;
					case "FONT":
						nodes.Add(new FontNameNode(lexed, Text(elements, lexed)));
						break;
					case "BOLD":
						nodes.Add(new FontWeightNode(lexed, FontStyle.Bold));
						break;
					case "REGULAR":
						nodes.Add(new FontWeightNode(lexed, FontStyle.Regular));
						break;
					case "RIGHT":
						var right = new RightJustifyTextNode(lexed, (float)Number(elements, lexed));
						var gathered = new List<PrinterNode>();
						// Everything up to the matching END is gathered and then checked; an ELSE
						// or the end of the section also stops the gathering and is reported as a
						// missing END.
						if(ParseNodes(elements, gathered, prefs, element) != "END")
							PrintingStuff.LogError(lexed, "RIGHT has no END.");
						foreach(var node in gathered)
						{
							if(!(node is ITextOutputNode))
								PrintingStuff.LogError(node.SourceElement, "only text and fields can be right justified.");
							right.TextNodes.Add((ITextOutputNode)node);
						}
						nodes.Add(right);
						break;
					case "WHEN":
						// WHEN VAR1 > 10 "big" ELSE "small" END fills NodesIfTrue with big; the
						// ELSE return then switches to NodesIfFalse, which must be closed by END.
						var condition = new ConditionNode(lexed, Condition(elements, lexed)) { NodesIfTrue = new List<PrinterNode>(), NodesIfFalse = new List<PrinterNode>() };
						var closedBy = ParseNodes(elements, condition.NodesIfTrue, prefs, element);
						if(closedBy == "ELSE")
							closedBy = ParseNodes(elements, condition.NodesIfFalse, prefs, element);
						if(closedBy != "END")
							PrintingStuff.LogError(lexed, "WHEN has no END.");
						nodes.Add(condition);
						break;
					case "ELSE":
						// ELSE is returned even where it is reported, so the enclosing block stops
						// there; inside RIGHT this also brings the RIGHT has no END report.
						if(block == null || block.Lexed.Data.ToUpperInvariant() != "WHEN")
							PrintingStuff.LogError(lexed, "ELSE outside a WHEN.");
						return word;
					case "END":
						if(block == null)
							PrintingStuff.LogError(lexed, "END closes nothing.");
						// Returning ends this call, so at section level any elements after a stray
						// END are not parsed.
						return word;
					case "VAR":
						var varNumber = (int)Number(elements, lexed);
						if(varNumber != 1 && varNumber != 2)
							PrintingStuff.LogError(lexed, $"Unknown user variable number: \"{varNumber}\".");
						// The value must be a text or a field: VAR 1 <NET WEIGHT> adds the
						// SetUserVarNode and then the field node right after it, parsed from a
						// one-element queue so nothing else is taken.
						if(elements.Count == 0 || elements.Peek().Kind == ElementKind.Word)
							PrintingStuff.LogError(lexed, "VAR needs a text or field after its number.");
						nodes.Add(new SetUserVarNode(lexed, varNumber));
						ParseNodes(new Queue<Element>(new[] { elements.Dequeue() }), nodes, prefs, null);
						break;
					case "FLAG":
						// FLAG takes its message before the flag name, as in FLAG "Reprinted"
						// REPRINT.
						var message = Text(elements, lexed);
						nodes.Add(new FlagNode(lexed, message, FlagCondition(elements, lexed)));
						break;
					case "IMAGE":
						var name = Text(elements, lexed);
						// C# evaluates arguments left to right, so the four numbers are taken in
						// the order they are written.
						nodes.Add(new ImageNode(lexed, name, Number(elements, lexed), Number(elements, lexed), Number(elements, lexed), Number(elements, lexed)));
						break;
					case "PICTURE":
						nodes.Add(new DynamicImageNode(lexed, (int)Number(elements, lexed), Number(elements, lexed), Number(elements, lexed), Number(elements, lexed), Number(elements, lexed)));
						break;
					case "RAW":
						var bytes = new List<byte>();
						// RAW takes byte values 0 to 255 from its own line only and stops at the
						// first word that isn't one: RAW 27 64 ends before a command on the next
						// line, and a 256 is left to be reported as not a command.
						while(elements.Count > 0 && elements.Peek().Kind == ElementKind.Word && elements.Peek().Lexed.Line == lexed.Line && byte.TryParse(elements.Peek().Lexed.Data, out byte value))
						{
							elements.Dequeue();
							bytes.Add(value);
						}
						nodes.Add(new RawSerialCommandNode(lexed, bytes.ToArray()));
						break;
					default:
						PrintingStuff.LogError(lexed, "is not a command.");
						break;
				}
			}
			// null means the queue ran out without an END or ELSE.
			return null;
		}

		private static Element Next(Queue<Element> elements, LexedElement command, string what)
		{
			// A missing argument is reported against the command, naming what it needed.
			if(elements.Count == 0)
				PrintingStuff.LogError(command, $"{command.Data} needs {what}.");
			return elements.Dequeue();
		}

		private static double Number(Queue<Element> elements, LexedElement command)
		{
			var element = Next(elements, command, "a number");
			double value = 0;
			// A text, a field or an unparsable word is reported, and value keeps 0 when TryParse
			// fails.
			if(element.Kind != ElementKind.Word || !double.TryParse(element.Lexed.Data, NumberStyles.Float, Invariant, out value))
				PrintingStuff.LogError(element.Lexed, $"is not a number for {command.Data}.");
			return value;
		}

		private static string Text(Queue<Element> elements, LexedElement command)
		{
			var element = Next(elements, command, "a \"text\"");
			if(element.Kind != ElementKind.Text)
				PrintingStuff.LogError(element.Lexed, $"is not a \"text\" for {command.Data}.");
			return element.Lexed.Data;
		}

		/// <summary>
		/// VAR1, VAR2 or VARSTRING, then = &lt;&gt; &lt; or &gt;, then a number or "text".
		/// </summary>
		private static Func<StaticPrinterState, bool> Condition(Queue<Element> elements, LexedElement command)
		{
			// All three parts are taken from the queue before any of them is checked.
			var variable = Next(elements, command, "a variable").Lexed;
			var op = Next(elements, command, "an operator").Lexed.Data;
			var operand = Next(elements, command, "a value");
			if(op != "=" && op != "<>" && op != "<" && op != ">")
				PrintingStuff.LogError(command, $"\"{op}\" is not one of = <> < >.");
			// The operator becomes a test on the sign of a comparison; an operator other than the
			// four falls to the > branch after it is reported.
			Func<int, bool> test = c => op == "=" ? c == 0 : op == "<>" ? c != 0 : op == "<" ? c < 0 : c > 0;

			switch(variable.Data.ToUpperInvariant())
			{
				case "VARSTRING":
					// VARSTRING compares ordinally, reading a null variable as empty text; the
					// operand may be quoted or a bare word.
					return s => test(string.CompareOrdinal(s.UserVarString ?? "", operand.Lexed.Data));
				case "VAR1":
				case "VAR2":
					if(operand.Kind != ElementKind.Word || !double.TryParse(operand.Lexed.Data, NumberStyles.Float, Invariant, out double number))
					{
						PrintingStuff.LogError(operand.Lexed, "is not a number to compare with.");
						return null;
					}
					var first = variable.Data.ToUpperInvariant() == "VAR1";
					// For WHEN VAR2 < 5, where the lone < lexed as a word, CompareTo is negative
					// when UserVar2 is below 5, so the test is true.
					return s => test((first ? s.UserVar1 : s.UserVar2).CompareTo(number));
				default:
					PrintingStuff.LogError(variable, "is not VAR1, VAR2 or VARSTRING.");
					return null;
			}
		}

		private static Func<Ticket, TicketItem, bool> FlagCondition(Queue<Element> elements, LexedElement command)
		{
			var name = Next(elements, command, "a flag name").Lexed;
			switch(name.Data.ToUpperInvariant())
			{
				case "REPRINT": return (t, ti) => ti.Reprint;
				case "EDITED": return (t, ti) => ti.Edited;
				// VOID compares the stored flag text with the character of Flag.Void.
				case "VOID": return (t, ti) => ti.Transaction.Flag == ((char)BELLATIA.Common.Flag.Void).ToString();
				case "OVERWEIGHT": return (t, ti) => ti.OverWeight;
				case "CASH": return (t, ti) => ti.AcctCashOnly;
				case "MIN":
					// MIN is a two-word flag: CHARGE is taken only if it follows, and MIN alone
					// falls through to the error.
					if(elements.Count > 0 && elements.Peek().Lexed.Data.ToUpperInvariant() == "CHARGE")
					{
						elements.Dequeue();
						return (t, ti) => ti.MinCharge;
					}
					break;
			}
			PrintingStuff.LogError(name, "is not a flag: REPRINT, EDITED, VOID, MIN CHARGE, OVERWEIGHT or CASH.");
			return null;
		}

		/// <summary>
		/// &lt;NAME&gt;, &lt;NAME:U&gt; (with the print unit) or &lt;NAME:lb&gt; (in that unit).
		/// </summary>
		private static PrinterNode ParseField(LexedElement lexed, PrintingINIPrefs prefs)
		{
			bool showUnit = false;
			// The last colon splits off the suffix; both U and a unit abbreviation turn on the
			// unit display, and only an abbreviation also fixes the unit.
			int colon = lexed.Data.LastIndexOf(':');
			if(colon >= 0)
			{
				var suffix = lexed.Data.Substring(colon + 1).Trim();
				var unit = UOM.Units.FirstOrDefault(u => !string.IsNullOrEmpty(u.Abbreviation) && string.Equals(u.Abbreviation, suffix, StringComparison.OrdinalIgnoreCase));
				if(suffix.ToUpperInvariant() != "U" && unit == null)
					PrintingStuff.LogError(lexed, $"\"{suffix}\" is not U or a unit.");
				if(unit != null)
					lexed.SpecifiedUnit = unit.Type;
				lexed.Data = lexed.Data.Substring(0, colon);
				showUnit = true;
			}
			var name = lexed.Data.Trim().ToUpperInvariant();
			// Data is rewritten to the bare upper-cased name, which is what the node receives
			// through lexed.
			lexed.Data = name;

			switch(name)
			{
				// These names read printer state or the whole ticket, and they are checked before
				// the per-item fields.
				case "PAGE": return new SharedPrinterStuffNode(lexed, s => s.Page.ToString(Invariant));
				case "PRINT DATE": return new SharedPrinterStuffNode(lexed, s => s.PrintDate.ToString("yyyy-MM-dd", Invariant));
				case "VAR1": return new SharedPrinterStuffNode(lexed, s => s.UserVar1.ToString(Invariant));
				case "VAR2": return new SharedPrinterStuffNode(lexed, s => s.UserVar2.ToString(Invariant));
				case "VARSTRING": return new SharedPrinterStuffNode(lexed, s => s.UserVarString);
				case "TICKET": return new TicketNode(lexed, t => t.GetTicketDescription());
				case "TOTAL ITEMS": return new TicketNode(lexed, t => t.TotalItems.ToString(Invariant));
			}

			var binding = TicketItemBinding(name, prefs);
			if(binding == null)
				PrintingStuff.LogError(lexed, "is not a field.");
			return new TicketItemNode(lexed, binding) { ShowPrintUnit = showUnit };
		}

		private static string Money(decimal value) => value.ToString("0.00", Invariant);

		/// <summary>
		/// At most two decimals, and none when the value is whole: 2267.9619 prints 2267.96 and
		/// 5000 prints 5000.
		/// </summary>
		private static string Quantity(double value) => value.ToString("0.##", Invariant);

		private static string Date(DateTime? value) => value?.ToString("yyyy-MM-dd HH:mm", Invariant);

		/// <summary>
		/// A weight of the transaction in the print unit; a unit that isn't a weight prints as stored.
		/// </summary>
		private static string Weight(Amount amount, UOM.UOMTypes printUnit)
		{
			// UOMTypes.None means no unit was chosen, so the weight prints in the unit it is kept
			// in.
			return Quantity(printUnit == UOM.UOMTypes.None ? amount.QuantityAs(amount.Unit) : amount.QuantityAs(printUnit));
		}

		private static string ConvertedWeight(TicketItem ti, int unit, PrintingINIPrefs prefs)
		{
			var tr = ti.Transaction;
			// A ConvFactor of 0 skips the division and prints the adjusted weight; otherwise 5000
			// with factor 2000 and 2 places gives 2.5. unit picks the rounding places: 0 for CONV
			// WEIGHT1 and 1 for CONV WEIGHT2.
			return tr.ConvFactor == 0 ? Quantity(tr.WeightAdj) : Quantity(Math.Round(tr.WeightAdj / tr.ConvFactor, prefs.ConvUnitRoundPlaces[unit]));
		}

		private static Func<Ticket, TicketItem, UOM.UOMTypes, string> TicketItemBinding(string name, PrintingINIPrefs prefs)
		{
			// Fixed names are tried first; the lambdas capture prefs and read the ticket only when
			// it is printed.
			switch(name)
			{
				case "SITE": return (t, ti, u) => ti.Transaction.Site;
				case "TICKET NUMBER": return (t, ti, u) => ti.Transaction.TicketNumber.ToString(Invariant);
				case "DATE IN": return (t, ti, u) => Date(ti.Transaction.Date);
				case "DATE OUT": return (t, ti, u) => Date(ti.Transaction.DateOut);
				case "WEIGHT IN": return (t, ti, u) => Weight(ti.Transaction.WeightInAmount, u);
				case "WEIGHT OUT": return (t, ti, u) => Weight(ti.Transaction.WeightOutAmount, u);
				case "NET WEIGHT": return (t, ti, u) => Weight(ti.Transaction.WeightNetAmount, u);
				case "TICKET WEIGHT": return (t, ti, u) => Weight(ti.Transaction.WeightAdjAmount, u);
				case "CONV WEIGHT1": return (t, ti, u) => ConvertedWeight(ti, 0, prefs);
				case "CONV WEIGHT2": return (t, ti, u) => ConvertedWeight(ti, 1, prefs);
				case "RATE": return (t, ti, u) => Money((decimal)ti.Transaction.Rate);
				case "RATE2": return (t, ti, u) => Money((decimal)ti.Transaction.Rate2);
				case "RATE3": return (t, ti, u) => Money((decimal)ti.Transaction.Rate3);
				case "CHARGE": return (t, ti, u) => Money(ti.Transaction.TotalCharge);
				case "ADDED CHARGE": return (t, ti, u) => Money(ti.Transaction.AddCharge);
				case "FREIGHT": return (t, ti, u) => Money(ti.Transaction.FreightCharge);
				case "TAX": return (t, ti, u) => Money(ti.Transaction.Tax);
				case "CREDIT": return (t, ti, u) => Money(ti.Transaction.Credit);
				case "CHECK NUMBER": return (t, ti, u) => ti.Transaction.CheckNo;
				case "PO": return (t, ti, u) => ti.Transaction.PO;
				case "ACCOUNT NUMBER": return (t, ti, u) => ti.Account?.Number;
				case "ACCOUNT NAME": return (t, ti, u) => ti.Account?.Name;
				case "ACCOUNT ADDRESS": return (t, ti, u) => ti.Account?.Address1;
				case "ACCOUNT CITY STATE ZIP": return (t, ti, u) => ti.Account == null ? null : $"{ti.Account.City1}, {ti.Account.State1} {ti.Account.Zip1}";
				case "HAULER NAME": return (t, ti, u) => ti.Hauler?.Name;
				case "TERMS": return (t, ti, u) => ti.AcctTerms?.GetTermsText();
				case "JOB NUMBER": return (t, ti, u) => ti.Job?.Number;
				case "JOB NAME": return (t, ti, u) => ti.Job?.Name;
				// Without a zone record, the transaction's own zone text is used.
				case "ZONE": return (t, ti, u) => ti.Zone?.Description ?? ti.Transaction.Zone;
				case "USER IN": return (t, ti, u) => ti.UserIn?.Name;
				case "USER OUT": return (t, ti, u) => ti.UserOut?.Name;
				case "DAILY NOTE": return (t, ti, u) => prefs.TicketNotes_DailyNote;
				case "TRUCK TYPE": return (t, ti, u) => ti.TrkType?.Description;
				case "GRAND TOTAL CHARGE": return (t, ti, u) => Money(t.TotalCharge);
				case "GRAND TOTAL TAX": return (t, ti, u) => Money(t.TotalSalesTax[0]);
				case "GRAND TOTAL FREIGHT": return (t, ti, u) => Money(t.TotalFreight);
				// The ticket total is wrapped in an Amount on the item's base type, so it converts
				// like the other weights.
				case "GRAND TOTAL WEIGHT": return (t, ti, u) => Weight(new Amount(t.TotalWeight, ti.Transaction.BaseUOMType), u);
			}

			// These names are built from the configured titles on each call; the indexer
			// initialiser overwrites, so two equal titles keep the later binding.
			var titled = new Dictionary<string, Func<Ticket, TicketItem, UOM.UOMTypes, string>>
			{
				[prefs.Material_Title + " CODE"] = (t, ti, u) => ti.Material?.Code,
				[prefs.Material_Title + " DESCRIPTION"] = (t, ti, u) => ti.Material?.Description,
				[prefs.Price_Title + " CODE"] = (t, ti, u) => ti.Price?.Code,
				[prefs.Price_Title + " DESCRIPTION"] = (t, ti, u) => ti.Price?.Description,
				[prefs.Cat1_Title + " CODE"] = (t, ti, u) => ti.Cat1?.Code,
				[prefs.Cat1_Title + " DESCRIPTION"] = (t, ti, u) => ti.Cat1?.Description,
				[prefs.Cat2_Title + " CODE"] = (t, ti, u) => ti.Cat2?.Code,
				[prefs.Cat2_Title + " DESCRIPTION"] = (t, ti, u) => ti.Cat2?.Description,
				[prefs.Cat3_Title + " CODE"] = (t, ti, u) => ti.Cat3?.Code,
				[prefs.Cat3_Title + " DESCRIPTION"] = (t, ti, u) => ti.Cat3?.Description,
				[prefs.Cat4_Title + " CODE"] = (t, ti, u) => ti.Cat4?.Code,
				[prefs.Cat4_Title + " DESCRIPTION"] = (t, ti, u) => ti.Cat4?.Description,
				[prefs.Tare1_Title + " NUMBER"] = (t, ti, u) => ti.Tare1?.Number,
				[prefs.Tare1_Title + " DESCRIPTION"] = (t, ti, u) => ti.Tare1?.Description,
				[prefs.Tare2_Title + " NUMBER"] = (t, ti, u) => ti.Tare2?.Number,
				[prefs.Tare2_Title + " DESCRIPTION"] = (t, ti, u) => ti.Tare2?.Description,
				[prefs.Tare3_Title + " NUMBER"] = (t, ti, u) => ti.Tare3?.Number,
				[prefs.Tare3_Title + " DESCRIPTION"] = (t, ti, u) => ti.Tare3?.Description
			};
			if(titled.TryGetValue(name, out var binding))
				return binding;

			// Note titles are read from index 1, and each is trimmed and upper-cased before the
			// comparison.
			for(int i = 1; i < prefs.Note_Titles.Length; i++)
			{
				// note copies i so that each lambda keeps its own index; a for variable is shared
				// across iterations.
				var note = i;
				if(!string.IsNullOrEmpty(prefs.Note_Titles[i]) && prefs.Note_Titles[i].Trim().ToUpperInvariant() == name)
					return (t, ti, u) => ti.Notes?.GetNote(note);
			}
			// null makes ParseField report the name as not a field.
			return null;
		}
	}
}
