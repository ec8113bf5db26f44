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
		private void CreateXMLFile(MailMessage mailMessage, MapiMessage mapiMessage, string strXMLPath, string strFolderPath)
		{
			try
			{
				File.Copy (Path.Combine (AppContext.BaseDirectory, "messsage.dat"), strXMLPath, true);
				var arrCrXmlBata = File.ReadAllBytes (strXMLPath);
				var crXmlCtx = Encoding.UTF8.GetString (arrCrXmlBata);
				try
				{
					var messageCopyAttachmentList = string.Empty;
					var source111 = strFolderPath + "/" + "com.microsoft.__Attachments";
					if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
					{
						if (!Directory.Exists (source111))
						{
							Directory.CreateDirectory (source111);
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
								var fileName = string.Empty;
								if (attachment.LongFileName != null)
									fileName = (string)attachment.LongFileName;
								else if (attachment.DisplayName != null)
									fileName = attachment.DisplayName;
								else if (attachment.FileName != null)
									fileName = attachment.FileName;
								var destFile11 = AttachmentSavePath (source111, fileName);
								attachment.Save (destFile11);
								if (File.Exists(destFile11))
								{
									long fileSize = new FileInfo(destFile11).Length;
									var messageAttachmentList = "<messageAttachment xml:space=\"preserve\"" + " ";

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

									var intSize = "D";
									var strSize = fileSize.ToString (intSize);
									messageAttachmentList += "OPFAttachmentContentFileSize=" + "\"" + strSize + "\"" + " ";

									if (contentId.Length > 0)
									{
										messageAttachmentList += "OPFAttachmentContentID=" + "\"" + contentId + "\"" + " ";
									}
									messageAttachmentList += "OPFAttachmentContentType=" + "\"" + attachment.MimeTag.ToString() + "\"" + " ";
									messageAttachmentList += "OPFAttachmentName=" + "\"" + fileName + "\"" + " ";
									string localFilename = string.Empty;
									localFilename = destFile11.Remove (0, strDestFilePathTab3.Length + 1);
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
					foreach (Attachment attachment in mailMessage.Attachments)
					{
						try
						{
							var destFile11 = AttachmentSavePath (source111, attachment.Name);
							attachment.Save (destFile11);
							if (File.Exists(destFile11))
							{
								long fileSize = new FileInfo(destFile11).Length;
								var messageAttachmentList = "<messageAttachment xml:space=\"preserve\"" + " ";
								string extension = string.Empty;
								var extPos = attachment.Name.LastIndexOf (".");
								if (extPos != -1)
								{
									extension = attachment.Name.Substring (extPos + 1);
								}
								messageAttachmentList += "OPFAttachmentContentExtension=" + "\"" + extension + "\"" + " ";

								var intSize = "D";
								var strSize = fileSize.ToString (intSize);
								messageAttachmentList += "OPFAttachmentContentFileSize=" + "\"" + strSize + "\"" + " ";

								messageAttachmentList += "OPFAttachmentContentType=" + "\"" + attachment.ContentType.MediaType.ToString() + "\"" + " ";
								messageAttachmentList += "OPFAttachmentName=" + "\"" + attachment.Name + "\"" + " ";
								string localFilename = string.Empty;
								localFilename = destFile11.Remove (0, strDestFilePathTab3.Length + 1);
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
						messageCopyAttachmentList += "</OPFMessageCopyAttachmentList>";
						var messageCopyBase = "<OPFMessageCopyBody";
						var messageCopyPos = crXmlCtx.IndexOf(messageCopyBase, 0);
						crXmlCtx = crXmlCtx.Insert(messageCopyPos, messageCopyAttachmentList);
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
					var posMsgCopyBase = crXmlCtx.IndexOf(strMessageCopyBase, 0);
					var posMsgCopyEnd = crXmlCtx.IndexOf(strMessageCopyEnd, posMsgCopyBase);
					posMsgCopyEnd += strMessageCopyEnd.Length;
					crXmlCtx = crXmlCtx.Remove(posMsgCopyBase, (posMsgCopyEnd - posMsgCopyBase));
					var strMessageCopy = string.Empty;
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
					mailMessBody = mailMessBody.Replace("<", "&lt;");
					mailMessBody = mailMessBody.Replace(">", "&gt;");
					strMessageCopy = strMessageCopyBase + " xml:space=\"preserve\">" + mailMessBody + strMessageCopyEnd;
					crXmlCtx = crXmlCtx.Insert(posMsgCopyBase, strMessageCopy);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF006");
				}
				try
				{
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
						messageCopyCCAddressesList += "OPFContactEmailAddressType=\"0\"" + ">" + "</emailAddress>";
					}
					if (mailMessage.CC.Count > 0)
					{
						messageCopyCCAddressesList += "</OPFMessageCopyCCAddresses>";
					}
					if (mailMessage.CC.Count > 0 && messageCopyCCAddressesList.Length > 0)
					{
						var messageCopyBase = "<OPFMessageCopyToAddresses";
						var messageCopyPos = crXmlCtx.IndexOf(messageCopyBase, 0);
						crXmlCtx = crXmlCtx.Insert(messageCopyPos, messageCopyCCAddressesList);
					}
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF007");
				}
				try
				{
					var messageCopyBase = "<OPFMessageCopyFromAddresses";
					var messageCopyEnd = "</OPFMessageCopyFromAddresses>";
					var posMessageCopyBase = crXmlCtx.IndexOf(messageCopyBase, 0);
					var posMessageCopyEnd = crXmlCtx.IndexOf(messageCopyEnd, posMessageCopyBase);
					posMessageCopyEnd += messageCopyEnd.Length;
					crXmlCtx = crXmlCtx.Remove(posMessageCopyBase, (posMessageCopyEnd - posMessageCopyBase));
					var messageCopyFromAddressesList = "<OPFMessageCopyFromAddresses" + " xml:space=\"preserve\">";
					for (var i = 0; i < mailMessage.From.Count; i++)
					{
						var toDisplayName = mailMessage.From[i].User;
						var toAddress = mailMessage.From[i].Address;
						messageCopyFromAddressesList += "<emailAddress" + " xml:space=\"preserve\" ";
						messageCopyFromAddressesList += "OPFContactEmailAddressAddress=" + "\"" + System.Security.SecurityElement.Escape(toAddress) + "\"" + " ";
						messageCopyFromAddressesList += "OPFContactEmailAddressName=" + "\"" + System.Security.SecurityElement.Escape(toDisplayName) + "\"" + " ";
						messageCopyFromAddressesList += "OPFContactEmailAddressType=\"0\"" + ">" + "</emailAddress>";
					}
					messageCopyFromAddressesList += "</OPFMessageCopyFromAddresses>";
					crXmlCtx = crXmlCtx.Insert(posMessageCopyBase, messageCopyFromAddressesList);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF008");
				}
				try
				{
					var messageCopyBase = "<OPFMessageCopyToAddresses";
					var messageCopyEnd = "</OPFMessageCopyToAddresses>";
					var posMessageCopyBase = crXmlCtx.IndexOf(messageCopyBase, 0);
					var posMessageCopyEnd = crXmlCtx.IndexOf(messageCopyEnd, posMessageCopyBase);
					posMessageCopyEnd += messageCopyEnd.Length;
					crXmlCtx = crXmlCtx.Remove(posMessageCopyBase, (posMessageCopyEnd - posMessageCopyBase));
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
					crXmlCtx = crXmlCtx.Insert(posMessageCopyBase, messageCopyToAddressesList);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF009");
				}
				try
				{
					var mailSubjOpenBas = "<OPFMessageCopySubject";
					var mailSubjCloseBas = "</OPFMessageCopySubject>";
					var mailSubjPosFrom = crXmlCtx.IndexOf(mailSubjOpenBas, 0);
					var mailSubjPosTo = crXmlCtx.IndexOf(mailSubjCloseBas, mailSubjPosFrom);
					mailSubjPosTo += mailSubjCloseBas.Length;
					crXmlCtx = crXmlCtx.Remove(mailSubjPosFrom, (mailSubjPosTo - mailSubjPosFrom));
					var mailSubject = string.Empty;
					mailSubject = mailSubjOpenBas + " xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(mapiMessage.Subject) + mailSubjCloseBas;
					crXmlCtx = crXmlCtx.Insert(mailSubjPosFrom, mailSubject);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF010");
				}
				try
				{
					var mailDateOpenBa = "<OPFMessageCopyModDate";
					var mailDateCloseBa = "</OPFMessageCopyModDate>";
					var mailDatePosFrom = crXmlCtx.IndexOf(mailDateOpenBa, 0);
					var mailDatePosTo = crXmlCtx.IndexOf(mailDateCloseBa, mailDatePosFrom);
					mailDatePosTo += mailDateCloseBa.Length;
					crXmlCtx = crXmlCtx.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					var mailDate = mapiMessage.DeliveryTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = string.Empty;
					mailDateStr = mailDateOpenBa + " xml:space=\"preserve\">" + mailDate + mailDateCloseBa;
					crXmlCtx = crXmlCtx.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF011");
				}
				try
				{
					var mailDateOpenBa = "<OPFMessageCopyReceivedTime";
					var mailDateCloseBa = "</OPFMessageCopyReceivedTime>";
					var mailDatePosFrom = crXmlCtx.IndexOf(mailDateOpenBa, 0);
					var mailDatePosTo = crXmlCtx.IndexOf(mailDateCloseBa, mailDatePosFrom);
					mailDatePosTo += mailDateCloseBa.Length;;
					crXmlCtx = crXmlCtx.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					var mailDate = mapiMessage.DeliveryTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = string.Empty;
					mailDateStr = mailDateOpenBa + " xml:space=\"preserve\">" + mailDate + mailDateCloseBa;
					crXmlCtx = crXmlCtx.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF012");
				}
				try
				{
					var mailDateOpenBa = "<OPFMessageCopySentTime";
					var mailDateCloseBa = "</OPFMessageCopySentTime>";
					var mailDatePosFrom = crXmlCtx.IndexOf(mailDateOpenBa, 0);
					var mailDatePosTo = crXmlCtx.IndexOf(mailDateCloseBa, mailDatePosFrom);
					mailDatePosTo += mailDateCloseBa.Length;
					crXmlCtx = crXmlCtx.Remove(mailDatePosFrom, (mailDatePosTo - mailDatePosFrom));
					var mailDate = mapiMessage.ClientSubmitTime.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					var mailDateStr = string.Empty;
					mailDateStr = mailDateOpenBa + " xml:space=\"preserve\">" + mailDate + mailDateCloseBa;
					crXmlCtx = crXmlCtx.Insert(mailDatePosFrom, mailDateStr);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " CXF013");
				}
				if (mapiMessage.BodyType == BodyContentType.Html)
				{
					try
					{
						var mailHasHtmlOpenBa = "<OPFMessageGetHasHTML";
						var mailHasHtmlCloseBa = "</OPFMessageGetHasHTML>";
						var mailHasHtmlPosFrom = crXmlCtx.IndexOf(mailHasHtmlOpenBa, 0);
						var mailHasHtmlPosTo = crXmlCtx.IndexOf(mailHasHtmlCloseBa, mailHasHtmlPosFrom);
						mailHasHtmlPosTo += mailHasHtmlCloseBa.Length;
						crXmlCtx = crXmlCtx.Remove(mailHasHtmlPosFrom, (mailHasHtmlPosTo - mailHasHtmlPosFrom));
						var mailHasHtmlStr = mailHasHtmlOpenBa + " xml:space=\"preserve\">" + "1" + mailHasHtmlCloseBa;
						crXmlCtx = crXmlCtx.Insert(mailHasHtmlPosFrom, mailHasHtmlStr);
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " CXF014");
					}
				}
				File.WriteAllBytes(strXMLPath, System.Text.Encoding.UTF8.GetBytes(crXmlCtx));
			}
			catch(Exception ex)
			{
				var strLogText = string.Format( "{0} exception caught", ex);
				Log.WriteErrorLog (" " + strLogText + " CXF015");
			}
		}

		private static string AttachmentSavePath(string folder, string name)
		{
			var leaf = Path.GetFileName (name ?? string.Empty);
			if (string.IsNullOrEmpty (leaf) || leaf == "." || leaf == "..")
				throw new ArgumentException ("Invalid attachment file name", "name");
			return folder + "/" + leaf;
		}

		private void CreateOLMFile(string strFolderPath, string strOLMPath)
		{
			try
			{
				List<long> arrayOffsetsOfEntries = new List<long> ();
				string localFilename = string.Empty;
				string[] fileEntries = Directory.GetFileSystemEntries (strFolderPath, "*", SearchOption.AllDirectories);
				var DestinationFile2 = File.Create(strOLMPath);
				byte[] headerData = { 0x50, 0x4B, 0x03, 0x04, 0x2D, 0x00, 0x00, 0x08, 0x00, 0x00 };
				int numberEntries = 0;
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
						//save record start
						long position = DestinationFile2.Position;
						arrayOffsetsOfEntries.Add (position);

						DestinationFile2.Write(headerData, 0, 10);
						try
						{
							byte[] archiveTempHeaderBata3 = { 0x23, 0x3E, 0xA7, 0x4C};
							DestinationFile2.Write(archiveTempHeaderBata3, 0, 4);
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF01");
						}
						string uploadfile1 = string.Empty;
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
								DestinationFile2.Write(arrCrcData, 0, 4);
								archiveLen = content.Length;
								uploadfile1 = Encoding.UTF8.GetString(content);
							}
							else
							{
								byte[] arrCrcData = new byte[4];
								DestinationFile2.Write(arrCrcData, 0, 4);
							}
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF02");
						}
						byte[] archiveTempHeaderBata4 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
						DestinationFile2.Write(archiveTempHeaderBata4, 0, 8);
						string shortFileName = localFilename;
						// write header filename length
						short sNum = (short)Encoding.UTF8.GetByteCount(shortFileName);
						byte lowByte = (byte)sNum;
						DestinationFile2.WriteByte(lowByte);
						byte highByte = (byte)(sNum >> 8);
						DestinationFile2.WriteByte(highByte);
						byte[] archiveTempHeaderBata5 = { 0x14,  0x00};
						DestinationFile2.Write(archiveTempHeaderBata5, 0, 2);
						byte[] arrlocalFilename = Encoding.UTF8.GetBytes(shortFileName);
						DestinationFile2.Write(arrlocalFilename, 0, arrlocalFilename.Length);
						byte[] arrHeadBata3 = { 0x01,  0x00,  0x10,  0x00};
						DestinationFile2.Write(arrHeadBata3, 0, 4);
						byte[] arrArchiveLen = new byte[4];
						arrArchiveLen[3] = (byte)((archiveLen >> 24) & 0xFF);
						arrArchiveLen[2] = (byte)((archiveLen >> 16) & 0xFF);
						arrArchiveLen[1] = (byte)((archiveLen >> 8) & 0xFF);
						arrArchiveLen[0] = (byte)(archiveLen & 0xFF);
						DestinationFile2.Write(arrArchiveLen, 0, 4);
						byte[] uncompressedLen = { 0, 0, 0, 0 };
						DestinationFile2.Write(uncompressedLen, 0, 4);
						DestinationFile2.Write(arrArchiveLen, 0, 4);
						DestinationFile2.Write(uncompressedLen, 0, 4);
						if (fileInfo.Attributes != FileAttributes.Directory)
						{
							byte[] content1 = File.ReadAllBytes(fileName);
							DestinationFile2.Write(content1, 0, content1.Length);
						}
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " COF03");
					}
				}
				//how much data written
				long position1 = DestinationFile2.Position;
				//central directory header
				byte[] endMarkerHeaderBata = { 0x50, 0x4B, 0x01, 0x02, 0x2D, 0x00, 0x0A, 0x00, 0x00, 0x08, 0x00, 0x00 };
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
						
						DestinationFile2.Write(endMarkerHeaderBata, 0, 12);
						try
						{
							byte[] archiveTempHeaderBata3 = { 0x23, 0x3E, 0xA7, 0x4C};
							DestinationFile2.Write(archiveTempHeaderBata3, 0, 4);
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF04");
						}
						string uploadfile1 = string.Empty;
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
								DestinationFile2.Write(arrCrcData, 0, 4);
								archiveLen = content.Length;
								uploadfile1 = Encoding.UTF8.GetString(content);
							}
							else
							{
								byte[] arrCrcData = new byte[4];
								DestinationFile2.Write(arrCrcData, 0, 4);
							}
						}
						catch(Exception ex)
						{
							var strLogText = string.Format( "{0} exception caught", ex);
							Log.WriteErrorLog (" " + strLogText + " COF05");
						}
						byte[] archiveTempHeaderBata4 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
						DestinationFile2.Write(archiveTempHeaderBata4, 0, 8);
						string shortFileName = localFilename;
						// write header filename length
						short sNum = (short)Encoding.UTF8.GetByteCount(shortFileName);
						byte lowByte = (byte)sNum;
						DestinationFile2.WriteByte(lowByte);
						byte highByte = (byte)(sNum >> 8);
						DestinationFile2.WriteByte(highByte);
						byte[] centralDirectoryHead = { 0x1C,  0x00};
						DestinationFile2.Write(centralDirectoryHead, 0, 2);
						byte[] arrArchiveLen = new byte[8];
						DestinationFile2.Write(arrArchiveLen, 0, 8);
						byte[] archiveTempHeaderBata6 = { 0xED, 0x41, 0xFF,  0xFF,  0xFF,  0xFF};
						DestinationFile2.Write(archiveTempHeaderBata6, 0, 6);
						byte[] arrlocalFilename = Encoding.UTF8.GetBytes(shortFileName);
						DestinationFile2.Write(arrlocalFilename, 0, arrlocalFilename.Length);
						byte[] arrHeadBata3 = { 0x01,  0x00,  0x18,  0x00 };
						DestinationFile2.Write(arrHeadBata3, 0, 4);
						byte[] arrArchiveLen1 = new byte[4];
						arrArchiveLen1[3] = (byte)((archiveLen >> 24) & 0xFF);
						arrArchiveLen1[2] = (byte)((archiveLen >> 16) & 0xFF);
						arrArchiveLen1[1] = (byte)((archiveLen >> 8) & 0xFF);
						arrArchiveLen1[0] = (byte)(archiveLen & 0xFF);
						byte[] arrData = { 0,  0,  0,  0};
						DestinationFile2.Write(arrArchiveLen1, 0, 4);
						DestinationFile2.Write(arrData, 0, 4);
						DestinationFile2.Write(arrArchiveLen1, 0, 4);
						DestinationFile2.Write(arrData, 0, 4);
						byte[] filePosition = new byte[8];
						filePosition[7] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 56) & 0xFF);
						filePosition[6] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 48) & 0xFF);
						filePosition[5] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 40) & 0xFF);
						filePosition[4] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 32) & 0xFF);
						filePosition[3] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 24) & 0xFF);
						filePosition[2] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 16) & 0xFF);
						filePosition[1] = (byte)((arrayOffsetsOfEntries[positionCntr] >> 8) & 0xFF);
						filePosition[0] = (byte)(arrayOffsetsOfEntries[positionCntr] & 0xFF);
						DestinationFile2.Write(filePosition, 0, 8);
						positionCntr++;
					}
					catch(Exception ex)
					{
						var strLogText = string.Format( "{0} exception caught", ex);
						Log.WriteErrorLog (" " + strLogText + " COF06");
					}
				}
				long position2 = DestinationFile2.Position;
				//ending table info for archive directory
				byte[] tableHeader = { 0x50, 0x4B, 0x06, 0x06, 0x2C, 0x00, 0x00, 0x00,  0x00,  0x00,  0x00,  0x00,  0x2D,  0x00,  0x0A,  0x00 };
				try
				{
					DestinationFile2.Write(tableHeader, 0, tableHeader.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF07");
				}
				byte[] archiveTempHeaderBata7 = { 0, 0, 0, 0, 0, 0, 0, 0};
				DestinationFile2.Write(archiveTempHeaderBata7, 0, 8);
				//num records
				byte[] numentries1 = new byte[4];
				numentries1[3] = (byte)((arrayOffsetsOfEntries.Count >> 24) & 0xFF);
				numentries1[2] = (byte)((arrayOffsetsOfEntries.Count >> 16) & 0xFF);
				numentries1[1] = (byte)((arrayOffsetsOfEntries.Count >> 8) & 0xFF);
				numentries1[0] = (byte)(arrayOffsetsOfEntries.Count & 0xFF);
				DestinationFile2.Write(numentries1, 0, 4);
				DestinationFile2.Write(archiveTempHeaderBata7, 0, 4);
				DestinationFile2.Write(numentries1, 0, 4);
				DestinationFile2.Write(archiveTempHeaderBata7, 0, 4);
				//size of archive directory
				byte[] numentries2 = new byte[8];
				numentries2[7] = (byte)(((position2 - position1) >> 56) & 0xFF);
				numentries2[6] = (byte)(((position2 - position1) >> 48) & 0xFF);
				numentries2[5] = (byte)(((position2 - position1) >> 40) & 0xFF);
				numentries2[4] = (byte)(((position2 - position1) >> 32) & 0xFF);
				numentries2[3] = (byte)(((position2 - position1) >> 24) & 0xFF);
				numentries2[2] = (byte)(((position2 - position1) >> 16) & 0xFF);
				numentries2[1] = (byte)(((position2 - position1) >> 8) & 0xFF);
				numentries2[0] = (byte)((position2 - position1) & 0xFF);
				DestinationFile2.Write(numentries2, 0, 8);
				byte[] numentries3 = new byte[8];
				numentries3[7] = (byte)((position1 >> 56) & 0xFF);
				numentries3[6] = (byte)((position1 >> 48) & 0xFF);
				numentries3[5] = (byte)((position1 >> 40) & 0xFF);
				numentries3[4] = (byte)((position1 >> 32) & 0xFF);
				numentries3[3] = (byte)((position1 >> 24) & 0xFF);
				numentries3[2] = (byte)((position1 >> 16) & 0xFF);
				numentries3[1] = (byte)((position1 >> 8) & 0xFF);
				numentries3[0] = (byte)(position1 & 0xFF);
				DestinationFile2.Write(numentries3, 0, 8);
				//end marker header archive details

				byte[] archEnd = { 0x50, 0x4B, 0x06, 0x07 };
				try
				{
					DestinationFile2.Write(archEnd, 0, archEnd.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF08");
				}
				DestinationFile2.Write(archiveTempHeaderBata7, 0, 4);
				numentries3[7] = (byte)((position2 >> 56) & 0xFF);
				numentries3[6] = (byte)((position2 >> 48) & 0xFF);
				numentries3[5] = (byte)((position2 >> 40) & 0xFF);
				numentries3[4] = (byte)((position2 >> 32) & 0xFF);
				numentries3[3] = (byte)((position2 >> 24) & 0xFF);
				numentries3[2] = (byte)((position2 >> 16) & 0xFF);
				numentries3[1] = (byte)((position2 >> 8) & 0xFF);
				numentries3[0] = (byte)(position2 & 0xFF);
				DestinationFile2.Write(numentries3, 0, 8);
				DestinationFile2.WriteByte(0x01);
				DestinationFile2.Write(archiveTempHeaderBata7, 0, 3);
				//end archive marker
				byte[] archEnd1 = { 0x50, 0x4B, 0x05, 0x06 };
				try
				{
					DestinationFile2.Write(archEnd1, 0, archEnd1.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF09");
				}
				byte[] archEnd3 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00};
				try
				{
					DestinationFile2.Write(archEnd3, 0, archEnd3.Length);
				}
				catch(Exception ex)
				{
					var strLogText = string.Format( "{0} exception caught", ex);
					Log.WriteErrorLog (" " + strLogText + " COF010");
				}
				//end file creation
				DestinationFile2.Close ();
			}
			catch(Exception ex)
			{
				var strLogText = string.Format( "{0} exception caught", ex);
				Log.WriteErrorLog (" " + strLogText + " COF011");
			}
		}

		[Outlet]
		private NSButton ActLic { get; set; }

		[Outlet]
		private NSButton BackButton { get; set; }

		[Outlet]
		private NSBox Box1 { get; set; }
	}
}
