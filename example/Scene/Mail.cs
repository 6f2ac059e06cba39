using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using StandIns.Mail;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        // The support form mails to the mail server stand-in on this machine: TAPHERO_MAIL_PORT is the port it listens on
        // (default: a free one), TAPHERO_MAIL the file it writes the mails it receives to (default mail.txt).
        private const string MAIL_PORT_SETTING = "TAPHERO_MAIL_PORT";
        private const string MAIL_SETTING = "TAPHERO_MAIL";

        private static MailServer s_mailServer;

        private void WireMail()
        {
            if (s_mailServer == null)
            {
                string port = Environment.GetEnvironmentVariable(MAIL_PORT_SETTING);
                s_mailServer = new MailServer(port != null ? int.Parse(port, CultureInfo.InvariantCulture) : FreePort(), Environment.GetEnvironmentVariable(MAIL_SETTING) ?? "mail.txt");
#pragma warning disable SYSLIB0014 // SmtpClient checks the server's certificate with ServicePointManager's callback: it trusts this one only
                ServicePointManager.ServerCertificateValidationCallback = s_mailServer.Trusts;
#pragma warning restore SYSLIB0014
            }
            Component rate = ((GameObject)GetField(SceneObject("ModalPanelModel"), "CalificationModalPanelPrefab")).GetComponent(GameType("CalificationModalPanel"));
            Set(rate, "MailHost", MailServer.Host);
            Set(rate, "MailPort", s_mailServer.Port);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
