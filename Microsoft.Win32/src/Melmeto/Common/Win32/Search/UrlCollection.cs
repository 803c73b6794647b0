/*
 * Maps each URL to its last-modified time. Add goes through the base Add, so a repeated URL throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.Common.Win32.Search
{
    public class UrlCollection : Dictionary<string, DateTime> 
    {
        public void Add(UrlWithModification urlWithModification)
        {
            base.Add(urlWithModification.Url, urlWithModification.LastModified);
        }
        
    }
}
