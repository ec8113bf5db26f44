// Stand-in for Aspose.Email's MAPI (Outlook) message types (a paid library this machine cannot
// have): only the members MacMBoxExport calls, read from a MimeKit message; .msg files are
// written by MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType { PlainText, Html }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
    }

    public class MapiProperty
    {
        readonly string value;

        internal MapiProperty(string value) { this.value = value; }

        public string GetString() => value;
    }

    public class MapiMessage
    {
        readonly MimeMessage mime;

        MapiMessage(MimeMessage mime)
        {
            this.mime = mime;
            Attachments = mime.BodyParts.OfType<MimePart>().Where(part => part.IsAttachment || (part.ContentId != null && !(part is TextPart)))
                .Select(part => new MapiAttachment(part)).ToList();
        }

        /// <summary>
        /// The options are ignored; every message is read from its MIME form alike.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options) => new MapiMessage(message.Mime);

        public DateTime DeliveryTime => mime.Date.DateTime;

        /// <summary>The message's Date header, set by the sender's client when it sent it.</summary>
        public DateTime ClientSubmitTime => mime.Date.DateTime;

        public string Subject => mime.Subject ?? "";

        public string Body => mime.TextBody ?? Regex.Replace(BodyHtml, "<[^>]*>", "");

        public string BodyHtml => mime.HtmlBody ?? "";

        public BodyContentType BodyType => mime.HtmlBody != null ? BodyContentType.Html : BodyContentType.PlainText;

        public string SenderEmailAddress => mime.From.Mailboxes.FirstOrDefault()?.Address ?? "";

        public string DisplayTo => Display(mime.To);

        public string DisplayCc => Display(mime.Cc);

        static string Display(InternetAddressList list) => string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));

        public List<MapiAttachment> Attachments { get; }

        public void Save(string fileName)
        {
            using var file = File.Create(fileName);
            Save(file);
        }

        internal void Save(Stream stream)
        {
            using var eml = new MemoryStream();
            mime.WriteTo(eml);
            eml.Position = 0;
            MsgKit.Converter.ConvertEmlToMsg(eml, stream);
        }
    }

    public class MapiAttachment
    {
        readonly MimePart part;

        internal MapiAttachment(MimePart part)
        {
            this.part = part;
            if (part.ContentId != null)
                Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID] = new MapiProperty(part.ContentId);
        }

        public string LongFileName => part.FileName;

        public string DisplayName => part.FileName;

        public string FileName => part.FileName;

        public string Extension => Path.GetExtension(part.FileName);

        public string MimeTag => part.ContentType.MimeType;

        public Dictionary<long, MapiProperty> Properties { get; } = new Dictionary<long, MapiProperty>();

        public void Save(string fileName)
        {
            using var file = File.Create(fileName);
            part.Content.DecodeTo(file);
        }
    }
}
