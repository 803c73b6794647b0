/*
 * Reads characters from a TextReader with lookahead. CompareTo pulls characters into a private
 * buffer to test for a string without consuming them. Advance then consumes from that buffer
 * before touching the reader, and UnRead pushes text back onto the buffer's front. Position counts
 * the characters consumed.
 */
using System;
using System.Text;
using System.IO;

namespace Melmeto.Data.Converters
{
  public class TokenReader
  {
    /// <summary>
    /// Holds characters already taken from the reader but not yet consumed; every read checks this
    /// buffer before the reader.
    /// </summary>
    private string m_alreadyRead = string.Empty;
    private string String
    {
      get
      {
        return m_alreadyRead;
      }
    }

    private long m_position;
    private TextReader m_reader;

    public TokenReader(TextReader reader)
    {
      this.m_reader = reader;
      this.Position = 0;
    }

    public TokenReader(String Text)
    {
      this.m_reader = new StringReader(Text);
    }

    private TextReader Reader
    {
      get
      {
        return m_reader;
      }
    }

    public long Position
    {
      get
      {
        return m_position;
      }
      private set
      {
        m_position = value;
      }
    }

    public bool DataRemains
    {
      get
      {
        if (String.Length > 0)
        {
          return true;
        }
        return Reader.Peek() != -1;
      }
    }

    public bool CompareTo(string s)
    {
        return CompareTo(s, false);
    }

    /// <summary>
    /// Never consumes input. Example: with buffer "ab" at end of stream and s "abc", the result is
    /// false; with buffer "abcd" and s "abc", only the prefix "abc" is compared.
    /// </summary>
    public bool CompareTo(string s, bool ignoreCase)
    {
      if (String.Length < s.Length)
      {
        ReadEnough(s.Length);
      }

      if (String.Length > s.Length)
      {
        return string.Compare(String.Substring(0, s.Length), s, ignoreCase) == 0;
      }

      return string.Compare(String, s, ignoreCase) == 0;
    }

    /// <summary>
    /// Peeks at the next character without consuming it, and throws EndOfStreamException when
    /// neither the buffer nor the reader has one.
    /// </summary>
    public char FirstChar
    {
      get
      {
        if (String.Length > 0)
        {
          return String[0];
        }

        int ch = Reader.Peek();

        if (ch == -1) 
        {
          throw new EndOfStreamException();
        }
        return (char)ch;
      }
    }

    /// <summary>
    /// Example: with buffer "abc", Advance(2) leaves "c", while Advance(5) empties the buffer and
    /// then reads and discards two more characters from the reader.
    /// </summary>
    public void Advance(int len)
    {
      Position += len;

      if ((String.Length > 0))
      {
        if ((String.Length > len))
        {
          m_alreadyRead = String.Substring(len);
          len = 0;
          return;
        }
        else
        {
          len = (len - String.Length);
          m_alreadyRead = string.Empty;
        }
      }

      while (len-- > 0)
      {
        Reader.Read();
      }
    }

    public void Advance()
    {
      Advance(1);
    }

    /// <summary>Rewinds the read pointer to before a previous symbol.</summary>
    /// <param name="s">The previously read symbol or string.</param>
    public void UnRead(string s)
    {
      // Prepending puts s ahead of any lookahead already buffered, so s is read again first.
      System.Text.StringBuilder tmpStr = new System.Text.StringBuilder(s);
      tmpStr.Append(this.String);

      m_alreadyRead = tmpStr.ToString();
      Position -= s.Length;
    }

    /// <summary>Used in string comparisons to ensure that we have a sufficient amount of data to compare with.</summary>
    /// <param name="iNeeded">The number of chars we need.</param>
    /// <returns>A Boolean indiciating true if we reached our required amount, else false.</returns>
    private bool ReadEnough(int iNeeded)
    {
      StringBuilder tmpStr = new StringBuilder(m_alreadyRead);

      try
      {
        while (tmpStr.Length < iNeeded)
        {
          int i = Reader.Read();
          if (i == -1)
          {
            return false;
          }
          tmpStr.Append((Char)i);
        }
        return true;
      }
      finally
      {
        // This runs even on the early false return, so characters read before the end of stream
        // stay buffered.
        m_alreadyRead = tmpStr.ToString();
      }
    }
  }
}
