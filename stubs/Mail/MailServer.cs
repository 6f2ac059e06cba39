// Stands in for the mail server the support form mails to (smtp.strato.com in CalificationModalPanel.SendMail): an SMTP
// server on this machine, handing on to the SmtpServer package for the protocol, STARTTLS (with a certificate made at
// start) and the login, that writes each mail it receives (from, to, subject, body) to the log and to a file.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace StandIns.Mail
{
	public sealed class MailServer : MessageStore
	{
		public const string Host = "localhost";

		public int Port { get; }
		public string MailPath { get; }
		public X509Certificate2 Certificate { get; }

		private readonly object m_fileLock = new object();

		/// <summary>Starts listening on this machine's loopback at the port, writing the mails it receives to the file.</summary>
		public MailServer(int port, string mailPath)
		{
			Port = port;
			MailPath = Path.GetFullPath(mailPath);
			Certificate = MakeCertificate();

			ISmtpServerOptions options = new SmtpServerOptionsBuilder()
				.ServerName(Host)
				.Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(Certificate))
				.Build();
			ServiceProvider services = new ServiceProvider();
			services.Add(this);
			services.Add(new DelegatingUserAuthenticator((user, password) => UnityEngine.Debug.Log("[Mail] login " + user)));
			new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);
		}

		// A self-signed certificate for localhost, made anew at each start.
		private static X509Certificate2 MakeCertificate()
		{
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				CertificateRequest request = new CertificateRequest("CN=" + Host, key, HashAlgorithmName.SHA256);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddDnsName(Host);
				request.CertificateExtensions.Add(names.Build());
				using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1)))
					return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
			}
		}

		/// <summary>The mail client's check of a server certificate: this server's own certificate is the only one it trusts.</summary>
		public bool Trusts(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return certificate != null && certificate.GetCertHashString() == Certificate.GetCertHashString();
		}

		public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
		{
			MimeMessage message;
			using (MemoryStream stream = new MemoryStream(buffer.ToArray()))
				message = MimeMessage.Load(stream);
			string mail = "From: " + message.From + "\nTo: " + message.To + "\nSubject: " + message.Subject + "\n\n" + message.TextBody + "\n";
			lock (m_fileLock)
				File.AppendAllText(MailPath, mail + "\n");
			UnityEngine.Debug.Log("[Mail] received\n" + mail);
			return Task.FromResult(SmtpResponse.Ok);
		}
	}
}
