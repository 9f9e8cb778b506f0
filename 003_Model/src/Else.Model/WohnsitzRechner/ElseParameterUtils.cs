/*
 * Loads the parameter XML into the Parameter type from a plain file, from any TextReader, or from
 * an encrypted file that is first decrypted to a string. It also maps enum values to the XML names
 * of the matching properties. Both file loaders check the path and then hand over to
 * Load(TextReader), which does the XmlSerializer work. Failures surface as ElseParameterException
 * with FileNotFound or LoadFailed, and only failures while opening or decrypting carry the file
 * name.
 */
using Else.Base.Utils;
using ElseParameter.Xsd;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Else.Model.WohnsitzRechner
{
   public class ElseParameterUtils
   {
      public static Parameter Load(string fileName)
      {
         // An empty name is rejected with ArgumentNullException as well, not only null.
         if (string.IsNullOrEmpty(fileName))
         {
            throw new ArgumentNullException("fileName");
         }

         if (!File.Exists(fileName))
         {
            throw new ElseParameterException(fileName, ElseParameterError.FileNotFound);
         }

         Parameter? parameter = null;
         // readFailure turns true only after the file and the reader are open. That lets the catch
         // tell an open failure, wrapped below with the file name, from a failure inside
         // Load(TextReader), which is rethrown unchanged.
         bool readFailure = false;
         try
         {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
            {
               readFailure = true;
               parameter = Load(sr);
            }
         }
         catch (Exception ex)
         {
            if (readFailure)
            {
               throw;
            }
            throw new ElseParameterException(fileName, ElseParameterError.LoadFailed, null, ex);
         }

         return parameter;
      }


      public static Parameter Load(TextReader tr)
      {
         if (tr == null)
         {
            throw new ArgumentNullException($"tr");
         }

         Parameter parameter;
         try
         {
            // Any exception from building the serializer or from Deserialize is wrapped as
            // LoadFailed with no file name, since a reader has none.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(Parameter));
            parameter = (Parameter)xmlSerializer.Deserialize(tr);
         }
         catch (Exception ex)
         {
            throw new ElseParameterException(null, ElseParameterError.LoadFailed, null, ex);
         }

         return parameter;
      }


      public static Parameter LoadEncrypted(string fileName)
      {
         if (string.IsNullOrEmpty(fileName))
         {
            throw new ArgumentNullException("fileName");
         }

         if (!File.Exists(fileName))
         {
            throw new ElseParameterException(fileName, ElseParameterError.FileNotFound);
         }

         // Decryption is delegated to SessionData.LoadEncryptedConfig, and its failures are
         // wrapped with the file name. Parse errors come later from Load(TextReader) without it.
         string? data = null;
         try
         {
            data = SessionData.SessionData.LoadEncryptedConfig(fileName);
         }
         catch (Exception ex)
         {
            throw new ElseParameterException(fileName, ElseParameterError.LoadFailed, null, ex);
         }

         Parameter parameter;
         using (StringReader sr = new StringReader(data))
         {
            parameter = Load(sr);
         }
         return parameter;
      }


      /// <summary>
      /// Passes a selector for the matching PersonenGruppen property to CSUtils.TPN; unmatched
      /// values give an empty string.
      /// </summary>
      public static string PersonenGruppeToXmlName(PersonenGruppe pg)
      {
         string xmlName = "";
         switch (pg)
         {
            case PersonenGruppe.AbteilungIV:
               xmlName = CSUtils.TPN((tPersonenGruppen x) => x.AbtIV);
               break;

            case PersonenGruppe.InSichh:
               xmlName = CSUtils.TPN((tPersonenGruppen x) => x.InSichh);
               break;

            case PersonenGruppe.NachrDstMa:
               xmlName = CSUtils.TPN((tPersonenGruppen x) => x.NachrDstMa);
               break;
         }
         return xmlName;
      }

      /// <summary>
      /// Same pattern for residence areas, using tWohnsitzAngaben properties; unmatched values give
      /// an empty string.
      /// </summary>
      public static string WohnsitzbereichToXmlName(WohnsitzBereich wb)
      {
         string xmlName = "";
         switch (wb)
         {
            case WohnsitzBereich.Deutschland:
               xmlName = CSUtils.TPN((tWohnsitzAngaben x) => x.InlandsWohnsitze);
               break;

            case WohnsitzBereich.Ausland:
               xmlName = CSUtils.TPN((tWohnsitzAngaben x) => x.AuslandsWohnsitze);
               break;

            case WohnsitzBereich.SMBS:
               xmlName = CSUtils.TPN((tWohnsitzAngaben x) => x.SMBSWohnsitze);
               break;
         }
         return xmlName;
      }


      /// <summary>
      /// Each id is mapped through a selector on whichever XML type holds that setting, so the
      /// selector's type differs from case to case.
      /// </summary>
      public static string ParameterIdToXmlName(ElseParameterId pid)
      {
         string xmlName = "";
         switch (pid)
         {
            case ElseParameterId.AusbildungErfassungsText:
               xmlName = CSUtils.TPN((tAusbildungsAngaben x) => x.ErfassungsText);
               break;

            case ElseParameterId.ErlaubteAusbildungsLueckenLaenge:
               xmlName = CSUtils.TPN((tAusbildungsAngaben x) => x.ErlaubteLueckenMonate);
               break;

            case ElseParameterId.ErlaubteWohnsitzLueckenLaenge:
               xmlName = CSUtils.TPN((tWohnsitzBereich x) => x.ErlaubteLueckenMonate);
               break;

            case ElseParameterId.NichtSpeichernBisMonate:
               xmlName = CSUtils.TPN((tWohnsitzBereichAngaben x) => x.NichtSpeichernBisMonate);
               break;

            case ElseParameterId.StartErfassung:
               xmlName = CSUtils.TPN((tWohnsitzBereich x) => x.StartErfassung);
               break;

            // This id uses a fixed literal instead of a property selector.
            case ElseParameterId.StartNormaleWohnsitze:
               xmlName = "StartNormaleWohnsitze";
               break;

            case ElseParameterId.StartSpeichernNetto:
               xmlName = CSUtils.TPN((tWohnsitzBereich x) => x.StartNettoSpeicherung);
               break;

            case ElseParameterId.WohnsitzErfassungsText:
               xmlName = CSUtils.TPN((tWohnsitzBereich x) => x.ErfassungsText);
               break;
         }

         return xmlName;
      }
   }
}
