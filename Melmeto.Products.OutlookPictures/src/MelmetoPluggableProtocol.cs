/*
 * Serves embedded resources under a URL scheme of the program's own (e.g. opres:banner.htm), so the
 * offline banner page and its style sheet and images load from the assembly. A binding maps URLs to
 * resource streams until it is disposed; requests go through WebRequest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Resources;

namespace Melmeto.Products.OutlookPictures
{
    public sealed class MelmetoPluggableProtocol : IDisposable
    {
        private static readonly Dictionary<string, MelmetoPluggableProtocol> s_Bindings = new Dictionary<string, MelmetoPluggableProtocol>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, KeyValuePair<ResourceManager, string>> _resources = new Dictionary<string, KeyValuePair<ResourceManager, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly string _scheme;

        private MelmetoPluggableProtocol(string scheme)
        {
            _scheme = scheme;
        }

        /// <summary>
        /// Starts serving the scheme; URLs are added with AddResource.
        /// </summary>
        public static MelmetoPluggableProtocol BindProtocol(string scheme)
        {
            lock (s_Bindings)
            {
                if (!s_Bindings.ContainsKey(scheme))
                {
                    // A prefix can be registered once per process; later bindings reuse it.
                    WebRequest.RegisterPrefix(scheme + ":", new RequestCreator());
                }
                var protocol = new MelmetoPluggableProtocol(scheme);
                s_Bindings[scheme] = protocol;
                return protocol;
            }
        }

        /// <summary>
        /// Serves the resource stream under the URL.
        /// </summary>
        public void AddResource(string url, ResourceManager resources, string resourceName)
        {
            _resources[url] = new KeyValuePair<ResourceManager, string>(resources, resourceName);
        }

        /// <summary>
        /// The resource served under the URL, or null.
        /// </summary>
        public Stream GetResourceStream(string url)
        {
            KeyValuePair<ResourceManager, string> resource;
            return _resources.TryGetValue(url, out resource) ? resource.Key.GetStream(resource.Value) : null;
        }

        public void Dispose()
        {
            lock (s_Bindings)
            {
                MelmetoPluggableProtocol current;
                if (s_Bindings.TryGetValue(_scheme, out current) && current == this)
                {
                    s_Bindings.Remove(_scheme);
                }
            }
            _resources.Clear();
        }

        private static MelmetoPluggableProtocol Binding(Uri uri)
        {
            lock (s_Bindings)
            {
                MelmetoPluggableProtocol protocol;
                return s_Bindings.TryGetValue(uri.Scheme, out protocol) ? protocol : null;
            }
        }

        private sealed class RequestCreator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return new ResourceRequest(uri);
            }
        }

        private sealed class ResourceRequest : WebRequest
        {
            private readonly Uri _uri;

            public ResourceRequest(Uri uri)
            {
                _uri = uri;
            }

            public override Uri RequestUri { get { return _uri; } }

            public override WebResponse GetResponse()
            {
                MelmetoPluggableProtocol protocol = Binding(_uri);
                Stream stream = protocol == null ? null : protocol.GetResourceStream(_uri.OriginalString);
                if (stream == null)
                {
                    throw new WebException("Not found: " + _uri, WebExceptionStatus.ProtocolError);
                }
                return new ResourceResponse(_uri, stream);
            }
        }

        private sealed class ResourceResponse : WebResponse
        {
            private readonly Uri _uri;
            private readonly Stream _stream;

            public ResourceResponse(Uri uri, Stream stream)
            {
                _uri = uri;
                _stream = stream;
            }

            public override Uri ResponseUri { get { return _uri; } }
            public override long ContentLength { get { return _stream.Length; } set { } }
            public override Stream GetResponseStream() { return _stream; }
            public override void Close() { _stream.Dispose(); }
        }
    }
}
