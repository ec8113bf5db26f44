/*
 * Turns one parsed mail message into an XML record, and packs a whole folder tree into one archive
 * file. CreateXMLFile copies a template file to the target path, saves the message's attachments
 * into an attachment folder under strFolderPath, and rewrites tagged sections of the template with
 * the attachments, body, addresses, subject, times and HTML flag. AttachmentSavePath reduces each
 * attachment name to a bare file name inside that folder. CreateOLMFile walks every file and
 * directory under a folder. It writes a record plus raw contents for each, then directory records
 * that point back at them, then closing records. Failures in each step are logged with a short
 * code and that step is skipped rather than rethrown.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using System.Text;
	using Aspose.Email;
	using Aspose.Email.Mapi;
	using System.Collections.Generic;
 using CoreGraphics;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Builds the XML by splicing text, not by parsing it. Each section is found with IndexOf
		/// on its opening tag and on the closing tag after it, removed, and rebuilt at the same
		/// position. Every section has its own try block, so a missing tag or a bad value skips
		/// only that section and the rest is still written. The file is saved once, at the end.
		/// mailMessage supplies the attachments and addresses; mapiMessage supplies the body,
		/// subject and times.
		/// </summary>
		private void CreateXMLFile(MailMessage mailMessage, MapiMessage mapiMessage, string strXMLPath, string strFolderPath)
		{
			try
			{
				// The template overwrites strXMLPath and is then read back, so the file holds the
				// unedited template until the final write. If the copy fails, CXF015 is logged and
				// nothing else runs.
				File.Copy (Path.Combine (AppContext.BaseDirectory, "messsage.dat"), strXMLPath, true);
				var xmlText = Encoding.UTF8.GetString (File.ReadAllBytes (strXMLPath));
				try
				{
					// Holds the attachment-list fragment. It stays empty when neither message has
					// attachments, and then nothing is inserted below.
					var messageCopyAttachmentList = string.Empty;
					var attachmentFolder = strFolderPath + "/" + "com.microsoft.__Attachments";
					// The folder and the opening list tag are created under the same condition as
					// the closing tag further down, so the fragment gets both tags or neither.
					if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
					{
						if (!Directory.Exists (attachmentFolder))
						{
							Directory.CreateDirectory (attachmentFolder);
						}
						try
						{
							messageCopyAttachmentList = "<OPFMessageCopyAttachmentList" + " xml:space=\"preserve\">";
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " CXF001");
						}
					}
					// A MAPI attachment is saved and listed only when its display name appears
					// somewhere in the HTML body text. The other entries in this collection are
					// skipped.
					var mapiAttachments = mapiMessage.Attachments;
					for (var ia = 0; ia < mapiAttachments.Count; ia++)
					{
						var attachment = mapiAttachments[ia];
						if (mapiMessage.BodyHtml.Contains(attachment.DisplayName))
						{
							try
							{
								var contentId = string.Empty;
								try
								{
									// The content ID comes from whichever content-ID property is
									// present, preferring PR_ATTACH_CONTENT_ID. When neither
									// exists or reading fails, it stays empty and no content-ID
									// attribute is written.
									if (attachment.Properties.ContainsKey (MapiPropertyTag.PR_ATTACH_CONTENT_ID) || attachment.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
									{
										contentId = attachment.Properties.ContainsKey (MapiPropertyTag.PR_ATTACH_CONTENT_ID) ? attachment.Properties [MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString () : attachment.Properties [MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString ();
									}
								}
								catch(Exception ex)
								{
									var strLogText = string.Format( "{0} exception caught", ex);
									Log.WriteErrorLog (" " + strLogText + " CXF002");
								}
								// The name falls back from the long file name to the display name
								// to the short file name. If all are null it stays empty,
								// AttachmentSavePath throws, and this attachment is skipped under
								// CXF003.
								var fileName = string.Empty;
								if (attachment.LongFileName != null)
									fileName = attachment.LongFileName;
								else if (attachment.DisplayName != null)
									fileName = attachment.DisplayName;
								else if (attachment.FileName != null)
									fileName = attachment.FileName;
								var attachmentPath = AttachmentSavePath (attachmentFolder, fileName);
								attachment.Save (attachmentPath);
								// Metadata is written only for a file that exists after Save, and
								// the size is read from that saved file on disk.
								if (File.Exists(attachmentPath))
								{
									long fileSize = new FileInfo(attachmentPath).Length;
									var messageAttachmentList = "<messageAttachment xml:space=\"preserve\"" + " ";

									// Without an Extension value, the extension is the text after
									// the last dot of the name, without the dot. For example,
									// "report.final.pdf" gives "pdf", and a name with no dot gives
									// an empty attribute.
									string extension = string.Empty;
									if (attachment.Extension != null)
										extension = attachment.Extension;
									else
									{
										var extPos = fileName.LastIndexOf (".");
										if (extPos != -1)
										{
											extension = fileName.Substring (extPos + 1);
										}
									}
									messageAttachmentList += "OPFAttachmentContentExtension=" + "\"" + extension + "\"" + " ";

									// "D" writes the byte count as plain decimal digits with no
									// grouping, so 20480 becomes "20480".
									var strSize = fileSize.ToString ("D");
									messageAttachmentList += "OPFAttachmentContentFileSize=" + "\"" + strSize + "\"" + " ";

									if (contentId.Length > 0)
									{
										messageAttachmentList += "OPFAttachmentContentID=" + "\"" + contentId + "\"" + " ";
									}
									messageAttachmentList += "OPFAttachmentContentType=" + "\"" + attachment.MimeTag.ToString() + "\"" + " ";
									messageAttachmentList += "OPFAttachmentName=" + "\"" + fileName + "\"" + " ";
									// The URL is the saved path with the strDestFilePathTab3
									// prefix and the separator after it cut off. With root "/out"
									// and path "/out/Inbox/com.microsoft.__Attachments/a.pdf", it
									// becomes "Inbox/com.microsoft.__Attachments/a.pdf". Remove
									// throws on a path shorter than the prefix, which skips the
									// attachment.
									string localFilename = attachmentPath.Remove (0, strDestFilePathTab3.Length + 1);
									// Any backslashes become forward slashes, so the URL uses one
									// separator style.
									localFilename = localFilename.Replace ('\\', '/');
									messageAttachmentList += "OPFAttachmentURL=" + "\"" + localFilename + "\"" + "></messageAttachment>";
									messageCopyAttachmentList += messageAttachmentList;
								}
							}
							catch(Exception ex)
							{
								var strLogText = string.Format( "{0} exception caught", ex);
								Log.WriteErrorLog (" " + strLogText + " CXF003");
							}
						}
					}
					// Every attachment of mailMessage is saved and listed without the body-name
					// check used above. Its extension always comes from the name, and no content
					// ID is written.
					foreach (Attachment attachment in mailMessage.Attachments)
					{
						try
						{
							var attachmentPath = AttachmentSavePath (attachmentFolder, attachment.Name);
							attachment.Save (attachmentPath);
							if (File.Exists(attachmentPath))
							{
								long fileSize = new FileInfo(attachmentPath).Length;
								var messageAttachmentList = "<messageAttachment xml:space=\"preserve\"" + " ";
								string extension = string.Empty;
								var extPos = attachment.Name.LastIndexOf (".");
								if (extPos != -1)
								{
									extension = attachment.Name.Substring (extPos + 1);
								}
								messageAttachmentList += "OPFAttachmentContentExtension=" + "\"" + extension + "\"" + " ";

								var strSize = fileSize.ToString ("D");
								messageAttachmentList += "OPFAttachmentContentFileSize=" + "\"" + strSize + "\"" + " ";

								messageAttachmentList += "OPFAttachmentContentType=" + "\"" + attachment.ContentType.MediaType.ToString() + "\"" + " ";
								messageAttachmentList += "OPFAttachmentName=" + "\"" + attachment.Name + "\"" + " ";
								string localFilename = attachmentPath.Remove (0, strDestFilePathTab3.Length + 1);
								localFilename = localFilename.Replace ('\\', '/');
								messageAttachmentList += "OPFAttachmentURL=" + "\"" + localFilename + "\"" + "></messageAttachment>";
								messageCopyAttachmentList += messageAttachmentList;
							}
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " CXF004");
						}
					}
					// Check to make sure we appended an attachment list or else there'll be gaps in the XML
					if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
					{
						// The finished list is inserted directly before the first
						// "<OPFMessageCopyBody" tag. If the template lacks that tag, IndexOf gives
						// -1, Insert throws, and CXF005 leaves the text without a list.
						messageCopyAttachmentList += "</OPFMessageCopyAttachmentList>";
						var messageCopyBase = "<OPFMessageCopyBody";
						var messageCopyPos = xmlText.IndexOf(messageCopyBase, 0);
						xmlText = xmlText.Insert(messageCopyPos, messageCopyAttachmentList);
					}
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF005");
				}
				try
				{
					var strMessageCopyBase = string.Empty;
					var strMessageCopyEnd = string.Empty;
					// Which body section is replaced depends on the MAPI body type: the HTML body
					// tag for HTML messages, the plain body tag otherwise. Positions are searched
					// again because the earlier insert has shifted the text.
					if (mapiMessage.BodyType == BodyContentType.Html)
					{
						strMessageCopyBase = "<OPFMessageCopyHTMLBody";
						strMessageCopyEnd = "</OPFMessageCopyHTMLBody>";
					}
					else
					{
						strMessageCopyBase = "<OPFMessageCopyBody";
						strMessageCopyEnd = "</OPFMessageCopyBody>";
					}
					var posMsgCopyBase = xmlText.IndexOf(strMessageCopyBase, 0);
					// The end tag is searched from the start tag onward, and its length is added,
					// so the removed span runs from the opening '<' through the closing '>'. For
					// example, a start at 100 and "</OPFMessageCopyBody>" (21 chars) at 180 give
					// an end of 201, so 101 characters are removed.
					var posMsgCopyEnd = xmlText.IndexOf(strMessageCopyEnd, posMsgCopyBase);
					posMsgCopyEnd += strMessageCopyEnd.Length;
					xmlText = xmlText.Remove(posMsgCopyBase, (posMsgCopyEnd - posMsgCopyBase));
					var mailMessBody = string.Empty;
					if (mapiMessage.BodyType == BodyContentType.Html)
					{
						mailMessBody = mapiMessage.BodyHtml;
					}
					else
					{
						mailMessBody = mapiMessage.Body;
					}
					// escape any XML reserved chacters
					mailMessBody = mailMessBody.Replace("&", "&amp;");
					// Ampersands are replaced before these two; otherwise the '&' of each new &lt;
					// or &gt; would be escaped again into &amp;lt;. Quotes are left alone because
					// the body is element text, not an attribute value.
					mailMessBody = mailMessBody.Replace("<", "&lt;");
					mailMessBody = mailMessBody.Replace(">", "&gt;");
					// The rebuilt element keeps xml:space="preserve" and is inserted where the old
					// one started, so the sections stay in the template's order.
					var strMessageCopy = strMessageCopyBase + " xml:space=\"preserve\">" + mailMessBody + strMessageCopyEnd;
					xmlText = xmlText.Insert(posMsgCopyBase, strMessageCopy);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF006");
				}
				try
				{
					// A CC block is built only when there is at least one CC address, and it goes
					// just before the To-addresses tag. Nothing is removed here, so the block is
					// added to whatever the template already holds at that point.
					var messageCopyCCAddressesList = string.Empty;
					if (mailMessage.CC.Count > 0)
					{
						messageCopyCCAddressesList  = "<OPFMessageCopyCCAddresses" + " xml:space=\"preserve\">";
					}
					for (var i = 0; i < mailMessage.CC.Count; i++)
					{
						var ccDisplayName = mailMessage.CC[i].User;
						var ccAddress = mailMessage.CC[i].Address;
						messageCopyCCAddressesList += "<emailAddress" + " xml:space=\"preserve\" ";
						messageCopyCCAddressesList += "OPFContactEmailAddressAddress=" + "\"" + ccAddress + "\"" + " ";
						messageCopyCCAddressesList += "OPFContactEmailAddressName=" + "\"" + ccDisplayName + "\"" + " ";
						// Every address entry is written with type "0".
						messageCopyCCAddressesList += "OPFContactEmailAddressType=\"0\"" + ">" + "</emailAddress>";
					}
					if (mailMessage.CC.Count > 0)
					{
						messageCopyCCAddressesList += "</OPFMessageCopyCCAddresses>";
					}
					if (mailMessage.CC.Count > 0 && messageCopyCCAddressesList.Length > 0)
					{
						var messageCopyBase = "<OPFMessageCopyToAddresses";
						var messageCopyPos = xmlText.IndexOf(messageCopyBase, 0);
						xmlText = xmlText.Insert(messageCopyPos, messageCopyCCAddressesList);
					}
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF007");
				}
				try
				{
					// The template's From section is always replaced; with no senders, an empty
					// element is written. SecurityElement.Escape turns &, <, >, double quote and
					// apostrophe into entities, so a quote in a name can't end the double-quoted
					// attribute.
					var messageCopyBase = "<OPFMessageCopyFromAddresses";
					var messageCopyEnd = "</OPFMessageCopyFromAddresses>";
					var posMessageCopyBase = xmlText.IndexOf(messageCopyBase, 0);
					var posMessageCopyEnd = xmlText.IndexOf(messageCopyEnd, posMessageCopyBase);
					posMessageCopyEnd += messageCopyEnd.Length;
					xmlText = xmlText.Remove(posMessageCopyBase, (posMessageCopyEnd - posMessageCopyBase));
					var messageCopyFromAddressesList = "<OPFMessageCopyFromAddresses" + " xml:space=\"preserve\">";
					for (var i = 0; i < mailMessage.From.Count; i++)
					{
						var fromDisplayName = mailMessage.From[i].User;
						var fromAddress = mailMessage.From[i].Address;
						messageCopyFromAddressesList += "<emailAddress" + " xml:space=\"preserve\" ";
						messageCopyFromAddressesList += "OPFContactEmailAddressAddress=" + "\"" + System.Security.SecurityElement.Escape(fromAddress) + "\"" + " ";
						messageCopyFromAddressesList += "OPFContactEmailAddressName=" + "\"" + System.Security.SecurityElement.Escape(fromDisplayName) + "\"" + " ";
						messageCopyFromAddressesList += "OPFContactEmailAddressType=\"0\"" + ">" + "</emailAddress>";
					}
					messageCopyFromAddressesList += "</OPFMessageCopyFromAddresses>";
					xmlText = xmlText.Insert(posMessageCopyBase, messageCopyFromAddressesList);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF008");
				}
				try
				{
					// This repeats the From step on the To section. The CC block inserted earlier
					// sits before the To start tag, so this search still lands on the To tag
					// itself.
					var messageCopyBase = "<OPFMessageCopyToAddresses";
					var messageCopyEnd = "</OPFMessageCopyToAddresses>";
					var posMessageCopyBase = xmlText.IndexOf(messageCopyBase, 0);
					var posMessageCopyEnd = xmlText.IndexOf(messageCopyEnd, posMessageCopyBase);
					posMessageCopyEnd += messageCopyEnd.Length;
					xmlText = xmlText.Remove(posMessageCopyBase, (posMessageCopyEnd - posMessageCopyBase));
					var messageCopyToAddressesList = "<OPFMessageCopyToAddresses" + " xml:space=\"preserve\">";
					for (var i = 0; i < mailMessage.To.Count; i++)
					{
						var toDisplayName = mailMessage.To[i].User;
						var toAddress = mailMessage.To[i].Address;
						messageCopyToAddressesList += "<emailAddress" + " xml:space=\"preserve\" ";
						messageCopyToAddressesList += "OPFContactEmailAddressAddress=" + "\"" + System.Security.SecurityElement.Escape(toAddress) + "\"" + " ";
						messageCopyToAddressesList += "OPFContactEmailAddressName=" + "\"" + System.Security.SecurityElement.Escape(toDisplayName) + "\"" + " ";
						messageCopyToAddressesList += "OPFContactEmailAddressType=\"0\"" + ">" + "</emailAddress>";
					}
					messageCopyToAddressesList += "</OPFMessageCopyToAddresses>";
					xmlText = xmlText.Insert(posMessageCopyBase, messageCopyToAddressesList);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF009");
				}
				try
				{
					var subjectOpenTag = "<OPFMessageCopySubject";
					var subjectCloseTag = "</OPFMessageCopySubject>";
					var mailSubjPosFrom = xmlText.IndexOf(subjectOpenTag, 0);
					var mailSubjPosTo = xmlText.IndexOf(subjectCloseTag, mailSubjPosFrom);
					mailSubjPosTo += subjectCloseTag.Length;
					xmlText = xmlText.Remove(mailSubjPosFrom, (mailSubjPosTo - mailSubjPosFrom));
					// The subject comes from the MAPI message and is escaped the same way as the
					// address attributes.
					var mailSubject = subjectOpenTag + " xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(mapiMessage.Subject) + subjectCloseTag;
					xmlText = xmlText.Insert(mailSubjPosFrom, mailSubject);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF010");
				}
				try
				{
					var dateOpenTag = "<OPFMessageCopyModDate";
					var dateCloseTag = "</OPFMessageCopyModDate>";
					var mailDatePosFrom = xmlText.IndexOf(dateOpenTag, 0);
					var mailDatePosTo = xmlText.IndexOf(dateCloseTag, mailDatePosFrom);
					mailDatePosTo += dateCloseTag.Length;
					xmlText = xmlText.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					// The mod date is taken from DeliveryTime as yyyy-MM-dd, a literal T, then
					// HH:mm:ss, with no time-zone suffix. The invariant culture keeps digits and
					// separators the same under any system locale.
					var mailDate = mapiMessage.DeliveryTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = dateOpenTag + " xml:space=\"preserve\">" + mailDate + dateCloseTag;
					xmlText = xmlText.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF011");
				}
				try
				{
					var dateOpenTag = "<OPFMessageCopyReceivedTime";
					var dateCloseTag = "</OPFMessageCopyReceivedTime>";
					var mailDatePosFrom = xmlText.IndexOf(dateOpenTag, 0);
					var mailDatePosTo = xmlText.IndexOf(dateCloseTag, mailDatePosFrom);
					mailDatePosTo += dateCloseTag.Length;
					xmlText = xmlText.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					// The received time uses the same DeliveryTime value and format as the mod
					// date above.
					var mailDate = mapiMessage.DeliveryTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = dateOpenTag + " xml:space=\"preserve\">" + mailDate + dateCloseTag;
					xmlText = xmlText.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF012");
				}
				try
				{
					var dateOpenTag = "<OPFMessageCopySentTime";
					var dateCloseTag = "</OPFMessageCopySentTime>";
					var mailDatePosFrom = xmlText.IndexOf(dateOpenTag, 0);
					var mailDatePosTo = xmlText.IndexOf(dateCloseTag, mailDatePosFrom);
					mailDatePosTo += dateCloseTag.Length;
					xmlText = xmlText.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					// The sent time differs from the two above only in its source,
					// ClientSubmitTime.
					var mailDate = mapiMessage.ClientSubmitTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = dateOpenTag + " xml:space=\"preserve\">" + mailDate + dateCloseTag;
					xmlText = xmlText.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF013");
				}
				// The has-HTML flag is set to "1" only for HTML bodies; otherwise the template's
				// own value stays.
				if (mapiMessage.BodyType == BodyContentType.Html)
				{
					try
					{
						var hasHtmlOpenTag = "<OPFMessageGetHasHTML";
						var hasHtmlCloseTag = "</OPFMessageGetHasHTML>";
						var mailHasHtmlPosFrom = xmlText.IndexOf(hasHtmlOpenTag, 0);
						var mailHasHtmlPosTo = xmlText.IndexOf(hasHtmlCloseTag, mailHasHtmlPosFrom);
						mailHasHtmlPosTo += hasHtmlCloseTag.Length;
						xmlText = xmlText.Remove(mailHasHtmlPosFrom, (mailHasHtmlPosTo - mailHasHtmlPosFrom));
						var mailHasHtmlStr = hasHtmlOpenTag + " xml:space=\"preserve\">" + "1" + hasHtmlCloseTag;
						xmlText = xmlText.Insert(mailHasHtmlPosFrom, mailHasHtmlStr);
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " CXF014");
					}
				}
				// The edited text is written back as UTF-8 over the copied template in one step. A
				// failure here is logged as CXF015.
				File.WriteAllBytes(strXMLPath, System.Text.Encoding.UTF8.GetBytes(xmlText));
			}
			catch(Exception ex)
			{
				var strLogText = string.Format( "{0} exception caught", ex);
				Log.WriteErrorLog (" " + strLogText + " CXF015");
			}
		}

		/// <summary>
		/// Keeps only the last path segment of an attachment name, so files land directly in
		/// folder; for example, "../../notes.txt" becomes "notes.txt". Null, empty, a name ending
		/// in a separator, "." and ".." leave no usable segment and raise ArgumentException, which
		/// each caller catches per attachment.
		/// </summary>
		private static string AttachmentSavePath(string folder, string name)
		{
			var leaf = Path.GetFileName (name ?? string.Empty);
			if (string.IsNullOrEmpty (leaf) || leaf == "." || leaf == "..")
				throw new ArgumentException ("Invalid attachment file name", "name");
			return folder + "/" + leaf;
		}

		/// <summary>
		/// Writes strOLMPath in three stages. First, each entry gets a record with a fixed header,
		/// a checksum, sizes, a relative name and its raw bytes. Second, a pass over the same entry
		/// list writes directory records that repeat those fields and add each record's start
		/// offset. Third, closing records give the entry count and the directory's size, start and
		/// end. Multi-byte numbers are written low byte first. Both passes read every file again,
		/// so files should stay unchanged during the call for the directory to match the records.
		/// </summary>
		private void CreateOLMFile(string strFolderPath, string strOLMPath)
		{
			try
			{
				// Holds the start offset of each record, in entry order. The second pass reads
				// these back through positionCntr, and their Count is written as the entry count.
				List<long> arrayOffsetsOfEntries = new List<long> ();
				string localFilename = string.Empty;
				// The entry list is read once and reused by both passes, so directory records come
				// in the same order as the records they point to. Directories are entries too.
				string[] fileEntries = Directory.GetFileSystemEntries (strFolderPath, "*", SearchOption.AllDirectories);
				// File.Create replaces any existing file at strOLMPath. The stream is written
				// strictly forward, so every offset below is just its Position at that moment.
				var olmFile = File.Create(strOLMPath);
				byte[] headerData = { 0x50, 0x4B, 0x03, 0x04, 0x2D, 0x00, 0x00, 0x08, 0x00, 0x00 };
				int numberEntries = 0;
				foreach (string fileName in fileEntries)
				{
					try
					{
						FileInfo fileInfo = new FileInfo(fileName);
						// The stored name is the path relative to strFolderPath; folder "/tmp/x"
						// and entry "/tmp/x/Inbox/m.xml" give "Inbox/m.xml". An entry whose
						// attributes equal Directory gets a trailing slash and no data.
						localFilename = fileName.Remove (0, strFolderPath.Length + 1);
						if (fileInfo.Attributes == FileAttributes.Directory)
						{
							localFilename += "/";
						}
						numberEntries++;
						//save record start
						long position = olmFile.Position;
						// Position is read before any byte of the record is written, so it marks
						// the record's first byte.
						arrayOffsetsOfEntries.Add (position);

						olmFile.Write(headerData, 0, 10);
						try
						{
							// Every entry gets the same fixed time-and-date bytes, not the file's
							// own timestamp.
							byte[] dosTimeAndDate = { 0x23, 0x3E, 0xA7, 0x4C};
							olmFile.Write(dosTimeAndDate, 0, 4);
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF01");
						}
						int archiveLen = 0;
						try
						{
							// A file gets the Crc32.CountCrc value of its whole contents, low byte
							// first; 0xA1B2C3D4 would be written D4 C3 B2 A1. A directory gets
							// four zero bytes and a length of 0.
							if (fileInfo.Attributes != FileAttributes.Directory)
							{
								byte[] content = File.ReadAllBytes(fileName);
								var crc = Crc32.CountCrc(content);
								var arrCrcData = new byte[4];
								arrCrcData[3] = (byte)((crc >> 24) & 0xFF);
								arrCrcData[2] = (byte)((crc >> 16) & 0xFF);
								arrCrcData[1] = (byte)((crc >> 8) & 0xFF);
								arrCrcData[0] = (byte)(crc & 0xFF);
								olmFile.Write(arrCrcData, 0, 4);
								archiveLen = content.Length;
							}
							else
							{
								byte[] arrCrcData = new byte[4];
								olmFile.Write(arrCrcData, 0, 4);
							}
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF02");
						}
						// The real sizes are not written here; they follow the name, in the block
						// that zip64ExtraHeader opens.
						byte[] zip64SizeMarkers = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
						olmFile.Write(zip64SizeMarkers, 0, 8);
						// write header filename length
						short nameLength = (short)Encoding.UTF8.GetByteCount(localFilename);
						// This is the byte count of the UTF-8 name, not its character count,
						// written low byte then high. A 7-byte name gives 07 00, and a 300-byte
						// name gives 2C 01.
						byte lowByte = (byte)nameLength;
						olmFile.WriteByte(lowByte);
						byte highByte = (byte)(nameLength >> 8);
						olmFile.WriteByte(highByte);
						// 0x14 is 20, the bytes written after the name: the 4-byte
						// zip64ExtraHeader plus two 8-byte sizes. Its third byte, 0x10 (16),
						// matches those two sizes.
						byte[] extraFieldLength = { 0x14,  0x00};
						olmFile.Write(extraFieldLength, 0, 2);
						byte[] arrlocalFilename = Encoding.UTF8.GetBytes(localFilename);
						olmFile.Write(arrlocalFilename, 0, arrlocalFilename.Length);
						byte[] zip64ExtraHeader = { 0x01,  0x00,  0x10,  0x00};
						olmFile.Write(zip64ExtraHeader, 0, 4);
						// Each size is the four low bytes of archiveLen followed by four zero
						// bytes. It is written twice with the same length because the contents go
						// in unchanged.
						byte[] arrArchiveLen = new byte[4];
						arrArchiveLen[3] = (byte)((archiveLen >> 24) & 0xFF);
						arrArchiveLen[2] = (byte)((archiveLen >> 16) & 0xFF);
						arrArchiveLen[1] = (byte)((archiveLen >> 8) & 0xFF);
						arrArchiveLen[0] = (byte)(archiveLen & 0xFF);
						olmFile.Write(arrArchiveLen, 0, 4);
						byte[] sizeHighBytes = { 0, 0, 0, 0 };
						olmFile.Write(sizeHighBytes, 0, 4);
						olmFile.Write(arrArchiveLen, 0, 4);
						olmFile.Write(sizeHighBytes, 0, 4);
						// The raw file bytes follow the header without compression; the file is
						// read from disk again for this.
						if (fileInfo.Attributes != FileAttributes.Directory)
						{
							byte[] content1 = File.ReadAllBytes(fileName);
							olmFile.Write(content1, 0, content1.Length);
						}
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " COF03");
					}
				}
				//how much data written
				long centralDirectoryStart = olmFile.Position;
				//central directory header
				byte[] centralHeader = { 0x50, 0x4B, 0x01, 0x02, 0x2D, 0x00, 0x0A, 0x00, 0x00, 0x08, 0x00, 0x00 };
				// positionCntr rises only when a directory record is complete, and it indexes
				// arrayOffsetsOfEntries in step with the first pass.
				int positionCntr = 0;
				numberEntries = 0;
				foreach (string fileName in fileEntries)
				{
					try
					{
						FileInfo fileInfo = new FileInfo(fileName);
						localFilename = fileName.Remove (0, strFolderPath.Length + 1);
						if (fileInfo.Attributes == FileAttributes.Directory)
						{
							localFilename += "/";
						}
						numberEntries++;
						
						olmFile.Write(centralHeader, 0, 12);
						try
						{
							byte[] dosTimeAndDate = { 0x23, 0x3E, 0xA7, 0x4C};
							olmFile.Write(dosTimeAndDate, 0, 4);
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF04");
						}
						int archiveLen = 0;
						try
						{
							if (fileInfo.Attributes != FileAttributes.Directory)
							{
								byte[] content = File.ReadAllBytes(fileName);
								var crc = Crc32.CountCrc(content);
								var arrCrcData = new byte[4];
								arrCrcData[3] = (byte)((crc >> 24) & 0xFF);
								arrCrcData[2] = (byte)((crc >> 16) & 0xFF);
								arrCrcData[1] = (byte)((crc >> 8) & 0xFF);
								arrCrcData[0] = (byte)(crc & 0xFF);
								olmFile.Write(arrCrcData, 0, 4);
								archiveLen = content.Length;
							}
							else
							{
								byte[] arrCrcData = new byte[4];
								olmFile.Write(arrCrcData, 0, 4);
							}
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF05");
						}
						byte[] zip64SizeMarkers = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
						olmFile.Write(zip64SizeMarkers, 0, 8);
						// write header filename length
						short nameLength = (short)Encoding.UTF8.GetByteCount(localFilename);
						byte lowByte = (byte)nameLength;
						olmFile.WriteByte(lowByte);
						byte highByte = (byte)(nameLength >> 8);
						olmFile.WriteByte(highByte);
						// 0x1C is 28: the 4-byte zip64ExtraHeader plus three 8-byte values, namely
						// the two sizes and the record offset. Its third byte, 0x18 (24), counts
						// those three values.
						byte[] extraFieldLength = { 0x1C,  0x00};
						olmFile.Write(extraFieldLength, 0, 2);
						// These eight zero bytes and the six bytes of modeAndZip64Offset complete
						// the fixed part of the directory record before the name.
						byte[] commentDiskAndAttributes = new byte[8];
						olmFile.Write(commentDiskAndAttributes, 0, 8);
						byte[] modeAndZip64Offset = { 0xED, 0x41, 0xFF,  0xFF,  0xFF,  0xFF};
						olmFile.Write(modeAndZip64Offset, 0, 6);
						byte[] arrlocalFilename = Encoding.UTF8.GetBytes(localFilename);
						olmFile.Write(arrlocalFilename, 0, arrlocalFilename.Length);
						byte[] zip64ExtraHeader = { 0x01,  0x00,  0x18,  0x00 };
						olmFile.Write(zip64ExtraHeader, 0, 4);
						byte[] arrArchiveLen = new byte[4];
						arrArchiveLen[3] = (byte)((archiveLen >> 24) & 0xFF);
						arrArchiveLen[2] = (byte)((archiveLen >> 16) & 0xFF);
						arrArchiveLen[1] = (byte)((archiveLen >> 8) & 0xFF);
						arrArchiveLen[0] = (byte)(archiveLen & 0xFF);
						byte[] sizeHighBytes = { 0,  0,  0,  0};
						olmFile.Write(arrArchiveLen, 0, 4);
						olmFile.Write(sizeHighBytes, 0, 4);
						olmFile.Write(arrArchiveLen, 0, 4);
						olmFile.Write(sizeHighBytes, 0, 4);
						// The record's start offset from the first pass is written as 8 bytes, low
						// first; offset 0x1234 becomes 34 12 00 00 00 00 00 00.
						byte[] filePosition = new byte[8];
						filePosition[7] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 56) & 0xFF);
						filePosition[6] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 48) & 0xFF);
						filePosition[5] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 40) & 0xFF);
						filePosition[4] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 32) & 0xFF);
						filePosition[3] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 24) & 0xFF);
						filePosition[2] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 16) & 0xFF);
						filePosition[1] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 8) & 0xFF);
						filePosition[0] = (byte)(arrayOffsetsOfEntries[positionCntr] & 0xFF);
						olmFile.Write(filePosition, 0, 8);
						positionCntr++;
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " COF06");
					}
				}
				// This position is taken before any closing record, so the end minus
				// centralDirectoryStart is the size of the directory records alone. It is also
				// where the tableHeader record begins, and it is reused as an offset below.
				long centralDirectoryEnd = olmFile.Position;
				//ending table info for archive directory
				byte[] tableHeader = { 0x50, 0x4B, 0x06, 0x06, 0x2C, 0x00, 0x00, 0x00,  0x00,  0x00,  0x00,  0x00,  0x2D,  0x00,  0x0A,  0x00 };
				try
				{
					olmFile.Write(tableHeader, 0, tableHeader.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF07");
				}
				// zeroBytes is shared padding; the later writes use its first 3, 4 or 8 bytes.
				byte[] zeroBytes = { 0, 0, 0, 0, 0, 0, 0, 0};
				olmFile.Write(zeroBytes, 0, 8);
				//num records
				byte[] entryCount = new byte[4];
				// The count is written twice, each time as 4 bytes plus 4 zero bytes. It counts
				// recorded offsets, that is, entries whose record start was reached in the first
				// pass.
				entryCount[3] = (byte)((arrayOffsetsOfEntries.Count >> 24) & 0xFF);
				entryCount[2] = (byte)((arrayOffsetsOfEntries.Count >> 16) & 0xFF);
				entryCount[1] = (byte)((arrayOffsetsOfEntries.Count >> 8) & 0xFF);
				entryCount[0] = (byte)(arrayOffsetsOfEntries.Count & 0xFF);
				olmFile.Write(entryCount, 0, 4);
				olmFile.Write(zeroBytes, 0, 4);
				olmFile.Write(entryCount, 0, 4);
				olmFile.Write(zeroBytes, 0, 4);
				//size of archive directory
				byte[] directorySize = new byte[8];
				// A directory running from offset 5000 to 5600 gives 600 = 0x258, written 58 02 00
				// 00 00 00 00 00.
				directorySize[7] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 56) & 0xFF);
				directorySize[6] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 48) & 0xFF);
				directorySize[5] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 40) & 0xFF);
				directorySize[4] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 32) & 0xFF);
				directorySize[3] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 24) & 0xFF);
				directorySize[2] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 16) & 0xFF);
				directorySize[1] = (byte)(((centralDirectoryEnd - centralDirectoryStart) >> 8) & 0xFF);
				directorySize[0] = (byte)((centralDirectoryEnd - centralDirectoryStart) & 0xFF);
				olmFile.Write(directorySize, 0, 8);
				// The directory's start offset lets a reader reach the directory from the end of
				// the file.
				byte[] offsetBytes = new byte[8];
				offsetBytes[7] = (byte)((centralDirectoryStart >> 56) & 0xFF);
				offsetBytes[6] = (byte)((centralDirectoryStart >> 48) & 0xFF);
				offsetBytes[5] = (byte)((centralDirectoryStart >> 40) & 0xFF);
				offsetBytes[4] = (byte)((centralDirectoryStart >> 32) & 0xFF);
				offsetBytes[3] = (byte)((centralDirectoryStart >> 24) & 0xFF);
				offsetBytes[2] = (byte)((centralDirectoryStart >> 16) & 0xFF);
				offsetBytes[1] = (byte)((centralDirectoryStart >> 8) & 0xFF);
				offsetBytes[0] = (byte)(centralDirectoryStart & 0xFF);
				olmFile.Write(offsetBytes, 0, 8);
				//end marker header archive details

				byte[] zip64LocatorSignature = { 0x50, 0x4B, 0x06, 0x07 };
				try
				{
					olmFile.Write(zip64LocatorSignature, 0, zip64LocatorSignature.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF08");
				}
				olmFile.Write(zeroBytes, 0, 4);
				// offsetBytes is reused for centralDirectoryEnd, the start of the tableHeader
				// record. A 1 and three zero bytes follow it.
				offsetBytes[7] = (byte)((centralDirectoryEnd >> 56) & 0xFF);
				offsetBytes[6] = (byte)((centralDirectoryEnd >> 48) & 0xFF);
				offsetBytes[5] = (byte)((centralDirectoryEnd >> 40) & 0xFF);
				offsetBytes[4] = (byte)((centralDirectoryEnd >> 32) & 0xFF);
				offsetBytes[3] = (byte)((centralDirectoryEnd >> 24) & 0xFF);
				offsetBytes[2] = (byte)((centralDirectoryEnd >> 16) & 0xFF);
				offsetBytes[1] = (byte)((centralDirectoryEnd >> 8) & 0xFF);
				offsetBytes[0] = (byte)(centralDirectoryEnd & 0xFF);
				olmFile.Write(offsetBytes, 0, 8);
				olmFile.WriteByte(0x01);
				olmFile.Write(zeroBytes, 0, 3);
				//end archive marker
				byte[] endSignature = { 0x50, 0x4B, 0x05, 0x06 };
				try
				{
					olmFile.Write(endSignature, 0, endSignature.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF09");
				}
				// The final record carries only fixed bytes; the real counts and offsets exist
				// only in the closing records written before it.
				byte[] endRecordMarkers = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00};
				try
				{
					olmFile.Write(endRecordMarkers, 0, endRecordMarkers.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF010");
				}
				//end file creation
				olmFile.Close ();
			}
			catch(Exception ex)
			{
				var strLogText = string.Format( "{0} exception caught", ex);
				Log.WriteErrorLog (" " + strLogText + " COF011");
			}
		}

		/// <summary>
		/// Outlet properties are connected through Interface Builder and stay unset until the view
		/// has been loaded.
		/// </summary>
		[Outlet]
		private NSButton ActLic { get; set; }

		[Outlet]
		private NSButton BackButton { get; set; }

		[Outlet]
		private NSBox Box1 { get; set; }
	}
}
