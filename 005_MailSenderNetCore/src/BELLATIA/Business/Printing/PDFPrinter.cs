using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MailSender_NetCore.Printing;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace BELLATIA.Business.Printing
{
	/**
	 * Prints a ticket through a parsed format onto Letter pages of a PDF: the header and footer
	 * once, the body once for each ticket item. Each element prints at the current position and
	 * moves it right by its width; a new format line goes back to the left and down one line of
	 * the current font; a page that fills up continues on a new one.
	 **/
	public static class PDFPrinter
	{
		private const double PointsPerInch = 72;
		private const double Margin = 0.25 * PointsPerInch;

		private class PrintState
		{
			public PdfDocument Document;
			public XGraphics Graphics;
			public StaticPrinterState Shared = new StaticPrinterState();
			public FontStuff Font = new FontStuff();
			public double X = Margin, Y = Margin;
			public int Line;
			public bool Started;
			public Ticket Ticket;
			public TicketItem Item;
			public string ImagesDir;

			public XFont XFont => new XFont(Font.FontFamily, Font.FontSize, Font.FontWeight == FontStyle.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
		}

		public static string Print(Ticket ticket, PrinterFormat format, PDFPrinterConfiguration pdfConfig, string imagesDir)
		{
			if(GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new LiberationFontResolver();

			var state = new PrintState { Document = new PdfDocument(), Ticket = ticket, ImagesDir = imagesDir, Item = ticket.TicketItems.FirstOrDefault() };
			NewPage(state);
			PrintSection(state, format.Header);
			foreach(var item in ticket.TicketItems)
			{
				state.Item = item;
				PrintSection(state, format.Body);
			}
			state.Item = ticket.TicketItems.FirstOrDefault();
			PrintSection(state, format.Footer);

			Directory.CreateDirectory(pdfConfig.OutputDirectory);
			var name = string.Concat((ticket.GetTicketDescription() ?? "ticket").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
			var path = Path.Combine(pdfConfig.OutputDirectory, name + ".pdf");
			state.Document.Save(path);
			return path;
		}

		private static void NewPage(PrintState state)
		{
			state.Graphics?.Dispose();
			var page = state.Document.AddPage();
			page.Size = PageSize.Letter;
			state.Graphics = XGraphics.FromPdfPage(page);
			state.Shared.Page = state.Document.PageCount;
			state.X = Margin;
			state.Y = Margin;
		}

		private static void PrintSection(PrintState state, List<PrinterNode> nodes)
		{
			state.Line = 0;
			PrintNodes(state, new Queue<PrinterNode>(nodes));
		}

		private static void PrintNodes(PrintState state, Queue<PrinterNode> nodes)
		{
			while(nodes.Count > 0)
			{
				var node = nodes.Dequeue();
				NextLine(state, node.SourceElement.Line);
				switch(node)
				{
					case HorizontalPositionNode h:
						state.X = h.Hpos * PointsPerInch;
						break;
					case VerticalPositionNode v:
						state.Y = v.Vpos * PointsPerInch;
						break;
					case GoToLineNode g:
						state.Y = Margin + (g.NumberOfLineToGoTo - 1) * state.XFont.GetHeight();
						break;
					case FontSizeNode s:
						state.Font.FontSize = s.Size;
						break;
					case FontNameNode n:
						state.Font.FontFamily = n.Name;
						break;
					case FontWeightNode w:
						state.Font.FontWeight = w.WeightAsStyle;
						break;
					case SetUserVarNode set:
						set.Resolve(state.Shared, state.Ticket, state.Item, nodes);
						break;
					case ConditionNode c:
						PrintNodes(state, new Queue<PrinterNode>((c.Condition(state.Shared) ? c.NodesIfTrue : c.NodesIfFalse) ?? new List<PrinterNode>()));
						break;
					case RightJustifyTextNode r:
						var text = string.Concat(r.TextNodes.Select(t => Resolve(state, (PrinterNode)t)));
						var font = state.XFont;
						var width = state.Graphics.MeasureString(text, font).Width;
						Draw(state, text, r.Hrpos * PointsPerInch - width);
						break;
					case ImageNode i:
						var file = Path.Combine(state.ImagesDir ?? "", i.Name);
						if(!File.Exists(file))
							PrintingStuff.LogError(i.SourceElement, $"names the image {file}, which is not there.");
						DrawImage(state, file, i.X, i.Y, i.Height, i.Width);
						break;
					case DynamicImageNode d:
						var picture = Pictures(state).ElementAtOrDefault(d.ImageNumber - 1);
						if(picture != null)
							DrawImage(state, picture, d.X, d.Y, d.Height, d.Width);
						break;
					case ITextOutputNode _:
						Draw(state, Resolve(state, node), state.X);
						break;
				}
			}
		}

		/// <summary>
		/// A node on a later format line goes back to the left and down by the lines between; the
		/// first node of a section, after anything printed, down one line.
		/// </summary>
		private static void NextLine(PrintState state, int line)
		{
			if(state.Started && line != state.Line)
			{
				state.X = Margin;
				state.Y += (state.Line == 0 ? 1 : Math.Max(1, line - state.Line)) * state.XFont.GetHeight();
			}
			state.Line = line;
			state.Started = true;
		}

		private static string Resolve(PrintState state, PrinterNode node)
		{
			switch(node)
			{
				case TextNode t: return t.Text;
				case TicketNode t: return t.Resolve(state.Ticket);
				case SharedPrinterStuffNode s: return s.Resolve(state.Shared);
				case ITicketItemNode i: return state.Item == null ? "" : i.Resolve(state.Ticket, state.Item);
			}
			return "";
		}

		private static void Draw(PrintState state, string text, double x)
		{
			var font = state.XFont;
			if(state.Y + font.GetHeight() > state.Graphics.PageSize.Height - Margin)
				NewPage(state);
			text = text ?? "";
			state.Graphics.DrawString(text, font, XBrushes.Black, x, state.Y, XStringFormats.TopLeft);
			state.X = x + state.Graphics.MeasureString(text, font).Width;
		}

		private static void DrawImage(PrintState state, string file, double x, double y, double height, double width)
		{
			using(var image = XImage.FromFile(file))
			{
				state.Graphics.DrawImage(image, x * PointsPerInch, y * PointsPerInch, width * PointsPerInch, height * PointsPerInch);
			}
		}

		/// <summary>
		/// The pictures of this ticket in the images folder, by the site_camera_ticket_item names
		/// image capture saves them under.
		/// </summary>
		private static IEnumerable<string> Pictures(PrintState state)
		{
			if(state.Item == null || state.ImagesDir == null || !Directory.Exists(state.ImagesDir))
				return Enumerable.Empty<string>();
			var pattern = $"{state.Item.Transaction.Site}_*_{state.Item.Transaction.TicketNumber}_*.jpg";
			return Directory.GetFiles(state.ImagesDir, pattern).OrderBy(f => f, StringComparer.Ordinal);
		}

		/// <summary>
		/// Maps the font names of the formats to the Liberation fonts (Debian's fonts-liberation):
		/// Courier New to Liberation Mono, Times New Roman to Liberation Serif, any other to Liberation Sans.
		/// </summary>
		private class LiberationFontResolver : IFontResolver
		{
			private const string Folder = "/usr/share/fonts/truetype/liberation";

			public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
			{
				var family = familyName.ToLowerInvariant();
				var face = family.Contains("courier") || family.Contains("mono") ? "LiberationMono" : family.Contains("times") || family.Contains("serif") ? "LiberationSerif" : "LiberationSans";
				return new FontResolverInfo(face + "-" + (bold && italic ? "BoldItalic" : bold ? "Bold" : italic ? "Italic" : "Regular"));
			}

			public byte[] GetFont(string faceName)
			{
				return File.ReadAllBytes(Path.Combine(Folder, faceName + ".ttf"));
			}
		}
	}
}
