/*
 * Client remoting channel sink that forwards every call to the next sink and turns server error
 * replies into RemotingException. Only the synchronous ProcessMessage checks the reply, and the
 * async request and response paths pass through unchecked. In header mode, a Content-Type other
 * than application/octet-stream makes the body become the exception message. In content mode, the
 * whole reply is copied into memory and its first line is matched against error prefixes. The copy
 * then replaces the response stream, so later readers start from its first byte.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.IO;

namespace ALTENOR.Runtime.Remoting
{
    public class HttpErrorMessageSink : IClientChannelSink
    {
        /// <summary>
        /// Built-in error prefixes. They are always included in content mode, ahead of any
        /// configured strings.
        /// </summary>
        private string[] knownErrors = new string[] {"System.Runtime.Remoting.RemotingException", "<HTML>"};
        /// <summary>
        /// Set only in content mode and null in header mode, where it is never read.
        /// </summary>
        private ArrayList allErrors;
        private const string CONTENT_TYPE = "Content-Type";
        private const string BINARY_PAYLOAD = "application/octet-stream";

        /// <summary>
        /// Constructor for usage when one wants to use the headers to determine the
        /// server response.
        /// </summary>
        /// <param name="next">Next sink in the sink chain [Required].</param>		
        public HttpErrorMessageSink(object next, bool useHeaders, ArrayList errors)
        {
            // next must implement IClientChannelSink; otherwise nextSink is null and every member
            // fails when it forwards a call.
            this.nextSink = next as IClientChannelSink;
            this.useHeaders = useHeaders;
            if (!useHeaders)
            {
                allErrors = new ArrayList(knownErrors);
                // errors must be non-null here, because ArrayList.AddRange throws
                // ArgumentNullException on null.
                allErrors.AddRange(errors);
            }
        }

        #region IClientChannelSink Members

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {            
            nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
            return;
        }

        public void ProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, System.Runtime.Remoting.Channels.ITransportHeaders requestHeaders, System.IO.Stream requestStream, out System.Runtime.Remoting.Channels.ITransportHeaders responseHeaders, out System.IO.Stream responseStream)
        {
            nextSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
            if (useHeaders)
            {
                // Both the key and the value are compared exactly and case-sensitively. A reply
                // without a Content-Type header is returned untouched.
                foreach (DictionaryEntry entry in responseHeaders)
                {
                    if ((string)entry.Key == CONTENT_TYPE)
                    {
                        if ((string)entry.Value == BINARY_PAYLOAD)
                            return;
                        // The reader consumes and disposes the response stream before the
                        // exception is thrown.
                        using (StreamReader sr = new StreamReader(responseStream))
                        {
                            string str = sr.ReadToEnd();
                            throw new RemotingException(str);
                        }
                    }
                }
            }
            else
            {
                // The reply is copied byte by byte into memory so it can be read once for the
                // check and again from the start by the caller.
                MemoryStream ms = new MemoryStream();
                int ret = responseStream.ReadByte();
                while (ret != -1) // keep copying bytes to ms stream
                {
                    ms.WriteByte((byte)ret);
                    ret = responseStream.ReadByte();
                }
                ms.Seek(0, SeekOrigin.Begin);
                StreamReader reader2 = new StreamReader(ms);
                try
                {
                    string firstLine = reader2.ReadLine();
                    // ReadLine returns null only for an empty reply, which is passed on unchecked.
                    if (firstLine != null)  // this means it is not a binary stream 
                    {
                        
                        foreach (string line in allErrors)
                        {
                            // Both sides are upper-cased, so the prefix match ignores case; a
                            // first line of "<html><head>" matches "<HTML>". The exception message
                            // joins the first line directly to the rest, without the line break
                            // between them.
                            if (firstLine.ToUpper().StartsWith(line.ToUpper()))
                            {
                                throw new RemotingException(firstLine + reader2.ReadToEnd());
                            }
                        }
                    }
                }
                finally
                {
                    // This runs in finally, so the out stream is the rewound copy whether the
                    // check throws or passes.
                    ms.Seek(0, SeekOrigin.Begin);
                    responseStream = ms;
                }
            }
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            nextSink.AsyncProcessResponse(sinkStack, state, headers, stream);
            return;
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            Stream sendStream = nextSink.GetRequestStream(msg, headers);			
            return sendStream;
        }

        public IClientChannelSink NextChannelSink
        {
            get
            {
                return nextSink;
            }
        }

        #endregion

        #region IChannelSinkBase Members
        public IDictionary Properties
        {
            get
            {
                return nextSink.Properties;
            }
        }
        #endregion

        /// <summary>
        /// Every member of this sink forwards to nextSink.
        /// </summary>
        IClientChannelSink nextSink;
        bool useHeaders = false;

    }
}
