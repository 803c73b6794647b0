using System;
using System.Text;
using System.Collections.Generic;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// Scans text from a TokenReader for start/end marker pairs and passes runs of plain text and
    /// whole tokens to overridable handlers. At least one marker pair must be registered before
    /// Process is called.
    /// </summary>
    public class TokenParser
    {
        #region Token Collection
        
        /// <summary>
        /// First holds the start marker and Second the end marker. With ProhibitRecursion set, a
        /// start marker found inside an open token is read as plain token text instead of opening a
        /// nested token.
        /// </summary>
        public class TokenHandler : Common.Pair<string, string>
		{
            public TokenHandler()
            {
            }
            public TokenHandler(string first, string second) : base(first, second)
            {
            }

            public bool ProhibitRecursion { get; set; }
        }

        private List<TokenHandler> m_colTokens = new List<TokenHandler>();

        /// <summary>
        /// Holds the first character shared by every registered start marker, or '\0' once two
        /// markers begin differently. For example, "&lt;" and "&lt;!--" keep '&lt;', but adding
        /// "&amp;" resets it to '\0'.
        /// </summary>
        char _firstTokenChar;

        #endregion

        #region Events
        public delegate void NonTokenFoundHandler(object sender, NonTokenFoundArgs e);
        public delegate void TokenFoundHandler(object sender, TokenFoundArgs e);
        public event NonTokenFoundHandler OnNonTokenFound;
        public event TokenFoundHandler OnTokenFound;
        #endregion

        #region Constructors

        public TokenParser() { }
        public TokenParser(TokenReader partReader) { m_partReader = partReader; }
        public TokenParser(TokenHandler handler) { AddTokenHandler(handler); }
        public TokenParser(string tokenStart, string tokenEnd) { AddTokenPair(tokenStart, tokenEnd); }
        public TokenParser(TokenReader partReader, string tokenStart, string tokenEnd) { m_partReader = partReader; AddTokenPair(tokenStart, tokenEnd); }
        public TokenParser(TokenReader partReader, TokenHandler handler) { m_partReader = partReader; AddTokenHandler(handler); }
        #endregion

        #region Properties

        public TokenReader Reader
        {
            get { return m_partReader; }
            set { m_partReader = value; }
        }
        TokenReader m_partReader;

        #endregion

        #region Read Only Properties

        public int TokensFound { get { return _tokensFound; } }

        #endregion

        #region Members
        int _tokensFound;

        /// <summary>
        /// This function is called for each non-token character encountered.
        /// Return true to continue to process, return false to halt.  Note: If this is 
        /// false;then ProcessNonTokenString will NOT be ammended with the result, and ProcessToken is NOT
        /// called either. Overload this member to perform transforms as needed.
        /// </summary>
        protected virtual bool ProcessNonTokenChar(char c)
        {
            return true;
        }

        /// <summary>
        /// If this method is not overloaded, then it simply raises OnNonTokenFound
        /// with the argument.  If a derived class needs to do some
        /// post processing, this is the member to overload for that capability
        /// </summary>
        protected virtual bool ProcessNonTokenString(string s, object callbackObject)
        {
            if (OnNonTokenFound != null)
            {
                OnNonTokenFound(this, new NonTokenFoundArgs(s, callbackObject));
            }
            return true;
        }

        /// <summary>
        /// If this method is not overloaded, then it simply counts the token and
        /// raises OnTokenFound with the argument.  If a derived class needs to do some
        /// post processing, this is the member to overload for that capability
        /// </summary>
        protected virtual bool ProcessToken(string s, object callbackObject)
        {
            _tokensFound++;
            if (OnTokenFound != null)
            {
                OnTokenFound(this, new TokenFoundArgs(s, callbackObject));
            }
            return true;
        }

        /// <summary>
        /// The start marker must be non-empty, because its first character is read here. Empty or
        /// null markers throw.
        /// </summary>
        public void AddTokenHandler(TokenHandler handler)
        {
            m_colTokens.Add(handler);
            if (m_colTokens.Count == 1)
            {
                _firstTokenChar = handler.First[0];
            }
            else
            {
                // Once the markers disagree on their first character, the fast rejection in
                // FindBestTokenMatch is switched off for good. Handlers can only be added, so the
                // filter never comes back.
                if (handler.First[0] != _firstTokenChar)
                {
                    _firstTokenChar = '\0';
                }
            }
        }

        public void AddTokenPair(string tokenStart, string tokenEnd)
        {
            AddTokenHandler(new TokenHandler(tokenStart, tokenEnd));
        }

        public virtual void Process(bool fWithDelimiters)
        {
            Process(fWithDelimiters, null);
        }

        /// <summary>
        /// Plain text is gathered until a token completes, then flushed before that token so
        /// handlers receive pieces in input order. A handler that returns false stops the loop, and
        /// the text gathered so far is still flushed at the end.
        /// </summary>
        public virtual void Process(bool fWithDelimiters, object callbackObject)
        {
            if (m_colTokens.Count == 0)
            {
                throw new InvalidOperationException("There are no token definitions available for this parser to use");
            }

            // The counter restarts on each run, so TokensFound reflects only the latest Process
            // call.
            _tokensFound = 0;

            //------------------------------------
            // Store the starting point of this
            // non delimited section.
            //-------------------------------------
            StringBuilder sb = new StringBuilder();
            bool fStillProcessing = true;
            //-------------------------------------
            // While we have more data to read,
            // scan for the start of a token.
            // If one is found:
            //      determine which token was found;
            //      advance to the token match token;
            //      determine the length of the string
            //          to the end token or to the end
            //          of the input data
            // Otherwise, assume we found a non-recognized
            //  character:
            //      Pass back the substring of all
            //      non-recognized characters
            //      Pass back the recognized character
            //-------------------------------------
            while (Reader.DataRemains && fStillProcessing != false)
            {
                TokenHandler pDuo = FindBestTokenMatch();
                //-------------------------------------
                // if we found a token:
                //      return the 'phrase' in between
                //      tokens.  Parse out the 'phrase
                //      within the token
                //-------------------------------------
                if (pDuo != null)
                {
                    StringBuilder sbToken = new StringBuilder();
                    // ReadToken has already moved the reader past the whole token. On success the
                    // loop continues without calling Advance, so the character right after the end
                    // marker is checked for a new token.
                    if (ReadToken(pDuo, sbToken, fWithDelimiters))
                    {
                        if (sb.Length > 0)
                        {
                            fStillProcessing = ProcessNonTokenString(sb.ToString(), callbackObject);
                        }
                        // The buffer is replaced even when the flush handler asks to stop. Text
                        // already handed out is therefore never sent a second time.
                        sb = new StringBuilder();

                        if (fStillProcessing)
                        {
                            fStillProcessing = ProcessToken(sbToken.ToString(), callbackObject);
                            continue; // advance the loop only if we did not hit a token, but hit a non token character
                        }
                        else
                        {
                            break; // we have been stopped, we have decided to stop processing
                        }
                    }
                    else
                    {
                        // we found the match but we did not read the token
                        // This could be that hte information is badly fmed
                        // such as no completing end token
                        Reader.UnRead(sbToken.ToString());
                        
                        // If no end marker exists, everything read is pushed back so the start
                        // character can be treated as plain text. Without delimiters the start
                        // marker was never copied into sbToken, so it has to be pushed back
                        // separately.
                        if (fWithDelimiters == false)
                        {
                            Reader.UnRead(pDuo.First);
                        }
                    }
                }
                
                //-------------------------------------
                // if we have found a non-token character
                // the copy it to the HEAD of whatever
                // has already been parsed.  NOte that
                // you can override ProcessNonTokenChar
                // and read the single character or override
                // ProcessNonTokenString to read the total
                // string of non-tokens
                //-------------------------------------
                if (fStillProcessing)
                {
                    // This also runs after a failed token read, once the pushed-back text is in
                    // place. The first character of the start marker then becomes ordinary text,
                    // and scanning resumes one character later.
                    fStillProcessing = ProcessNonTokenChar(Reader.FirstChar);
                }
                if (fStillProcessing)
                {
                    // only append the read char if we still are 'processing'
                    // and haven't been stopped for any reason
                    sb.Append(Reader.FirstChar);
                }

                Reader.Advance();
            }

            // DEVNOTE: We may have gotten to the end of the stream and still haven't processed
            // some of the characters. An example is 'sometext' - when this is used by the custom 
            // message, the text could be "sometext" and is read up the to end if the stream
            // without processing the 'sometext'.
            // In this sample, sometext is a text but not a token, so we need to process the
            // text manually here.
            if (sb.Length > 0)
            {
                ProcessNonTokenString(sb.ToString(), callbackObject);
            }
        }

        /// <summary>
        /// This function simply reads a sequence of chars until the end of token is found.
        /// </summary>
        protected void ScanUntil(string endOfNonToken, object callbackObject, bool ignoreCase)
        {
            //-------------------------------------
            // Store the starting point of this
            // non-delimited section.
            //-------------------------------------
            StringBuilder sb = new StringBuilder();
            bool fFoundEnd = false;

            //-------------------------------------
            // while we have not yet found
            // the end of this non-delimited section
            // continue processing
            //-------------------------------------
            while (Reader.DataRemains)
            {
                //-------------------------------------
                // if we are looking at the end of this 
                // non-delimited section, just
                // advance past the section and
                // return the contents of the section
                //-------------------------------------
                if (Reader.CompareTo(endOfNonToken, ignoreCase))
                {
                    // The reader stays on the end marker, so the Advance at the bottom is what
                    // consumes it.
                    fFoundEnd = true;
                    break;
                }
                
                //-------------------------------------
                // we have more, so 
                // if we have found a character
                // the copy it to the HEAD of whatever
                // has already been parsed
                //-------------------------------------
                if (ProcessNonTokenChar(Reader.FirstChar))
                {
                    // only append the read char if we still are 'processing'
                    // and haven't been stopped for any reason
                    sb.Append(Reader.FirstChar);
                }
                else
                {
                    // we have been stopped, we have decided to stop processing
                    break;
                }

                //-------------------------------------
                // Advance to the next character and start
                // the process over by copying the FIRST
                // char to the building string and 
                // advancing once again
                //-------------------------------------
                Reader.Advance();
            }

            // DEVNOTE: We may have gotten to the end of the stream and still haven't processed
            // some of the characters. An example is 'sometext' - when this is used by the custom 
            // message, the text could be "sometext" and is read up the to end if the stream
            // without processing the 'sometext'.
            // In this sample, sometext is a text but not a token, so we need to process the
            // text manually here.
            if (sb.Length > 0)
            {
                ProcessNonTokenString(sb.ToString(), callbackObject);
            }

            //-------------------------------------
            // found token
            //-------------------------------------
            if (fFoundEnd)
            {
                ProcessToken(endOfNonToken, callbackObject);

                //-------------------------------------
                // advance to the end of token marker
                //-------------------------------------
                Reader.Advance(endOfNonToken.Length);
            }
        }

        /// <summary>
        /// Returns true only when the end marker was found. On false, token holds everything
        /// consumed since the start marker, and the caller uses it to roll the reader back.
        /// </summary>
        private bool ReadToken(TokenHandler tokenHandler, StringBuilder token, bool fCollectDelimiters)
        {
            //-------------------------------------
            // append the token start marker
            //-------------------------------------
            if (fCollectDelimiters)
            {
                token.Append(tokenHandler.First);
            }

            //-------------------------------------
            // advance past the start token [[SS(
            //-------------------------------------
            Reader.Advance(tokenHandler.First.Length);

            //-------------------------------------
            // while we have not yet found
            // the end of this token
            // continue processing
            //-------------------------------------
            while (Reader.DataRemains)
            {
                //-------------------------------------
                // if we are looking at an end
                // delimiter, then just advance past
                // the delimiter and return the contents
                // of the inner string
                //-------------------------------------
                if (Reader.CompareTo(tokenHandler.Second))
                {
                    if (fCollectDelimiters)
                    {
                        token.Append(tokenHandler.Second);
                    }
                    Reader.Advance(tokenHandler.Second.Length);
                    return true;
                }

                // Only the same marker pair nests. A nested token is always copied with its
                // delimiters, so for "((a))" with "(" and ")" the outer content reads "(a)". The
                // nested call's result is not checked, so an unclosed inner token drains the
                // input, and the outer call then returns false.
                if (!tokenHandler.ProhibitRecursion && Reader.CompareTo(tokenHandler.First))
                {
                    // found a nested token - recursion
                    ReadToken(tokenHandler, token, true);
                    continue;
                }

                //-------------------------------------
                // we have more, so 
                // if we have found a character
                // the copy it to the HEAD of whatever
                // has already been parsed
                //-------------------------------------
                token.Append(Reader.FirstChar);

                //-------------------------------------
                // Advance to the next character and start
                // the process over by copying the FIRST
                // char to the building string and 
                // advancing once again
                //-------------------------------------
                Reader.Advance();
            }

            //-------------------------------------
            // error if we are here.  we have
            // parsed the entire document
            // and did not find a pair of
            // tokens.  Set the collected
            // string and pass it back
            //-------------------------------------
            // just in case with pass back the information
            // we did gather in building the fill string.
            return false;
        }

        /// <summary>
        /// Returns the registered pair whose start marker is longest among those matching at the
        /// current position, or null if none match. With "&lt;" and "&lt;!--" both present,
        /// "&lt;!--x--&gt;" is read as a comment rather than as a tag.
        /// </summary>
        private TokenHandler FindBestTokenMatch()
        {
            // decision theory: We can reduce the number of comparisons here
            // by examining the firstChar.
            if (_firstTokenChar != '\0' && Reader.FirstChar != _firstTokenChar)
            {
                // the first char is the not the same; therefore, we
                // do nto even need to continue looking
                return null;
            }

            // decision theory: We FIND the BEST match helps to dismabiguate 
            // where multiple tokens may match account for the same text.  Always
            // returning the largest FIRST token match should suffice.
            int p = (int)Reader.Position;
            TokenHandler pToken = null;
            int matchLen = 0;
            foreach (TokenHandler pDuo in m_colTokens)
            {
                if (Reader.CompareTo(pDuo.First))
                {
                    // Uses a strict greater-than, so when two start markers of equal length match,
                    // the one registered first wins.
                    if (pDuo.First.Length > matchLen)
                    {
                        matchLen = pDuo.First.Length;
                        pToken = pDuo;
                    }
                }
            }
            return pToken;
        }
        #endregion
    }
}
