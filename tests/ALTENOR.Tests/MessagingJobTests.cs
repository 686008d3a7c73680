/*
 * Exercises the messaging layer through real round trips. ServerException and SerialMailMessage
 * values pass through BinaryFormatter, so the assertions see only the state that survives
 * serialization. The remoting theory publishes a PingService on a .NET Remoting HTTP server
 * channel and starts an HttpListener that answers every request with a fixed page. It then
 * registers a client channel whose sink chain places the error provider after the binary
 * formatter, so one proxy reaches the real service and another reaches the page. ChannelServices
 * and RemotingServices registrations are process-wide, so each run uses fresh names, ports and
 * URIs and undoes them in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ALTENOR.Data.Barcode;
using ALTENOR.Data.Business;
using ALTENOR.Data.Email;
using ALTENOR.Data.ExchangeServer;
using ALTENOR.Data.Marketing.WebSite;
using ALTENOR.Runtime.Remoting;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>J37-J39: server errors and remoting, mapping server objects, e-mail and other messaging data.</summary>
    public class MessagingJobTests
    {
        /// <summary>
        /// Serializes into memory and reads the value back, so a property missing from the
        /// serialized state shows up as a failed assertion.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                // Rewinds the stream; otherwise Deserialize would start reading at the end of the
                // data just written.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick any free loopback port; the probe is stopped so the caller
            // can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The proxies from Activator.GetObject are cast to this interface, so the client needs
        /// only the interface type.
        /// </summary>
        public interface IPing
        {
            string Ping(string text);
        }

        /// <summary>
        /// Deriving from MarshalByRefObject lets RemotingServices.Marshal publish this instance by
        /// reference, so Ping runs on the server-side object.
        /// </summary>
        public class PingService : MarshalByRefObject, IPing
        {
            public string Ping(string text) { return "pong " + text; }
        }

        /// <summary>Answers every request with the given status, content type and body.</summary>
        private static HttpListener ServePage(int port, int status, string contentType, string body)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Declared before it is assigned so the lambda can pass itself to BeginGetContext and
            // keep accepting requests.
            AsyncCallback answer = null;
            answer = result =>
            {
                HttpListenerContext context;
                // EndGetContext throws once the listener is closed in the test's finally block,
                // and returning there ends the accept loop.
                try { context = listener.EndGetContext(result); }
                catch (Exception) { return; }
                // Re-arms before answering, so a second request is accepted while this one is
                // written.
                listener.BeginGetContext(answer, null);
                // Reads the whole request body before the reply is sent.
                context.Request.InputStream.CopyTo(Stream.Null);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            };
            listener.BeginGetContext(answer, null);
            return listener;
        }

        /// <summary>
        /// The formatter sink comes first and the error provider is its Next, so the provider sees
        /// replies after the transport and before the binary formatter tries to read them.
        /// </summary>
        private static HttpClientChannel RegisterClient(IClientChannelSinkProvider errorProvider)
        {
            var formatter = new BinaryClientFormatterSinkProvider { Next = errorProvider };
            // A Guid in the channel name keeps it unique, because ChannelServices refuses a second
            // channel with a name already registered.
            var channel = new HttpClientChannel(new Hashtable { { "name", "jfiles-" + Guid.NewGuid().ToString("N") } }, formatter);
            ChannelServices.RegisterChannel(channel, false);
            return channel;
        }

        // J37: server errors keep their codes through serialization.
        [Fact]
        public void ServerErrors_KeepTheirCodesThroughSerialization()
        {
            var concurrency = RoundTrip(new ServerException(ServerError.ConcurrencyError, 7, "Job was saved by someone else."));
            Assert.Equal(ServerError.ConcurrencyError, concurrency.ServerError);
            Assert.Equal(7, concurrency.ErrorId);
            // ToString joins the error id, the description of the ServerError value and the
            // message.
            Assert.Equal("Error, id: 7, type: A concurrency error occurred while saving the data., message: Job was saved by someone else.", concurrency.ToString());
            // Typed as the base class, yet the derived type survives, and its ErrorId is -1.
            var expired = RoundTrip<ServerException>(new SessionExpiredException());
            Assert.IsType<SessionExpiredException>(expired);
            Assert.True(ServerException.Equals(expired, ServerError.SessionExpired));
            Assert.Equal(-1, expired.ErrorId);
        }

        // J37: on a remoting client channel with the provider, an error page becomes a RemotingException
        // while real replies pass; by Content-Type (default) or, as configured, by the first line.
        [Theory]
        [InlineData(false, 500, "text/html", "<HTML><BODY>Service unavailable</BODY></HTML>", "<HTML><BODY>Service unavailable</BODY></HTML>")]
        [InlineData(true, 200, "text/plain", "Proxy error: login required\nRetry later.", "Proxy error: login requiredRetry later.")]
        public void ErrorPagesOnARemotingChannelBecomeRemotingExceptions(bool byFirstLine, int status, string contentType, string page, string expected)
        {
            // The default provider judges a reply by its Content-Type. The first case is a 500
            // text/html page.
            HttpErrorMessageSinkProvider provider = new HttpErrorMessageSinkProvider();
            if (byFirstLine)
            {
                // As read from a <provider useHeaders="false"><data data="Proxy error"/></provider> entry.
                var data = new SinkProviderData("data");
                data.Properties["data"] = "Proxy error";
                // The second case has status 200 and text/plain, so only its first line, which
                // starts with the configured text, marks it as an error. The expected message
                // shows the page lines joined with no separator.
                provider = new HttpErrorMessageSinkProvider(new Hashtable { { "useHeaders", "false" } }, new[] { data });
            }
            // Two ports: one for the real remoting server and one for the page server, which never
            // speaks remoting.
            int serverPort = FreePort();
            int pagePort = FreePort();
            var server = new HttpServerChannel("jfiles-server-" + serverPort, serverPort);
            ChannelServices.RegisterChannel(server, false);
            var service = new PingService();
            // The URI includes the port, so each run publishes under a name of its own.
            RemotingServices.Marshal(service, "ping" + serverPort + ".rem");
            HttpListener pageServer = ServePage(pagePort, status, contentType, page);
            HttpClientChannel client = RegisterClient(provider);
            try
            {
                var ping = (IPing)Activator.GetObject(typeof(IPing), "http://127.0.0.1:" + serverPort + "/ping" + serverPort + ".rem");
                // A real remoting reply must pass through the provider unchanged.
                Assert.Equal("pong job", ping.Ping("job"));

                // The page server answers any path, so this proxy always receives the fixed page
                // instead of a remoting reply.
                var broken = (IPing)Activator.GetObject(typeof(IPing), "http://127.0.0.1:" + pagePort + "/ping.rem");
                var error = Assert.Throws<RemotingException>(() => broken.Ping("job"));
                Assert.Equal(expected, error.Message);
            }
            finally
            {
                // The client channel is unregistered so its sink chain is not used by later tests
                // in the same process.
                ChannelServices.UnregisterChannel(client);
                pageServer.Close();
                RemotingServices.Disconnect(service);
                ChannelServices.UnregisterChannel(server);
            }
        }

        /// <summary>
        /// Client-side status; the mapping test expects EmailQueueStatus.Processed to arrive as
        /// Done.
        /// </summary>
        public enum RowStatus { Waiting = 0, Busy = 100, Done = 200 }

        /// <summary>The client-side analogue of an EmailQueue row.</summary>
        public class QueueRow
        {
            public Guid Id { get; set; }
            public string CustomerName { get; set; }
            public Guid? EmailId { get; set; }
            public EmailQueueType Type { get; set; }
            public RowStatus Status { get; set; }
            /// <summary>
            /// Declared long; the mapping test expects it to stay 0, while the queue test compares
            /// the server Priority with a boxed int 100.
            /// </summary>
            public long Priority { get; set; }
            /// <summary>
            /// Read-only, so the mapper cannot overwrite it and it still reads "client".
            /// </summary>
            public string Origin { get { return "client"; } }
        }

        // J38: server objects mapped onto client objects by name and type.
        [Fact]
        public void MapObjects_CopiesMatchingPropertiesOfServerObjects()
        {
            var email = new Email { Id = Guid.NewGuid(), ToId = Guid.NewGuid(), ToName = "Acme Barns" };
            var row = new EmailQueue(email) { Id = Guid.NewGuid(), Status = EmailQueueStatus.Processed };

            // The null entry yields no object, so exactly one row comes back.
            IList<QueueRow> mapped = MappingUtil.MapObjects<QueueRow>(new object[] { row, null });

            QueueRow client = mapped.Single();
            Assert.Equal(row.Id, client.Id);
            Assert.Equal("Acme Barns", client.CustomerName);
            Assert.Equal(email.Id, client.EmailId);
            Assert.Equal(EmailQueueType.Email, client.Type);
            Assert.Equal(RowStatus.Done, client.Status);
            Assert.Equal(0, client.Priority);
            Assert.Equal("client", client.Origin);
        }

        // J39: queue rows from an e-mail and a bulk send, their channel, and the messaging data around them.
        [Fact]
        public void EmailQueue_ClassifiesRows_AndMessagingDataRoundTrips()
        {
            var email = new Email { Id = Guid.NewGuid(), FromId = Guid.NewGuid(), FromName = "Sam Sales", ToId = Guid.NewGuid(), ToName = "Acme Barns" };
            var single = new EmailQueue(email);
            // The e-mail constructor takes the customer from the recipient and the author from the
            // sender, and starts at priority 100 and Pending.
            Assert.Equal(new object[] { email.ToId, "Acme Barns", email.FromId, "Sam Sales", 100, EmailQueueStatus.Pending },
                new object[] { single.CustomerLogicalId, single.CustomerName, single.AuthorLogicalId, single.AuthorName, single.Priority, single.Status });
            Assert.Equal(EmailQueueDispatchAction.SendEmail, EmailQueueDispatch.Classify(single));

            var send = new BulkEmailSend { Id = Guid.NewGuid(), QueueOffset = 30, CustomerName = "Acme Barns" };
            DateTime before = DateTime.UtcNow;
            var bulk = new EmailQueue(send);
            // The queue time is the construction time plus QueueOffset minutes, bracketed by the
            // clock before and after construction.
            Assert.InRange(bulk.QueueDateTime, before.AddMinutes(30), DateTime.UtcNow.AddMinutes(30));
            Assert.Equal(send.Id, bulk.BulkEmailId);
            // A bulk row gets priority 50, against 100 for a single e-mail.
            Assert.Equal(50, bulk.Priority);
            Assert.Equal(EmailQueueDispatchAction.SendBulkEmail, EmailQueueDispatch.Classify(bulk));

            // A series row carries series, step and e-mail ids; the refusal test drops the step id
            // and expects NotSupportedException.
            var series = new EmailQueue { Type = EmailQueueType.EmailSeries, EmailSeriesId = Guid.NewGuid(), EmailDripCampaignStepId = Guid.NewGuid(), EmailId = Guid.NewGuid() };
            Assert.Equal(EmailQueueDispatchAction.SendDripCampaignEmail, EmailQueueDispatch.Classify(series));

            // The two dates differ by one millisecond yet compare equal; an extra skipped address
            // makes the parameters differ.
            var a = new EmailRecipientListParameters { State = "TX", MinimumCreateDate = new DateTime(2024, 1, 1, 0, 0, 0, 1), SkipEmails = { "a@b.com" } };
            var b = new EmailRecipientListParameters { State = "TX", MinimumCreateDate = new DateTime(2024, 1, 1), SkipEmails = { "a@b.com" } };
            Assert.True(EmailRecipientListParameters.AreValuesEqual(a, b));
            b.SkipEmails.Add("c@d.com");
            Assert.False(EmailRecipientListParameters.AreValuesEqual(a, b));

            var message = new SerialMailMessage
            {
                Subject = "Quote 1234",
                Body = "<p>Your quote</p>",
                IsBodyHTML = true,
                MailPriority = MailPriority.High,
                MailFrom = new SerialMailAddress("sam@example.com", "Sam Sales"),
                MailTo = new List<SerialMailAddress> { new SerialMailAddress("buyer@example.com", "Buyer") },
                Attachments = new List<SerialMailAttachment> { new SerialMailAttachment(new byte[] { 1, 2, 3 }, "application/pdf", "quote.pdf") },
            };
            SerialMailMessage copy = RoundTrip(message);
            // ToString lists addresses only, leaving Cc, Bcc and ReplyTo empty when unset.
            Assert.Equal("Subject: Quote 1234, MailTo: buyer@example.com, Cc: , Bcc: , MailFrom: sam@example.com, ReplyTo: ", copy.ToString());
            Assert.Equal(new object[] { "<p>Your quote</p>", true, MailPriority.High, "Sam Sales", "quote.pdf", "application/pdf" },
                new object[] { copy.Body, copy.IsBodyHTML, copy.MailPriority, copy.MailFrom.DisplayName, copy.Attachments[0].FileName, copy.Attachments[0].MediaType });
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.Attachments[0].Buffer);
            Assert.Equal(new[] { "buyer@example.com", "Buyer" }, new[] { copy.MailTo[0].MailAddress.Address, copy.MailTo[0].MailAddress.DisplayName });

            // A last call 91 minutes ago with the default status counts as inactive; the theory
            // below shows Retry at 89 minutes and Ok at 600 minutes do not.
            var subscription = new ExchangeServerSubscription { LastCall = DateTime.UtcNow.AddMinutes(-91) };
            Assert.True(subscription.ShouldBeInactive);

            var barcode = new Barcode { BarcodeIdentity = 1000000 };
            Assert.Equal("4C92", barcode.BarcodeValue);
            // Clone keeps the identity from which BarcodeValue is derived.
            Assert.Equal(1000000, ((Barcode)barcode.Clone()).BarcodeIdentity);

            var hosts = new HostCollection { new Host { HostName = "steelbarns.example.com", Keyword = "Steel Barns & Sheds" } };
            // The keyword is lowercased, its spaces are dropped and & is escaped as %26; the
            // collection's HostName reports its single host.
            Assert.Equal("steelbarns%26sheds", hosts.KeywordUrl);
            Assert.Equal("steelbarns.example.com", hosts.HostName);
        }

        [Fact]
        public void Classify_RefusesRowsMissingTheirIdsAndUnknownTypes()
        {
            var noEmail = new EmailQueue { Type = EmailQueueType.Email };
            var noBulk = new EmailQueue { Type = EmailQueueType.BulkEmail };
            var noStep = new EmailQueue { Type = EmailQueueType.EmailSeries, EmailSeriesId = Guid.NewGuid(), EmailId = Guid.NewGuid() };
            // An undefined type value is refused even though it carries an e-mail id.
            var unknown = new EmailQueue { Type = (EmailQueueType)40, EmailId = Guid.NewGuid() };
            foreach (var row in new[] { noEmail, noBulk, noStep, unknown })
            {
                Assert.Throws<NotSupportedException>(() => EmailQueueDispatch.Classify(row));
            }
        }

        /// <summary>
        /// Each case keeps one condition false: Retry but under 90 minutes, or long past but status
        /// Ok.
        /// </summary>
        [Theory]
        [InlineData(ExchangeServerSubscriptionStatus.Retry, -89, false)]
        [InlineData(ExchangeServerSubscriptionStatus.Ok, -600, false)]
        public void ShouldBeInactive_OnlyForRetryOlderThanNinetyMinutes(ExchangeServerSubscriptionStatus status, int minutes, bool expected)
        {
            var subscription = new ExchangeServerSubscription { Status = status, LastCall = DateTime.UtcNow.AddMinutes(minutes) };
            Assert.Equal(expected, subscription.ShouldBeInactive);
        }
    }
}
