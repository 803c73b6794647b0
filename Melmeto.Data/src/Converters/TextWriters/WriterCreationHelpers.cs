/*
 * Returns a new, empty writer of the same kind as the given one, tested as HTML, RTF or plain text
 * in turn.
 */
namespace Melmeto.Data.Converters.TextWriters
{
    public static class WriterCreationHelpers
    {
        public static IMelmetoTextWriter CreateWriterFromExisting(IMelmetoTextWriter writer)
        {
            if (writer is HtmlTextWriter)
            {
                return new HtmlTextWriter();
            }

            if (writer is RtfTextWriter)
            {
                return new RtfTextWriter();
            }

            if (writer is PlainTextWriter)
            {
                return new PlainTextWriter();
            }

            // A writer of any other type, or a null writer, yields null.
            return null;
        }
    }
}
