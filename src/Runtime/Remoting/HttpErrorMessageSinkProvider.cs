/*
 * Creates HttpErrorMessageSink instances for a client channel from its configuration. Header mode
 * is the default. Content mode is used only when the "useHeaders" property is exactly "false", and
 * each provider data entry's "data" value is then added as an extra error prefix. CreateSink wraps
 * the sink built by Next, so Next must be set before the channel creates sinks.
 */
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace ALTENOR.Runtime.Remoting
{
    public class HttpErrorMessageSinkProvider : IClientChannelSinkProvider
    {
        private IClientChannelSinkProvider next = null;
        private ArrayList errors = new ArrayList();
        private bool useHeaders = true;

        // Constructors
        public HttpErrorMessageSinkProvider() { }

        public HttpErrorMessageSinkProvider(IDictionary properties, ICollection providerData)
        {
            // The text comparison is exact, so "False" or "0" keeps header mode.
            if (properties["useHeaders"] != null && (string)properties["useHeaders"] == "false")
            {
                useHeaders = false;
                // Entries without a "data" property are skipped.
                foreach (SinkProviderData data in providerData)
                {
                    string val = (string)data.Properties["data"];
                    if (val != null)
                        errors.Add(val);
                }
            }
        }

        #region IClientChannelSinkProvider Members

        /// <summary>
        /// In header mode the sink gets null in place of the error list, which it never reads in
        /// that mode.
        /// </summary>
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            if (useHeaders)
                return new HttpErrorMessageSink(next.CreateSink(channel, url, remoteChannelData), useHeaders, null);
            else
                return new HttpErrorMessageSink(next.CreateSink(channel, url, remoteChannelData), useHeaders, errors);
        }

        /// <summary>
        /// Pointer to the next ClientChannelSinkProvider
        /// </summary>
        public IClientChannelSinkProvider Next
        {
            get
            {
                return next;
            }
            set
            {
                next = value;
            }
        }

        #endregion
    }
}
