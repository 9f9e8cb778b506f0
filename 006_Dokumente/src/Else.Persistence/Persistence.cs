/*
 * Reads and writes document archives: zip containers holding an XML document (a Brutto document or
 * an Auftrags document), an optional netto payload and up to two photo entries, any of which may
 * be encrypted. An entry stored unencrypted gets the suffix "0" appended to its name, and the
 * loaders use that suffix to decide whether to decrypt. Create and Save serialize the model to XML
 * in memory, optionally encrypt it, and add the entries to a zip obtained from the lazily cached
 * zip provider. Load goes through LoadFile, which decrypts the entries, upgrades old files through
 * the XSLT chain in Transform, deserializes the model and then attaches netto bytes and photos. A
 * separate pair of methods keeps office data (Dienststellen data) as an encrypted text file under
 * local application data and still reads the older plain XML file.
 */
namespace Else.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Security;
    using System.Text;
    using System.Xml;

    using AuftragsDaten.Xsd;

    using Else.Base.Cryptography;
    using Else.Base.Persistence;
    using Else.Base.Types;
    using Else.Base.Utils;
    using Else.Base.Zip;
    using Else.Model.Interfaces;
    using Else.Model.Persistence;
    using Else.Model.SessionData;
    using Else.Model.Types;
    using Else.ResourceLib.Properties;
    using Else.Xsd;
    using ApplicationInfoHelper = Else.Base.Utils.ApplicationInfoHelper;

    /// <summary>
    /// Implementation of IPersistence basic behave of reading and writing Else and Auftrags files.
    /// </summary>
    [Export(typeof(IPersistence))]
    public class Persistence : IModelPersistence, Else.Base.Persistence.IPersistence
    {
        /// <summary>
        ///  current Else document version
        /// </summary>
        public static string ElseDocumentVersionVersion = "1.5";

        /// <summary>
        /// current Auftrag document version
        /// </summary>
        public static string AuftragDocumentVersionVersion = "1.5";

        /// <summary>
        /// entry name of the brutto document
        /// </summary>
        public static readonly string FileNameBruttoDokument = "BruttoDokument";

        /// <summary>
        /// entry name of the bp image
        /// </summary>
        public static readonly string FileNameLichtbildBp = "Lichtbild";

        /// <summary>
        /// entry name of the mbp image
        /// </summary>
        public static readonly string FileNameLichtbildMbp = "Lichtbild_mbP";

        /// <summary>
        /// entry name of the netto document
        /// </summary>
        public static readonly string FileNameNettoDokument = "NettoDokument";

        /// <summary>
        /// entry name of the auftrags document
        /// </summary>
        public static readonly string FileNameAuftragsDokument = "AuftragsDokument";

        /// <summary>
        /// suffix of entries that are not encrypted
        /// </summary>
        public static readonly string FileNameDecryptedSuffix = "0";

        /// <summary>
        /// current version of Else document
        /// </summary>
        public const string ElseCurrentDocumentVersionVersion = "1.5";

        /// <summary>
        /// next version (not released) of Else document version
        /// </summary>
        public const string ElseNextDocumentVersionVersion = "1.6";

        /// <summary>
        /// current version of auftrags document
        /// </summary>
        public const string AuftragCurrentDocumentVersionVersion = "1.5";

        /// <summary>
        /// the next version (not released) of auftrags document
        /// </summary>
        public const string AuftragNextDocumentVersionVersion = "1.6";

        /// <summary>
        /// image barcode suffix identifier
        /// </summary>
        public const string IMAGE_BARCODE_SUFFIX = "5";

        /// <summary>
        /// Instance to the zip provider to access the zip files
        /// </summary>
        private Else.Base.Zip.IZipProvider zipProvider;

        /// <summary>
        /// Gets the name of the base path where this dll is located (applicationPath)
        /// </summary>
        private string BasePath => Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location);

        /// <summary>
        /// Gets the public key file path
        /// </summary>
        private string PubKeyFile => Path.Combine(BasePath, "publicKey.asc");

        /// <summary>
        /// Gets the zip provider
        /// </summary>
        private IZipProvider NewZipProvider
        {
            get
            {
                // Resolves the zip provider from IoC on first use and stores it in zipProvider, so
                // later calls on this instance reuse the same provider; each public method still
                // asks it for its own zip object through GetZip.
                return zipProvider ?? (zipProvider = IoC.Get<IZipProvider>());
            }
        }

        #region IPersistence Members

        /// <summary>
        /// Determines whether the specific file has encrypted contents.
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns><c>true</c> if file contents are encrypted, otherwise <c>false</c></returns>
        public bool HasEncryptedContent(string fileName)
        {
            // Only the Brutto and Auftrags document entries are inspected, so photo and netto
            // entries never affect the answer; the using block disposes the zip after the check
            // returns.
            using (var zip = this.NewZipProvider.GetZip())
            {
                zip.Load(fileName);
                return zip.IsEncryptedEntry(FileNameBruttoDokument)
                       || zip.IsEncryptedEntry(FileNameAuftragsDokument);
            }
        }

        /// <summary>
        /// Determines if the given file is an auftrags file
        /// </summary>
        /// <param name="fileName">the file name</param>
        /// <returns>true if the file is an auftrags file, otherwise false</returns>
        public bool IsAuftragFile(string fileName)
        {
            using (var zip = this.NewZipProvider.GetZip())
            {
                zip.Load(fileName);
                // HasEntry is called here with the exact entry names, without the "0" suffix that
                // HasFile adds further down; an archive qualifies through either its netto entry
                // or its Auftrags entry.
                return zip.HasEntry(FileNameNettoDokument)
                       || zip.HasEntry(FileNameAuftragsDokument);
            }
        }

        /// <summary>
        /// Creates the specified document model.
        /// </summary>
        /// <param name="docModel">The document model.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="role">The sue user role</param>
        /// <param name="encryptNetData">if netdata has to be encrypted</param>
        public void Create(IDocumentModel docModel, string fileName, UserRole role, bool encryptNetData)
        {
            // These locals are declared before the try block so that the finally block can close
            // the zip and dispose the streams and the crypto service, whichever step fails.
            IDocumentModel originalDocModel = null;
            Stream netDataStream = null;
            Stream entryStream = null;
            string barcode = string.Empty;
            var crypto = IoC.Get<ICryptography>();
            var zip = this.NewZipProvider.GetZip();
            try
            {
                // For the BP role the barcode is read before FinalizeDocument runs, and a separate
                // SiBe document is derived from the model with that barcode, the current time and
                // this assembly's informational version; only that derived document is written as
                // the Auftrags entry. For other roles the model itself is written, and barcode
                // stays empty.
                if (UserRole.BP.Equals(role))
                {
                    // The document that was created by SDE must be replicated.
                    barcode = docModel.VorgangsInformationen.Barcode;
                    docModel.FinalizeDocument();
                    originalDocModel = docModel.CreateSiBeDocument(barcode, DateTime.Now, Assembly.GetExecutingAssembly().GetInformationalVersion());
                }
                else
                {
                    docModel.FinalizeDocument();
                    originalDocModel = docModel;
                }

                // For roles other than BP the password is derived from an empty barcode.
                // Encryption requires all three of: the caller's flag, a non-empty password and a
                // role other than SiBe. Example: BP with encryptNetData true but an empty derived
                // password writes every entry unencrypted, under names ending in "0".
                var password = docModel.VorgangsInformationen.GetPasswordFormBarcode(barcode);
                encryptNetData = encryptNetData && !string.IsNullOrEmpty(password) && role != UserRole.SiBe;

                // The archive must be created before any AddEntryStream call; from here on the
                // finally block is responsible for closing it.
                zip.Create(fileName);

                using (var memoryStream = new MemoryStream())
                {
                    // Serializing into memory first lets the XML either be encrypted or copied as
                    // a whole. UTF-8, indentation and entitized newlines match the settings used
                    // by Save and by the transforms.
                    var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true, NewLineHandling = NewLineHandling.Entitize };

                    using (var writer = XmlWriter.Create(memoryStream, settings))
                    {
                        DocModelAuftragsDatenXmlStream.SerializeDocModel(originalDocModel, writer);
                        writer.Flush();
                        writer.Close();
                    }

                    // The writer leaves the position at the end of the XML; without rewinding, the
                    // encryption or the copy below would read zero bytes.
                    memoryStream.Position = 0;

                    entryStream = new MemoryStream();

                    if (encryptNetData)
                    {
                        // The Auftrags XML is encrypted symmetrically with the password derived
                        // from the barcode; LoadFile later needs the same password to read it.
                        crypto.EncryptSymmetric(memoryStream, entryStream, password);
                    }
                    else
                    {
                        memoryStream.CopyTo(entryStream);
                    }
                }

                // Rewind so that the zip reads the entry from its first byte.
                entryStream.Position = 0;

                // The entry name records the encryption state: an encrypted entry keeps the plain
                // name, and an unencrypted one gets "0" appended. HasEncryptedFile and HasFile in
                // LoadFile depend on this convention.
                zip.AddEntryStream(
                    FileNameAuftragsDokument + (encryptNetData ? string.Empty : FileNameDecryptedSuffix),
                    entryStream);

                // Netto bytes already present on the model are stored as they are, whatever the
                // value of encryptNetData. A netto document is generated only when those bytes are
                // missing and the role is BP.
                if (docModel.NettoDaten != null)
                {
                    netDataStream = new MemoryStream(docModel.NettoDaten);
                    zip.AddEntryStream(FileNameNettoDokument, netDataStream);
                }
                else if (role == UserRole.BP)
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true, NewLineHandling = NewLineHandling.Entitize };

                        using (var writer = XmlWriter.Create(memoryStream, settings))
                        {
                            // The netto XML is serialized from docModel itself, not from the SiBe
                            // copy that was written as the Auftrags entry.
                            DocModelNettoDatenXmlStream.SerializeDocModel(docModel, writer);
                            writer.Flush();
                            writer.Close();
                        }

                        memoryStream.Position = 0;
                        // RemoveNamspaces rewinds the input and returns either a new, rewound
                        // stream holding the transformed XML or, when no template is found, the
                        // input stream itself.
                        var stream = this.RemoveNamspaces(memoryStream);
                        netDataStream = new MemoryStream();

                        if (encryptNetData)
                        {
                            // Netto data is encrypted asymmetrically with the key file that sits
                            // next to this assembly, not with the password. The netto entry name
                            // never carries the "0" suffix, so LoadFile reads it as raw bytes in
                            // both cases.
                            crypto.EncryptAsymmetric(stream, netDataStream, this.PubKeyFile);
                        }
                        else
                        {
                            stream.CopyTo(netDataStream);
                        }
                    }

                    // Rewind the freshly filled stream before the zip reads it.
                    netDataStream.Position = 0;
                    zip.AddEntryStream(FileNameNettoDokument, netDataStream);
                }

                // If an AuftragsDokument is created, the 
                // barcode will be transformed as part of the filename. As
                // the file can be nullptr, we use an empty file.
                if (UserRole.BP.Equals(role))
                {
                    // BP archives receive an empty marker entry whose name is the hashed order
                    // identifier built from the barcode alone, without a birthday;
                    // HasOrderIdentifier later searches for such names. If the barcode matches
                    // neither format that CreateOrderIdentifier accepts, it returns null and no
                    // marker is written.
                    var zeroAuftragName = this.CreateOrderIdentifier(barcode);
                    if (!string.IsNullOrEmpty(zeroAuftragName))
                    {
                        using (Stream zeroStream = new MemoryStream())
                        {
                            zip.AddEntryStream(zeroAuftragName, zeroStream);
                        }
                    }

                    // The person's photo comes from the section 1 personal data first and falls
                    // back to section 2/3; it is null when neither is present.
                    var bp = docModel.Ue1Sicherheitserklaerung?.Personalien?.LichtbildDaten?.Image;

                    if (bp == null)
                    {
                        bp = docModel.Ue23Sicherheitserklaerung?.Personalien?.LichtbildDaten?.Image;
                    }

                    // Photos are written only when they contain at least one byte; an empty array
                    // is treated like no photo.
                    if (bp != null && bp.Length > 0)
                    {
                        // SetSubject stores the barcode followed by IMAGE_BARCODE_SUFFIX in the
                        // image metadata before the bytes are stored. Example: barcode "ABC" gives
                        // the subject "ABC5".
                        using (var imageStream = new MemoryStream(IoC.Get<IImageMetadata>().SetSubject(bp, barcode + IMAGE_BARCODE_SUFFIX)))
                        {
                            entryStream = new MemoryStream();
                            if (!encryptNetData)
                            {
                                imageStream.CopyTo(entryStream);
                            }
                            else
                            {
                                // Images use the HMAC variant of symmetric encryption with the
                                // same barcode password, and the entry name follows the same "0"
                                // suffix rule as the document entry.
                                crypto.EncryptSymmetricHMAC(imageStream, entryStream, password);
                            }
                        }

                        entryStream.Position = 0;
                        zip.AddEntryStream(FileNameLichtbildBp + (encryptNetData ? string.Empty : FileNameDecryptedSuffix), entryStream);
                    }

                    // The partner photo is taken only from the section 2/3 partner data; section 1
                    // has no partner.
                    var mbp = docModel.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien?.LichtbildDaten?.Image;

                    if (mbp != null && mbp.Length > 0)
                    {
                        using (var imageStream = new MemoryStream(IoC.Get<IImageMetadata>().SetSubject(mbp, barcode + IMAGE_BARCODE_SUFFIX)))
                        {
                            entryStream = new MemoryStream();
                            if (!encryptNetData)
                            {
                                imageStream.CopyTo(entryStream);
                            }
                            else
                            {
                                crypto.EncryptSymmetricHMAC(imageStream, entryStream, password);
                            }
                        }

                        entryStream.Position = 0;
                        zip.AddEntryStream(FileNameLichtbildMbp + (encryptNetData ? string.Empty : FileNameDecryptedSuffix), entryStream);
                    }
                }
                else if (role == UserRole.SiBe)
                {
                    // For SiBe the model must have an AuftragSicherheitserklaerung, because it is
                    // dereferenced without a null check. Both photos are stored under their "0"
                    // names, unencrypted, since encryptNetData is always false for SiBe at this
                    // point.
                    var securityDeclaration = docModel.AuftragSicherheitserklaerung;

                    var bp = securityDeclaration.LichtbildDatenBp?.Image;

                    if (bp != null && bp.Length > 0)
                    {
                        using (var imageStream = new MemoryStream(bp))
                        {
                            // The stream is rewound explicitly, although a MemoryStream built from
                            // an array already starts at position 0.
                            imageStream.Position = 0;
                            zip.AddEntryStream(FileNameLichtbildBp + FileNameDecryptedSuffix, imageStream);
                        }
                    }

                    var mbp = securityDeclaration.LichtbildDatenMbp?.Image;

                    if (mbp != null && mbp.Length > 0)
                    {
                        using (var imageStream = new MemoryStream(mbp))
                        {
                            imageStream.Position = 0;
                            zip.AddEntryStream(FileNameLichtbildMbp + FileNameDecryptedSuffix, imageStream);
                        }
                    }
                }
            }
            finally
            {
                // This cleanup runs on success and on failure: the zip is closed if it is still
                // open and then disposed, and after that the streams and the crypto service are
                // released. Create writes straight to fileName, without the FileSaveTransaction
                // that Save uses.
                if (zip != null)
                {
                    if (zip.IsOpen)
                    {
                        zip.Close();
                    }

                    zip.Dispose();
                    zip = null;
                }

                if (entryStream != null)
                {
                    entryStream.Dispose();
                }

                if (netDataStream != null)
                {
                    netDataStream.Dispose();
                }

                if (crypto != null)
                {
                    crypto.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves the specified document model.
        /// </summary>
        /// <param name="docModel">The document model to save</param>
        /// <param name="fileName">Name of the file to save to</param>
        /// <param name="doEncrypt">Indicates if data should be encrypted</param>
        /// <param name="password">The password to use for encryption, can be <c>null</c></param>
        /// <param name="role">The sue user role</param>
        public void Save(IDocumentModel docModel, string fileName, bool doEncrypt, string password, UserRole role)
        {
            // These locals live outside the try block so that the finally block can close the zip,
            // dispose the crypto service and decide whether to commit.
            System.IO.Stream nettoDtStream = null;
            System.IO.Stream stream = null;
            ICryptography crypto = IoC.Get<ICryptography>();
            IZip zip = this.NewZipProvider.GetZip();
            bool success = false;
            // All writing goes to the transaction's temporary file. Commit is reached only when
            // success was set, and the using block disposes the transaction in every case.
            using (FileSaveTransaction transaction = new FileSaveTransaction(fileName))
            {
                try
                {
                    // From here on fileName names the temporary file; only the transaction still
                    // knows the real target path.
                    fileName = transaction.TempFileName;

                    zip.Create(fileName);

                    // BP writes a Brutto document with DocModelElseXmlStream plus its photos, and
                    // SiBe writes an Auftrags document plus any netto bytes. For any other role
                    // the archive is created with no entries at all.
                    if (UserRole.BP.Equals(role))
                    {
                        docModel.FinalizeDocument();
                        // When encryption is requested without a password, an empty password is
                        // used instead; LoadFile likewise falls back to an empty password for an
                        // encrypted Brutto entry.
                        if (doEncrypt && password == null)
                        {
                            // Empty passwort if password is null but should be encrypted!
                            password = string.Empty;
                        }

                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Encoding = System.Text.Encoding.UTF8;
                            settings.Indent = true;
                            settings.NewLineHandling = NewLineHandling.Entitize;
                            using (XmlWriter writer = XmlWriter.Create(memoryStream, settings))
                            {
                                DocModelElseXmlStream.SerializeDocModel(docModel, writer);
                                writer.Flush();
                                writer.Close();
                            }

                            // Rewind after the writer is closed, so that the copy or the
                            // encryption starts at the beginning of the XML.
                            memoryStream.Position = 0;

                            stream = new MemoryStream();

                            if (!doEncrypt)
                            {
                                memoryStream.CopyTo(stream);
                            }
                            else
                            {
                                crypto.EncryptSymmetric(memoryStream, stream, password);
                            }
                        }

                        stream.Position = 0;
                        // The Brutto entry follows the naming rule: the plain name when encrypted,
                        // and the name plus "0" when stored as plain XML.
                        zip.AddEntryStream(FileNameBruttoDokument + (doEncrypt ? string.Empty : FileNameDecryptedSuffix), stream);

                        // try to get image from section 1 else from section 2/3
                        byte[] imageData = docModel.Ue1Sicherheitserklaerung?.Personalien?.LichtbildDaten?.Image;

                        if (imageData == null)
                        {
                            imageData = docModel.Ue23Sicherheitserklaerung?.Personalien?.LichtbildDaten?.Image;
                        }

                        // Unlike Create, Save stores the photo bytes without passing them through
                        // SetSubject, so no barcode metadata is added here.
                        if (imageData != null && imageData.Length > 0)
                        {
                            using (MemoryStream inImageStream = new MemoryStream(imageData))
                            {
                                stream = new MemoryStream();
                                if (!doEncrypt)
                                {
                                    inImageStream.CopyTo(stream);
                                }
                                else
                                {
                                    // Photos are encrypted with the HMAC variant and the same
                                    // password as the Brutto entry; LoadFile decrypts them with
                                    // DecryptSymmetricHMAC.
                                    crypto.EncryptSymmetricHMAC(inImageStream, stream, password);
                                }
                            }

                            stream.Position = 0;
                            zip.AddEntryStream(FileNameLichtbildBp + (doEncrypt ? string.Empty : FileNameDecryptedSuffix), stream);
                        }

                        // The partner photo exists only in section 2/3 and is skipped when it is
                        // null or empty.
                        byte[] imgData = docModel.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien?.LichtbildDaten?.Image;
                        if (imgData != null && imgData.Length > 0)
                        {
                            using (MemoryStream inImageStream = new MemoryStream(imgData))
                            {
                                stream = new MemoryStream();
                                if (!doEncrypt)
                                {
                                    inImageStream.CopyTo(stream);
                                }
                                else
                                {
                                    crypto.EncryptSymmetricHMAC(inImageStream, stream, password);
                                }
                            }

                            stream.Position = 0;
                            zip.AddEntryStream(FileNameLichtbildMbp + (doEncrypt ? string.Empty : FileNameDecryptedSuffix), stream);
                        }
                    }

                    // The SiBe branch is a separate if, not an else, but a role cannot be both BP
                    // and SiBe, so at most one branch runs. Setting doEncrypt to false means the
                    // encrypt path below is never taken, and password is ignored for SiBe.
                    if (role == UserRole.SiBe)
                    {
                        // a SDE document has no encrypted dataset
                        doEncrypt = false;
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Encoding = System.Text.Encoding.UTF8;
                            settings.Indent = true;
                            settings.NewLineHandling = NewLineHandling.Entitize;
                            using (XmlWriter writer = XmlWriter.Create(memoryStream, settings))
                            {
                                // The Auftrags XML is written from the model itself with the same
                                // writer settings as the Brutto path.
                                DocModelAuftragsDatenXmlStream.SerializeDocModel(docModel, writer);
                                writer.Flush();
                                writer.Close();
                            }

                            memoryStream.Position = 0;
                            stream = new MemoryStream();

                            if (!doEncrypt)
                            {
                                memoryStream.CopyTo(stream);
                            }
                            else
                            {
                                crypto.EncryptSymmetric(memoryStream, stream, password);
                            }
                        }

                        stream.Position = 0;

                        // With doEncrypt forced false, this name always ends in "0".
                        zip.AddEntryStream(
                            FileNameAuftragsDokument + (doEncrypt ? string.Empty : FileNameDecryptedSuffix),
                            stream);

                        // Netto bytes are copied into the archive as they are; if the model has
                        // none, no netto entry is written.
                        if (docModel.NettoDaten != null)
                        {
                            nettoDtStream = new MemoryStream(docModel.NettoDaten);
                            zip.AddEntryStream(FileNameNettoDokument, nettoDtStream);
                        }
                    }

                    // success is set only after every entry has been added; the commit in the
                    // finally block depends on it.
                    success = true;
                }
                catch (Exception)
                {
                    // The rethrow keeps the original exception. The finally block still runs, but
                    // it skips the commit.
                    throw;
                }
                finally
                {
                    // Close file with binary zipping
                    if (zip != null)
                    {
                        // The zip is closed and disposed before the commit, so the temporary file
                        // is complete before the transaction moves it over the target.
                        if (zip.IsOpen)
                        {
                            zip.Close();
                        }

                        zip.Dispose();
                        zip = null;
                    }

                    if (stream != null)
                    {
                        stream.Dispose();
                    }

                    if (crypto != null)
                    {
                        // The crypto service was resolved for this call alone and is disposed here
                        // with it.
                        crypto.Dispose();
                    }

                    if (transaction != null && success)
                    {
                        // The commit passes SessionData.IgnoreFileReplaceMetadataErrors through to
                        // the transaction's file replacement.
                        transaction.Commit(SessionData.IgnoreFileReplaceMetadataErrors);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the given file.
        /// </summary>
        /// <param name="fileName">Name of the file to load</param>
        /// <param name="password">The password to use for decryption, can be <c>null</c></param>
        /// <param name="role">The sue user role</param>
        /// <returns>The loaded document model</returns>
        public IDocumentModel Load(string fileName, string password, UserRole role)
        {
            // Public entry point; it forwards the call with the default person kind and check
            // kind.
            return this.LoadFile(fileName, password, role);
        }

        /// <summary>
        /// Creates the order identifier
        /// </summary>
        /// <param name="barcode">the barcode</param>
        /// <param name="birthday">the birthday</param>
        /// <returns>the hash</returns>
        public string CreateOrderIdentifier(string barcode, DateTime? birthday = null)
        {
            // Builds the key that gets hashed. A barcode of at least 17 characters with '-' at
            // index 8 contributes the eight characters after the dash, uppercased. A barcode of
            // exactly eight characters contributes itself unchanged. Any other barcode contributes
            // nothing. A birthday adds eight digits in yyyyMMdd form. Example: "abcdefgh-ijklmnop"
            // gives "IJKLMNOP".
            StringBuilder builder = new StringBuilder();

            if (barcode != null)
            {
                if (barcode.Length >= 17)
                {
                    if (barcode[8].Equals('-'))
                    {
                        builder.Append(barcode.Substring(9, 8).ToUpper());
                    }
                }
                else if (barcode.Length == 8)
                {
                    builder.Append(barcode);
                }
            }

            if (birthday != null)
            {
                builder.Append(birthday.Value.ToString("yyyyMMdd"));
            }

            // The result is the MD5 hash of the built string, or null when nothing contributed,
            // for example a 12-character barcode with no birthday.
            if (builder.Length > 0)
            {
                return SecureStringUtils.CreateMD5Hash(builder.ToString());
            }

            return null;
        }

        /// <summary>
        /// Determines if the corresponding file has a file with the given name
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="identifier">the identifier</param>
        /// <returns>true if the identifier exists, otherwise false</returns>
        public bool HasOrderIdentifier(string fileName, string identifier)
        {
            // Names are compared exactly and case-sensitively. Any exception, such as a missing
            // file or an unreadable archive, is swallowed and reported as false.
            bool result = false;
            try
            {
                using (var zip = this.NewZipProvider.GetZip())
                {
                    zip.Load(fileName);
                    result = Array.Exists(zip.StreamNames, sn => string.Equals(sn, identifier));
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// gets the current document file version
        /// </summary>
        public string CurrentDocumentVersion => ElseDocumentVersionVersion;

        #endregion

        #region Private helper methods

        /// <summary>
        /// Loads the Else or auftrags document file
        /// </summary>
        /// <param name="fileName">the filename</param>
        /// <param name="password">the file password</param>
        /// <param name="role">The sue user role</param>
        /// <param name="personKind">The person kind</param>
        /// <param name="checkKind">The check kind</param>
        /// <returns>The document model</returns>
        private IDocumentModel LoadFile(string fileName, string password, UserRole role, DeclarationPersonKind personKind = default, DeclarationCheckKind checkKind = default)
        {
            // As in Create and Save, the resources are declared before the try block so that the
            // finally block can release them.
            IDocumentModel docModel = null;
            System.IO.Stream stream = null;
            System.IO.Stream entryStream = null;
            ICryptography crypto = IoC.Get<ICryptography>();
            IZip zip = this.NewZipProvider.GetZip();
            string originalFileVersion = null;
            try
            {
                // The explicit existence check raises a localized FileNotFoundException before the
                // zip tries to load the path.
                if (!File.Exists(fileName))
                {
                    throw new FileNotFoundException(string.Format(Resources.error_FileNotFound, fileName));
                }

                zip.Load(fileName);
                // The Brutto entry is accepted under either name. HasEncryptedFile is true only
                // when the plain name exists without its "0" twin, so if both exist the "0" entry
                // is read as plain XML.
                if (this.HasFile(zip, FileNameBruttoDokument, true))
                {
                    bool isEncryptedFile = this.HasEncryptedFile(zip, FileNameBruttoDokument);

                    using (MemoryStream tmpStream = new MemoryStream())
                    {
                        if (!isEncryptedFile)
                        {
                            // Binary Else Document is not encrypted
                            stream = zip.GetEntryStream(FileNameBruttoDokument + FileNameDecryptedSuffix);
                            stream.CopyTo(tmpStream);
                        }
                        else
                        {
                            // Binary Else document is encrypted so we try to decrypt it with the given password or a blank one
                            if (string.IsNullOrEmpty(password))
                            {
                                // An encrypted Brutto entry without a password is tried with an
                                // empty one, which matches Save using an empty password when none
                                // was supplied.
                                password = string.Empty;
                            }

                            stream = zip.GetEntryStream(FileNameBruttoDokument);
                            try
                            {
                                // Any decryption failure is reported as an invalid password, with
                                // the original exception attached as the inner exception.
                                crypto.DecryptSymmetric(stream, tmpStream, password);
                            }
                            catch (Exception ex)
                            {
                                throw new ArgumentException(Resources.error_PasswordInvalid, ex);
                            }

                            tmpStream.Position = 0;
                            // A decryption that does not throw is still checked: output that does
                            // not start like XML is treated as a wrong password as well.
                            if (!tmpStream.StartsWithXml())
                            {
                                throw new ArgumentException(Resources.error_PasswordInvalid);
                            }
                        }

                        // Rewind after the XML check so that Transform reads the document from its
                        // first byte.
                        tmpStream.Position = 0;

                        try
                        {
                            // Transform upgrades the XML to ElseDocumentVersionVersion and
                            // compares the file's ApplicationVersion with this build; it also
                            // fills originalFileVersion, which is used after loading.
                            using (var inStream = this.Transform(tmpStream, ElseDocumentVersionVersion, true, fileName, ref originalFileVersion))
                            {
                                using (var reader = XmlReader.Create(inStream))
                                {
                                    docModel = DocModelElseXmlStream.DeserializeDocModel(reader, personKind, checkKind);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The versions are re-read only to enrich the error. A failure while
                            // reading them is swallowed, so the exception that is thrown still
                            // wraps the original deserialization error.
                            string documentVersion = null;
                            string applicationVersion = null;
                            string bpApplicationVersion = null;
                            try
                            {
                                tmpStream.Seek(0, SeekOrigin.Begin);
                                this.GetVersions(tmpStream, ref documentVersion, ref applicationVersion, ref bpApplicationVersion);
                            }
                            catch (Exception)
                            {
                            }

                            // The flag passed here tells whether the file's document version
                            // equals the current one; without the versions it is false.
                            throw new FailedToDeserializeException(fileName, documentVersion, applicationVersion, bpApplicationVersion, ElseDocumentVersionVersion.Equals(documentVersion), ex);
                        }
                    }
                }

                // The document may contain a auftrag
                if (this.HasFile(zip, FileNameAuftragsDokument, true))
                {
                    var isEncryptedFile = this.HasEncryptedFile(zip, FileNameAuftragsDokument);
                    using (var tmpStream = new MemoryStream())
                    {
                        // Unlike the Brutto path, an encrypted Auftrags entry without a password
                        // is an error rather than being tried with an empty one; Create only
                        // encrypts when its password is non-empty.
                        if (isEncryptedFile && string.IsNullOrEmpty(password))
                        {
                            throw new ArgumentException(Resources.error_PasswordMissing);
                        }

                        stream = zip.GetEntryStream(FileNameAuftragsDokument + (isEncryptedFile ? string.Empty : FileNameDecryptedSuffix));

                        try
                        {
                            if (isEncryptedFile)
                            {
                                crypto.DecryptSymmetric(stream, tmpStream, password);
                            }
                            else
                            {
                                stream.CopyTo(tmpStream);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only failures on the decrypt path are reported as an invalid
                            // password; an error while copying a plain entry is rethrown as it is.
                            if (isEncryptedFile)
                            {
                                throw new ArgumentException(Resources.error_PasswordInvalid, ex);
                            }

                            throw;
                        }

                        tmpStream.Position = 0;

                        // The XML check applies only to decrypted content; plain entries go
                        // straight on to Transform.
                        if (isEncryptedFile && !tmpStream.StartsWithXml())
                        {
                            throw new ArgumentException(Resources.error_PasswordInvalid);
                        }

                        try
                        {
                            // With isSueNotOrder false, Transform compares the file's
                            // bPApplicationVersion and also rejects files written by an
                            // application older than SessionData.MinSupportedVersion.
                            using (var inStream = this.Transform(tmpStream, AuftragDocumentVersionVersion, false, fileName, ref originalFileVersion))
                            {
                                using (var reader = XmlReader.Create(inStream))
                                {
                                    docModel = DocModelAuftragsDatenXmlStream.DeserializeDocModel(reader);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string documentVersion = null;
                            string applicationVersion = null;
                            string bpApplicationVersion = null;
                            try
                            {
                                tmpStream.Seek(0, SeekOrigin.Begin);
                                this.GetVersions(tmpStream, ref documentVersion, ref applicationVersion, ref bpApplicationVersion);
                            }
                            catch (Exception)
                            {
                            }

                            throw new FailedToDeserializeException(fileName, documentVersion, applicationVersion, bpApplicationVersion, AuftragDocumentVersionVersion.Equals(documentVersion), ex);
                        }
                    }

                    bool hasNettoFile = this.HasFile(zip, FileNameNettoDokument, true);
                    // A netto entry is required when the Auftrags declaration says it came from a
                    // security declaration; otherwise a missing netto entry is allowed.
                    if (!hasNettoFile && docModel?.AuftragSicherheitserklaerung != null && docModel.AuftragSicherheitserklaerung.FromSecurityDeclaration)
                    {
                        throw new FileNotFoundException(Resources.error_NettoFileNotFound);
                    }

                    if (hasNettoFile)
                    {
                        // Netto bytes are attached as they are stored and never decrypted here, so
                        // netto data written with the public key stays encrypted on the model.
                        entryStream = zip.GetEntryStream(FileNameNettoDokument);
                        if (entryStream != null)
                        {
                            using (var tmpStream = new MemoryStream())
                            {
                                entryStream.CopyTo(tmpStream);
                                docModel.NettoDaten = tmpStream.ToArray();
                            }
                        }
                    }
                }

                if (this.HasFile(zip, FileNameLichtbildBp, true))
                {
                    // sue has no bp image
                    if (!(UserRole.SiBe.Equals(role) && docModel?.TechnischeDaten?.LichtbildArtBp != PhotoKind.ElectronicalPhoto))
                    {
                        bool isEncryptedFile = this.HasEncryptedFile(zip, FileNameLichtbildBp);
                        using (var tmpStream = new MemoryStream())
                        {
                            // For backwards compatibility
                            if (!isEncryptedFile)
                            {
                                // An entry named with the "0" suffix holds the raw image bytes.
                                stream = zip.GetEntryStream(FileNameLichtbildBp + FileNameDecryptedSuffix);
                                stream.CopyTo(tmpStream);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(password))
                                {
                                    // Missing passwords fall back to an empty string, as for the
                                    // Brutto entry.
                                    password = string.Empty;
                                }

                                stream = zip.GetEntryStream(FileNameLichtbildBp);
                                try
                                {
                                    // Photos use the HMAC variant, matching how Create and Save
                                    // encrypt them; any failure is reported as an invalid
                                    // password.
                                    crypto.DecryptSymmetricHMAC(stream, tmpStream, password);
                                }
                                catch (Exception ex)
                                {
                                    throw new ArgumentException(Resources.error_PasswordInvalid, ex);
                                }
                            }

                            // An empty result attaches nothing. Otherwise the photo goes to the
                            // section 1 personal data, then to section 2/3, then to the Auftrag
                            // declaration; if none of these exists, the photo is dropped.
                            if (tmpStream.Length > 0)
                            {
                                IPersonalienUe1Model bp = docModel.Ue1Sicherheitserklaerung?.Personalien;
                                if (bp == null)
                                {
                                    bp = docModel.Ue23Sicherheitserklaerung?.Personalien;
                                }

                                if (bp != null)
                                {
                                    ((IPersonalienbPmbPCommonModel)bp).LichtbildDaten = new Base.ImageSelectHandler.ImageData(tmpStream.ToArray());
                                }
                                else if (docModel.AuftragSicherheitserklaerung != null)
                                {
                                    docModel.AuftragSicherheitserklaerung.LichtbildDatenBp = new Base.ImageSelectHandler.ImageData(tmpStream.ToArray());
                                }
                            }
                        }
                    }
                }

                if (this.HasFile(zip, FileNameLichtbildMbp, true))
                {
                    // sue has no mbp image
                    if (!UserRole.SiBe.Equals(role) || (docModel?.TechnischeDaten != null && docModel.TechnischeDaten.LichtbildArtMbp == PhotoKind.ElectronicalPhoto))
                    {
                        bool isEncryptedFile = this.HasEncryptedFile(zip, FileNameLichtbildMbp);
                        using (var tmpStream = new MemoryStream())
                        {
                            // For backwards compatibility
                            if (!isEncryptedFile)
                            {
                                // The plain partner photo is read from its "0" entry as raw bytes.
                                stream = zip.GetEntryStream(FileNameLichtbildMbp + FileNameDecryptedSuffix);
                                stream.CopyTo(tmpStream);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(password))
                                {
                                    password = string.Empty;
                                }

                                stream = zip.GetEntryStream(FileNameLichtbildMbp);
                                try
                                {
                                    // The partner photo is decrypted with the same password
                                    // fallback and the same error mapping as the BP photo.
                                    crypto.DecryptSymmetricHMAC(stream, tmpStream, password);
                                }
                                catch (Exception ex)
                                {
                                    throw new ArgumentException(Resources.error_PasswordInvalid, ex);
                                }
                            }

                            if (tmpStream.Length > 0)
                            {
                                // The partner photo goes to the section 2/3 partner data when it
                                // exists and otherwise to the Auftrag declaration.
                                if (docModel.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien is IPersonalienLebenspartnerModel mbp)
                                {
                                    ((IPersonalienbPmbPCommonModel)mbp).LichtbildDaten = new Base.ImageSelectHandler.ImageData(tmpStream.ToArray());
                                }
                                else if (docModel.AuftragSicherheitserklaerung != null)
                                {
                                    docModel.AuftragSicherheitserklaerung.LichtbildDatenMbp = new Base.ImageSelectHandler.ImageData(tmpStream.ToArray());
                                }
                            }
                        }
                    }
                }

                // If neither a Brutto nor an Auftrags entry produced a model, the archive is
                // rejected as having the wrong format.
                if (docModel == null)
                {
                    throw new FileLoadException(string.Format(Resources.error_FileFormat, fileName));
                }
            }
            finally
            {
                // Close file with binary zipping
                if (zip != null)
                {
                    // The zip and the streams are released before PostLoading runs, so the model's
                    // post-processing never works against an open archive.
                    if (zip.IsOpen)
                    {
                        zip.Close();
                    }

                    zip.Dispose();
                    zip = null;
                }

                if (stream != null)
                {
                    stream.Dispose();
                }

                if (entryStream != null)
                {
                    entryStream.Dispose();
                }

                if (crypto != null)
                {
                    crypto.Dispose();
                }
            }

            if (docModel != null)
            {
                // originalFileVersion holds the document version read before any upgrade, so
                // PostLoading can react to the version the file actually had on disk.
                docModel.OriginalFileVersion = originalFileVersion;
                docModel.PostLoading(originalFileVersion);
            }

            return docModel;
        }

        /// <summary>
        /// gets the fileversion and the application version from a compatible document stream
        /// </summary>
        /// <param name="docStream">the (xml) document stream</param>
        /// <param name="documentVersion">writes the document version back</param>
        /// <param name="applicationVersion">writes the application version back</param>
        /// <param name="bpApplicationVersion">writes the bp application version back</param>
        private void GetVersions(Stream docStream, ref string documentVersion, ref string applicationVersion, ref string bpApplicationVersion)
        {
            // A null stream is rejected before the defaults are written.
            if (docStream == null)
            {
                throw new ArgumentNullException("docStream");
            }

            // set defaults
            documentVersion = string.Empty;
            // The outputs default to empty strings, so callers see empty values, never null, when
            // the root element or an attribute is missing.
            applicationVersion = string.Empty;
            bpApplicationVersion = string.Empty;

            // Create a reader around the xml content.
            long currentPosition = docStream.Position;
            // DTD processing is prohibited while sniffing the header; the reader only reads
            // forward from the current position.
            XmlReader reader = new XmlTextReader(docStream) { DtdProcessing = DtdProcessing.Prohibit };
            // At most five nodes are inspected. Read runs before the counter is tested, so a sixth
            // node is read but not examined. The root element, after any declaration, whitespace
            // or comments, must fall within those five nodes, or the versions stay empty.
            int loopCount = 5;
            string elseType = typeof(ELSE).Name;
            string auftragType = typeof(AuftragsDaten).Name;
            // The element names come from the ELSE and AuftragsData types, and the attribute names
            // come from CSUtils.TPN applied to the Version, ApplicationVersion and
            // bPApplicationVersion properties, so renaming those members changes what is matched.
            string docVersionAttributeName = CSUtils.TPN<ELSE, string>(x => x.Version);
            string appVersionAttributeName = CSUtils.TPN<ELSE, string>(x => x.ApplicationVersion);
            string bpAppVersionAttributeName = CSUtils.TPN<AuftragsDaten, string>(x => x.bPApplicationVersion);
            while (reader.Read() && (loopCount-- > 0))
            {
                // check node name
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals(elseType) || reader.Name.Equals(auftragType))
                    {
                        // Every attribute of the first matching root element is scanned and
                        // unmatched ones are ignored; the break stops after that element.
                        bool result = reader.MoveToFirstAttribute();
                        while (result)
                        {
                            if (reader.Name.Equals(docVersionAttributeName))
                            {
                                documentVersion = reader.Value;
                            }
                            else if (reader.Name.Equals(appVersionAttributeName))
                            {
                                applicationVersion = reader.Value;
                            }
                            else if (reader.Name.Equals(bpAppVersionAttributeName))
                            {
                                bpApplicationVersion = reader.Value;
                            }

                            result = reader.MoveToNextAttribute();
                        }

                        break;
                    }
                }
            }

            // The position is restored so callers can read the same stream again from where it
            // was. This is skipped if the reader throws.
            docStream.Position = currentPosition;
        }

        /// <summary>
        /// Removes the namespaces.
        /// </summary>
        /// <param name="docStream">The doc stream.</param>
        /// <returns>the stream without a namespace</returns>
        private Stream RemoveNamspaces(Stream docStream)
        {
            if (docStream == null)
            {
                throw new ArgumentNullException("docStream");
            }

            // The input is rewound because callers may hand over a stream positioned at its end.
            docStream.Position = 0;

            // The template is looked up under this class's namespace plus ".XSLT." and the file
            // name. If no template is found, the rewound input stream is returned unchanged.
            string transformXslt = TransformTemplateFinder.GetTemplate($"{this.GetType().Namespace}.XSLT.{"RemoveNamespaces.xslt"}");

            if (!string.IsNullOrEmpty(transformXslt))
            {
                System.Xml.Xsl.XslCompiledTransform xslCompiledTransform = new System.Xml.Xsl.XslCompiledTransform();
                using (var stringReader = new StringReader(transformXslt))
                {
                    using (XmlReader xsltReader = new XmlTextReader(stringReader))
                    {
                        xslCompiledTransform.Load(xsltReader);
                    }
                }

                // The whole document is loaded into an XDocument and fed to the compiled transform
                // through a reader.
                using (XmlReader docReader = System.Xml.Linq.XDocument.Load(docStream).CreateReader())
                {
                    var outputStream = new MemoryStream();
                    try
                    {
                        var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true, NewLineHandling = NewLineHandling.Entitize };

                        using (var writer = XmlWriter.Create(outputStream, settings))
                        {
                            xslCompiledTransform.Transform(docReader, writer);
                            outputStream.Position = 0;
                            docStream = outputStream;
                            // Clearing outputStream after handing it to docStream transfers
                            // ownership to the caller; the finally block then disposes it only
                            // when the transform threw.
                            outputStream = null;
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        outputStream?.Dispose();
                    }
                }
            }

            return docStream;
        }

        /// <summary>
        /// formats a xml stream with the given xslt template
        /// </summary>
        /// <param name="docStream">The (xml) document stream</param>
        /// <param name="stylesheetname">The stylesheet to apply</param>
        /// <returns>a xml string</returns>
        private string FormatXml(Stream docStream, string stylesheetname)
        {
            // The method returns the transformed XML as a string, or null when the stream is null
            // or the template is missing.
            string xml = null;
            if (docStream != null)
            {
                long currentPosition = docStream.Position;
                try
                {
                    // The stream is read from the start, and the finally block restores the
                    // caller's position even on the early return inside.
                    docStream.Position = 0;

                    string transformXslt = TransformTemplateFinder.GetTemplate($"{this.GetType().Namespace}.XSLT.{stylesheetname}");

                    if (!string.IsNullOrEmpty(transformXslt))
                    {
                        var xslCompiledTransform = new System.Xml.Xsl.XslCompiledTransform();
                        using (var stringReader = new StringReader(transformXslt))
                        {
                            using (XmlReader xsltReader = new XmlTextReader(stringReader))
                            {
                                xslCompiledTransform.Load(xsltReader);
                            }
                        }

                        using (XmlReader docReader = System.Xml.Linq.XDocument.Load(docStream).CreateReader())
                        {
                            using (var sw = new StringWriter())
                            {
                                // A null argument list means the stylesheet runs without
                                // parameters; the output goes to a StringWriter, so no encoding
                                // declaration from the writer settings applies.
                                xslCompiledTransform.Transform(docReader, null, sw);
                                xml = sw.ToString();
                                return xml;
                            }
                        }
                    }
                }
                finally
                {
                    docStream.Position = currentPosition;
                }
            }

            return xml;
        }

        /// <summary>
        /// Transform a given stream according to the version within the document
        /// </summary>
        /// <param name="docStream">The document stream</param>
        /// <param name="currentVersion">The current document version</param>
        /// <param name="isSueNotOrder">A flag to distinguish between order or sue document</param>
        /// <param name="fileName">the filename</param>
        /// <param name="originalFileVersion">the original loaded file version</param>
        /// <returns>A the transformed stream</returns>
        /// <exception cref="Else.Base.Persistence.AppVersionTooOldException">the fileversion is not supported by this application, upgrade</exception>
        private Stream Transform(Stream docStream, string currentVersion, bool isSueNotOrder, string fileName, ref string originalFileVersion)
        {
            // The output is reset first, so it is null if an argument check throws.
            originalFileVersion = null;

            if (docStream == null)
            {
                throw new ArgumentNullException("docStream");
            }

            if (string.IsNullOrEmpty(currentVersion))
            {
                throw new ArgumentNullException("currentVersion");
            }

            string documentVersion = string.Empty;
            string applicationVersion = string.Empty;
            string bpApplicationVersion = string.Empty;

            // GetVersions restores the stream position, so XDocument.Load below still reads the
            // whole document.
            this.GetVersions(docStream, ref documentVersion, ref applicationVersion, ref bpApplicationVersion);

            originalFileVersion = documentVersion;

            Base.Types.Version documentVersionToLoad = new Base.Types.Version(documentVersion);
            Base.Types.Version documentVersionCurrent = new Base.Types.Version(currentVersion);
            // This build's version is compared against the file's ApplicationVersion for Else
            // documents, or against its bPApplicationVersion for Auftrags documents.
            Base.Types.Version applicationCompatVersion = new Base.Types.Version(ApplicationInfoHelper.Instance.BuildVersion);
            Base.Types.Version applicationVersionToLoad = isSueNotOrder ? new Base.Types.Version(applicationVersion) : new Base.Types.Version(bpApplicationVersion);

            // Always compare only two digits (Major.Minor)
            applicationCompatVersion = applicationCompatVersion.ToLength(2);
            applicationVersionToLoad = applicationVersionToLoad.ToLength(2);

            // Ensure that the file is compatible to the current document model
            if (documentVersionToLoad > documentVersionCurrent || applicationVersionToLoad > applicationCompatVersion)
            {
                // This is thrown when the file's document version is newer than currentVersion, or
                // when the file's application Major.Minor is newer than this build's. Example: a
                // file from application 2.4.1 read by build 2.3.7 compares 2.4 with 2.3 and is
                // rejected.
                throw new AppVersionTooOldException(currentVersion, documentVersion, fileName);
            }

            if (!isSueNotOrder)
            {
                // For Auftrags documents only, a bP application version below the configured
                // minimum raises ExpiredAppVersionException, which carries the minimum that was
                // expected.
                if (this.BPApplicationVersionIsExpired(bpApplicationVersion, out string expectedVersion))
                {
                    throw new ExpiredAppVersionException(expectedVersion, bpApplicationVersion, fileName);
                }
            }

            // Files without a document version skip all transforms. Otherwise each stylesheet on
            // the path from the file version to currentVersion runs in order, and each output
            // becomes the next input.
            if (!string.IsNullOrEmpty(documentVersion) && documentVersionCurrent >= documentVersionToLoad)
            {
                foreach (var xslt in TransformTemplateFinder.GetVersionPath(documentVersion, currentVersion, isSueNotOrder))
                {
                    // The template is loaded and compiled anew for each step of the chain.
                    string transformXslt = TransformTemplateFinder.GetTemplate(xslt);

                    var xslCompiledTransform = new System.Xml.Xsl.XslCompiledTransform();
                    using (var stringReader = new StringReader(transformXslt))
                    {
                        using (XmlReader xsltReader = new XmlTextReader(stringReader))
                        {
                            xslCompiledTransform.Load(xsltReader);
                        }
                    }

                    // Each step parses the current docStream completely, which is the input stream
                    // for the first step and the previous step's output after that.
                    using (XmlReader docReader = System.Xml.Linq.XDocument.Load(docStream).CreateReader())
                    {
                        var outputStream = new MemoryStream();
                        try
                        {
                            var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true, NewLineHandling = NewLineHandling.Entitize };

                            using (var writer = XmlWriter.Create(outputStream, settings))
                            {
                                xslCompiledTransform.Transform(docReader, writer);
                                outputStream.Position = 0;
                                docStream = outputStream;
                                // Ownership moves to docStream; outputStream is set to null so the
                                // finally block does not dispose the stream that is about to be
                                // returned.
                                outputStream = null;
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            outputStream?.Dispose();
                        }
                    }
                }
            }

            // The result is the original stream when no transform ran, or the last transformed
            // stream; LoadFile disposes it through its using block.
            return docStream;
        }

        /// <summary>
        /// gets a value indicating whether the bp application version of the current document is newer than the minium version
        /// </summary>
        /// <param name="version">the version</param>
        /// <param name="expectedVersion">the expected minium version</param>
        /// <returns>gets a value indicating whether the bp application version of the current document is newer than the minium version</returns>
        private bool BPApplicationVersionIsExpired(string version, out string expectedVersion)
        {
            Base.Types.Version currVersion = new Base.Types.Version(version);
            expectedVersion = !string.IsNullOrEmpty(SessionData.MinSupportedVersion) ? SessionData.MinSupportedVersion : "0.0.0.0";
            Base.Types.Version defVersion = new Base.Types.Version(expectedVersion);

            return currVersion < defVersion;
        }

        /// <summary>
        /// Gets the transform template from ressourcen
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>the stylesheet content</returns>
        protected string GetTemplate(string templateName)
        {
            string xslt = string.Empty;

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // The resource name uses the executing assembly's name plus ".XSLT." and the template
            // name. If no such resource exists, the StreamReader constructor throws on the null
            // stream.
            string ressourceName = string.Format("{0}.XSLT.{1}", executingAssembly.GetName().Name, templateName);
            System.IO.Stream stream = null;
            try
            {
                stream = executingAssembly.GetManifestResourceStream(ressourceName);
                using (StreamReader reader = new StreamReader(stream))
                {
                    // The StreamReader now owns the stream and disposes it; clearing the local
                    // means the finally block disposes it only when the reader could not be
                    // created.
                    stream = null;
                    xslt = reader.ReadToEnd();
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            return xslt;
        }
        #endregion

        #region DienstellenDaten
        /// <summary>
        /// The dienstellendaten file name
        /// </summary>
        private string DienstellenDatenFileName
        {
            get
            {
                // The path is local application data, then company, then product, then the base
                // name without an extension. Company and product come from the entry assembly's
                // attributes, with built-in default folder names when an attribute is absent.
                string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                string company = "MAD";
                string product = "ELSE";

                AssemblyCompanyAttribute attrCompany = Assembly.GetEntryAssembly().GetCustomAttribute(typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
                if (attrCompany != null)
                {
                    company = attrCompany.Company;
                }

                AssemblyProductAttribute attrProduct = Assembly.GetEntryAssembly().GetCustomAttribute(typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
                if (attrProduct != null)
                {
                    product = attrProduct.Product;
                }

                return Path.Combine(localApplicationData, company, product, "DienststellenDaten");
            }
        }

        /// <summary>
        /// The name of the legacy xml file
        /// </summary>
        private string DienstellenDatenXmlFileName
        {
            get
            {
                // This is the legacy plain XML file; it is read only when no data file exists, and
                // it is deleted after a successful save.
                return this.DienstellenDatenFileName + ".xml";
            }
        }

        /// <summary>
        /// The temporary dienstellendaten file name
        /// </summary>
        private string DienstellenDatenDataFileName
        {
            get
            {
                // This is the current file, holding the serialized XML as an encrypted string.
                return this.DienstellenDatenFileName + ".data";
            }
        }

        /// <summary>
        /// Saves the dienstelle.
        /// </summary>
        /// <param name="dam">The dienststellendaten model</param>
        public void SaveDienstelle(IDienststellenAngabenModel dam)
        {
            string filename = this.DienstellenDatenDataFileName;

            var directoryName = Path.GetDirectoryName(filename);

            // The folder tree is created on the first save, because the target directory may not
            // exist yet.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            using (var fst = new FileSaveTransaction(filename))
            {
                try
                {
                    SecureString secStr = null;
                    string dataToWrite;
                    using (MemoryStream memStr = new MemoryStream())
                    {
                        // UTF8Encoding(false) writes no byte order mark, so the decoded string
                        // below does not start with a BOM character.
                        var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, NewLineHandling = NewLineHandling.Entitize };

                        using (var writer = XmlWriter.Create(memStr, settings))
                        {
                            DocModelAuftragsDatenXmlStream.SerializeDienststellenDaten(dam, writer);
                            writer.Flush();
                            writer.Close();
                        }

                        // GetBuffer can be longer than the written data, so only the first Length
                        // bytes are decoded.
                        secStr = Encoding.UTF8.GetString(memStr.GetBuffer(), 0, (int)memStr.Length).ToSecureString();
                    }

                    // The XML is encrypted from a SecureString, and only the encrypted text is
                    // written to disk.
                    dataToWrite = secStr.EncryptString();

                    // The encrypted text goes to the transaction's temporary file; Commit then
                    // replaces the data file with it.
                    using (StreamWriter stw = new StreamWriter(fst.TempFileName))
                    {
                        stw.Write(dataToWrite);
                    }

                    fst.Commit(SessionData.IgnoreFileReplaceMetadataErrors);

                    // The legacy XML file is deleted only after the commit succeeded. A failed
                    // delete is ignored, and because LoadDienstelle prefers the data file, a
                    // leftover XML file is not read while the data file exists.
                    if (File.Exists(this.DienstellenDatenXmlFileName))
                    {
                        try
                        {
                            File.Delete(this.DienstellenDatenXmlFileName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                    // Errors from serializing, encrypting or committing reach the caller; the
                    // using block still disposes the transaction.
                    throw;
                }
            }
        }

        /// <summary>
        /// Loads the documentdata.
        /// </summary>
        /// <param name="dam">Dienststellendaten model</param>
        public void LoadDienstelle(IDienststellenAngabenModel dam)
        {
            // A null model does nothing, and when neither file exists the model is left unchanged.
            if (dam != null)
            {
                System.IO.Stream stream = null;
                try
                {
                    // The data file takes precedence; the legacy XML path is used only when the
                    // data file is missing.
                    string filePath = File.Exists(this.DienstellenDatenDataFileName) ? this.DienstellenDatenDataFileName : this.DienstellenDatenXmlFileName;

                    if (File.Exists(filePath))
                    {
                        stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        // The format is decided by content, not by extension: content that looks
                        // like XML is parsed directly, and anything else is treated as encrypted
                        // text.
                        if (stream.StartsWithXml())
                        {
                            using (var reader = XmlReader.Create(stream))
                            {
                                DocModelAuftragsDatenXmlStream.DeserializeDienststellenDaten(reader, dam);
                                return;
                            }
                        }
                        else
                        {
                            string encStrData = null;
                            using (StreamReader str = new StreamReader(stream))
                            {
                                // The entire file is read as text, then decrypted into a
                                // SecureString and converted back to a plain string for the XML
                                // reader.
                                encStrData = str.ReadToEnd();
                            }

                            using (StringReader stw = new StringReader(encStrData.DecryptString().ToInsecureString()))
                            {
                                using (var reader = XmlReader.Create(stw))
                                {
                                    DocModelAuftragsDatenXmlStream.DeserializeDienststellenDaten(reader, dam);
                                    return;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The finally block releases the file stream on every path, including the
                    // early returns after deserialization.
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Determines whether the zip archive has the given non-decrypted entry
        /// </summary>
        /// <param name="zip">the zip file</param>
        /// <param name="fileName">the entry name</param>
        /// <returns>true if the zip has the non-decrypted entry, otherwise false</returns>
        private bool HasEncryptedFile(IZip zip, string fileName)
        {
            // Examples: an archive holding only "BruttoDokument" gives true; only
            // "BruttoDokument0" gives false; holding both gives false, so the plain copy wins.
            return zip.HasEntry(fileName) && !zip.HasEntry(fileName + FileNameDecryptedSuffix);
        }

        /// <summary>
        /// Determines whether the zip archive has the given entry
        /// </summary>
        /// <param name="zip">the zip file</param>
        /// <param name="fileName">the entry name</param>
        /// <param name="checkDecryptedFile">if set, checks for the existence of a decrypted file too, otherwise not</param>
        /// <returns>true if the zip has the entry, otherwise false</returns>
        private bool HasFile(IZip zip, string fileName, bool checkDecryptedFile = false)
        {
            // With checkDecryptedFile set, either the plain name or the "0" name is enough;
            // LoadFile passes true on every call.
            return zip.HasEntry(fileName) || (checkDecryptedFile && zip.HasEntry(fileName + FileNameDecryptedSuffix));
        }
        #endregion
    }
}
