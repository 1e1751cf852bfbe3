/*
 * Writes order mails into the mail queue with their attachment rows, or mails a customer the order
 * list at once. Send builds its HTML from the customer's order details and hands it to the client
 * that ConfiguredClient builds from the mailSettings section.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Threading.Tasks;
using CellDe_ModelLayer;
using ModelLayer_Transaction;

namespace BussinessLayer
{
    public partial class SendEmail
    {
        /// <summary>Queues a mail about an order with its attachments (files kept on the SFTP server when IsSftpLocation).</summary>
        public long AddToMailQueue(CellDe_ModelLayer.EmailQueue email)
        {
            // The queue row goes in first because each attachment row stores its id as
            // EmailQueueID.
            long id = Db.Insert(@"INSERT INTO EmailQueue (EmailTo, EmailSubject, EmailBodyContent, SubscriberId, EventId)
                VALUES (@EmailTo, @EmailSubject, @EmailBodyContent, @SubscriberId, @EventId)",
                new { email.EmailTo, email.EmailSubject, email.EmailBodyContent, email.SubscriberId, email.EventId });
            // A null Attachments list queues the mail with no attachment rows; every file takes
            // the mail's OrderDetailID and IsSftpLocation, not values of its own.
            foreach (var file in email.Attachments ?? new List<AttachmentsFiles>())
                Db.Execute(@"INSERT INTO EmailQueueAttachment (EmailQueueID, OrderDetailID, FileName, FilePath, IsSftpLocation)
                    VALUES (@id, @OrderDetailID, @FileName, @FilePath, @IsSftpLocation)", new { id, email.OrderDetailID, file.FileName, file.FilePath, email.IsSftpLocation });
            return id;
        }

        /// <summary>Mails the customer the order (detail) at once, through the SMTP settings of system.net/mailSettings (the pickup folder).</summary>
        public Task Send(OrderDetails details)
        {
            var customer = Db.Query<CustomerModel>("SELECT EmailAddress, FirstName, LastName FROM Customer WHERE CustomerID = @CustomerID", new { details.CustomerID }).FirstOrDefault();
            // With no such customer nothing is sent, and the caller still gets a completed task.
            if (customer == null) return Task.CompletedTask;
            // When OrderDetailID is null the filter lets every detail of the customer's orders
            // through; otherwise only that one detail is listed.
            var rows = Db.QueryArray(@"SELECT d.OrderDetailID, d.Make, d.Model, d.IMEI, d.CurrencySymbol, d.QuotedPrice, d.OrderStatus FROM OrderDetail d
                JOIN Orders o ON o.OrderID = d.OrderID WHERE o.CustomerID = @CustomerID AND (@OrderDetailID IS NULL OR d.OrderDetailID = @OrderDetailID)",
                new { details.CustomerID, details.OrderDetailID });
            // Each row's text is HTML-encoded as a whole before it goes into its list item, so
            // markup in the data shows as plain text.
            string body = "<p>Dear " + WebUtility.HtmlEncode(customer.FirstName) + ",</p><p>your orders:</p><ul>"
                + string.Concat(rows.Select(r => "<li>" + WebUtility.HtmlEncode(r["OrderDetailID"] + ": " + r["Make"] + " " + r["Model"] + " (IMEI " + r["IMEI"] + "), "
                    + r["CurrencySymbol"] + " " + r["QuotedPrice"] + ", " + r["OrderStatus"]) + "</li>")) + "</ul>"
                + (details.IsDeviceMismatched ? "<p>The device received does not match the device ordered.</p>" : "");
            // The mail is sent synchronously inside Send, so the task returned below is already
            // complete.
            using (var mail = new MailMessage(ConfigurationManager.AppSettings["EmailFrom"], customer.EmailAddress, "Your order " + details.OrderDetailID, body) { IsBodyHtml = true })
            using (var smtp = ConfiguredClient())
                smtp.Send(mail);
            return Task.CompletedTask;
        }

        /// <summary>An SmtpClient of system.net/mailSettings/smtp, with its delivery method and pickup folder, which Mono's SmtpClient does not take from there.</summary>
        public static SmtpClient ConfiguredClient()
        {
            var smtp = new SmtpClient();
            var config = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // The delivery method and pickup folder are copied from the section by hand, so mail
            // goes where the configuration says.
            smtp.DeliveryMethod = config.DeliveryMethod;
            smtp.PickupDirectoryLocation = config.SpecifiedPickupDirectory.PickupDirectoryLocation;
            return smtp;
        }
    }
}
