/*
 * Pairs a photo file path with the directory match built from it, keeping any exception from that
 * match in Exception instead of letting it leave the constructor.
 */
using System;

namespace Melmeto.Products.OutlookPictures
{
    public class FileWrapper
    {
        public string Path { get; private set; }

        public UserWrapper User { get; set; }

        public Exception Exception { get; private set; }

        public FileWrapper(string path, string targetAttribute, string extraMatchingAttribute)
        {
            try
            {
                // Path is set before the match, so it is kept even when UserWrapper throws; User
                // then stays null and Exception holds the error.
                Path = path;
                User = new UserWrapper(path, targetAttribute, extraMatchingAttribute);
            }
            catch(Exception e)
            {
                Exception = e;
            }
        }

        /// <summary>
        /// Wraps an existing match; Path and Exception stay null.
        /// </summary>
        public FileWrapper(UserWrapper user)
        {
            User = user;
        }
    }
}
