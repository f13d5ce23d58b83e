/*
 * Holds one string of output text for printing, tied to its lexed source element.
 */
namespace BELLATIA.Business.Printing
{
   public class TextNode : PrinterNode, ITextOutputNode
   {
      public readonly string Text;
      public TextNode(LexedElement sourceElement, string text) : base(sourceElement)
      {
         Text = text;
      }
   }
}
