/*
 * Reads data objects from smart cards through a PKCS#11 library and decodes their tagged byte
 * fields into two property bags. It also loads semicolon-separated nomenclature tables from a
 * folder into one shared sorted dictionary, and offers small string, hash, pointer and XML
 * helpers. Get_CPS_SLOTS loads the native module and visits each slot it returns. For each slot
 * holding a token, it logs in with the PIN taken from InfosAS, walks up to 16 token data objects,
 * picks a decoder by object label, and writes decoded text into InfosCPS or InfosAS.
 * Nomenclature.Chargement builds one TableNomenclature per matching file, each reading a
 * three-line header and then the body, and stores it in the static instance by table name; lookups
 * throw ExceptionsDMP when a key is missing.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.Common;

using System.Web.Services.Protocols;

using LibDMP.Trace_Exception;

using System.Web.Services;

namespace LibDMP.IGCSante
{
    /// <summary>
    /// Card reading is one static method; the module path and the factories are static and shared
    /// by every call.
    /// </summary>
    public class IGC_CPS
    {
        /// <summary>
        /// The native PKCS#11 module is named by file name only, so Windows resolves it through the
        /// normal DLL search path when LoadPkcs11Library runs. It is loaded afresh on each
        /// Get_CPS_SLOTS call and released when that call's outer using block ends.
        /// </summary>
        private static string pkcs11LibraryPath = "cps3_pkcs11_w32.dll";

        /// <summary>
        /// Factories of the Pkcs11Interop 5.x objects (library, attributes).
        /// </summary>
        private static Pkcs11InteropFactories s_Factories = new Pkcs11InteropFactories();

        #region Get_CPS_SLOTS
        /// <summary>
        /// Lit les informations de la carte CPS présente dans les lecteurs.
        /// </summary>
        public static void Get_CPS_SLOTS(Tools.Entite InfosAS, Tools.Entite InfosCPS, string NIR, Byte NumSit,Boolean checkall)
        {
            // SingleThreaded tells the module that the application will not call it from several
            // threads at once. Disposing the library at the end of this using finalizes the
            // module, so every slot, session and object handle below is valid only inside this
            // block.
            using (IPkcs11Library pkcs11 = s_Factories.Pkcs11LibraryFactory.LoadPkcs11Library(s_Factories, pkcs11LibraryPath, AppType.SingleThreaded))
            {
                // Library details are only written to the console; nothing read here feeds the
                // card decoding below.
                ILibraryInfo libraryInfo = pkcs11.GetInfo();
                //Affiche les caractéristiques de la librairie
                Console.WriteLine("Library");
                Console.WriteLine("  Manufacturer:       " + libraryInfo.ManufacturerId);
                Console.WriteLine("  Description:        " + libraryInfo.LibraryDescription);
                Console.WriteLine("  Version:            " + libraryInfo.LibraryVersion);
                
                // Slots are listed whether or not a card is inserted. Empty slots are printed but
                // skipped by the TokenPresent test, so with no card present nothing is decoded and
                // InfosCPS and InfosAS keep what they held.
                foreach (ISlot slot in pkcs11.GetSlotList(SlotsType.WithOrWithoutTokenPresent))
                {
                    ISlotInfo slotInfo = slot.GetSlotInfo();
                    Console.WriteLine();
                    Console.WriteLine("Slot");
                    Console.WriteLine("  Manufacturer:       " + slotInfo.ManufacturerId);
                    Console.WriteLine("  Description:        " + slotInfo.SlotDescription);
                    Console.WriteLine("  Token present:      " + slotInfo.SlotFlags.TokenPresent.ToString());
                    Console.WriteLine(slotInfo.ToString());

                    // Each slot reporting a token is handled in turn with the same PIN, so with
                    // several cards the values written last into InfosCPS and InfosAS come from
                    // the last slot parsed.
                    if (slotInfo.SlotFlags.TokenPresent)
                    {
                        ITokenInfo tokenInfo = slot.GetTokenInfo();
                        Console.WriteLine("Token");
                        Console.WriteLine("  Manufacturer:       " + tokenInfo.ManufacturerId);
                        Console.WriteLine("  Model:              " + tokenInfo.Model);
                        Console.WriteLine("  Serial number:      " + tokenInfo.SerialNumber);
                        Console.WriteLine("  Label:              " + tokenInfo.Label);
                        Console.WriteLine("Sessions :            " + tokenInfo.SessionCount);

                        // A read-only session is enough because objects are only searched and
                        // read. The using block closes the session even when login or decoding
                        // throws, though the Logout call at the end is then not reached.
                        using (ISession session = slot.OpenSession(SessionType.ReadOnly)) {

                            String code_porteur = InfosAS.GetProp<string> ("code_porteur");
                            // The PIN is the code_porteur property of InfosAS, sent as a user
                            // login. A refused PIN makes Pkcs11Interop throw a Pkcs11Exception,
                            // which leaves this method with no field decoded for that card or any
                            // later slot.
                            session.Login(CKU.CKU_USER, code_porteur);
                            
                            // checkall only adds console output: the token and session state plus
                            // the subject and serial number of each readable certificate object.
                            // It changes nothing that is written to InfosCPS or InfosAS.
                            if (checkall)
                            {
                                Console.WriteLine(session.ToString());

                                //Affiche les infos de la carte CPS
                                ITokenInfo tokenInfo1 = slot.GetTokenInfo();
                                // This second read of the token info comes after the session was
                                // opened, so its session count can include it, unlike the count
                                // printed before OpenSession.
                                Console.WriteLine("Sessions      :            " + tokenInfo1.SessionCount);
                                Console.WriteLine("Serial number :            " + tokenInfo1.SerialNumber);
                                ISessionInfo sessionInfo = session.GetSessionInfo();
                                // The state printed here is read after the user login above, so it
                                // reflects the logged-in session.
                                Console.WriteLine("Infos :" + sessionInfo.State.ToString());
                                
                                //Si on demande tout imprimer, on liste les certificats présents

                                List<IObjectAttribute> objectAttributes1 = new List<IObjectAttribute>();
                                // The template matches objects of class certificate that are
                                // stored on the token itself rather than session objects.
                                objectAttributes1.Add(s_Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE));
                                objectAttributes1.Add(s_Factories.ObjectAttributeFactory.Create(CKA.CKA_TOKEN, true));
                                // FindAllObjects runs its own init, find and final steps, so this
                                // search is closed before the data-object search below calls
                                // FindObjectsInit. A second search opened on the same session
                                // while one is active would be refused by the module.
                                List<IObjectHandle> foundObjects1 = session.FindAllObjects(objectAttributes1);
                                foreach (IObjectHandle curObject1 in foundObjects1)
                                {
                                    //récupération des infos
                                    List<CKA> attributes1 = new List<CKA>();
                                    attributes1.Add(CKA.CKA_VALUE);
                                    // Only CKA_VALUE is requested, so infos1 holds one attribute
                                    // and index 0 is that value.
                                    List<IObjectAttribute> infos1 = session.GetAttributeValue(curObject1, attributes1);

                                    // CannotBeRead is set when the module refuses the attribute;
                                    // such objects are passed over instead of handing empty bytes
                                    // to X509Certificate2.
                                    if (!infos1[0].CannotBeRead)
                                    {
                                        byte[] derEncCertificate = infos1[0].GetValueAsByteArray();
                                        // The value bytes are parsed as a certificate; bytes that
                                        // are not a valid certificate throw a
                                        // CryptographicException out of the method.
                                        X509Certificate2 x509cert = new X509Certificate2(infos1[0].GetValueAsByteArray());
                                        Console.WriteLine(x509cert.Subject + " > " + x509cert.SerialNumber);
                                    }
                                }
                            }
                            //recup de l'emetteur et de la cat de carte = infra et imput res CPS
                            List<IObjectAttribute> objectAttributes = new List<IObjectAttribute>();
                            // This template selects token-resident objects of class data; their
                            // labels choose which decoder runs below.
                            objectAttributes.Add(s_Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_DATA));
                            objectAttributes.Add(s_Factories.ObjectAttributeFactory.Create(CKA.CKA_TOKEN, true));
                            session.FindObjectsInit(objectAttributes);
                            // Only one FindObjects call is made, so at most the first 16 matching
                            // data objects are examined.
                            List<IObjectHandle> foundObjects = session.FindObjects(16);
 
                            // champ holds the text of the field being decoded and chaine_cps a
                            // semicolon list of the field names met. Both live across every object
                            // and every tag of this session, so the cases that start a new field
                            // reset champ first.
                            String champ="";
                            String chaine_cps = "";
                            foreach (IObjectHandle curObject in foundObjects)
                            {
                                //récupération des infos
                                List<CKA> attributes = new List<CKA>();
                                attributes.Add(CKA.CKA_LABEL);
                                attributes.Add(CKA.CKA_VALUE);
                                // Attribute values come back in the order requested, so infos[0]
                                // is the label and infos[1] the value bytes.
                                List<IObjectAttribute> infos = session.GetAttributeValue(curObject, attributes);

                                // Only the label's readability is checked; the value bytes are
                                // taken as returned.
                                if (!infos[0].CannotBeRead)
                                {
                                    byte[] APPLICATION = infos[0].GetValueAsByteArray();
                                    byte[] VALUE = infos[1].GetValueAsByteArray();
                                    // Label bytes are turned into text with Encoding.Default and
                                    // compared with case-sensitive labels. The first three tests
                                    // need an exact match, while the activity test uses Contains,
                                    // so any label holding that text takes the activity decoder.
                                    String APPLICATION2 = Encoding.Default.GetString(APPLICATION);

                                    if (APPLICATION2 == "CPS_INFO_PS"  ) {

                                        Console.WriteLine("*** " + APPLICATION2 + " *** ");
                                        // Every decoder reads VALUE as a run of records: a tag
                                        // byte, a length byte and that many data bytes. The outer
                                        // loop reads a tag at VALUE[a]; the case moves a onto the
                                        // length byte and then onto the first data byte. The inner
                                        // loop leaves a on the last data byte, so the for
                                        // increment lands on the next tag. Bytes matching no case
                                        // fall through the switch and are stepped over one at a
                                        // time.
                                        int longueur = 0;
                                        for (int a = 0; a <= VALUE.Length - 1; a++)
                                        {
                                            switch (VALUE[a])
                                            {
                                                // On byte 237 the following byte is stepped over
                                                // too, so the next tag is read two bytes further on.
                                                case 237:
                                                    a++;
                                                    break;

                                                // Worked example: with VALUE = 128, 2, 0x12, 0x34
                                                // and a = 0, a moves to 1 and longueur becomes 2. a
                                                // then moves to 2; the loop appends "12", steps to 3
                                                // and appends "34", leaving a = 3. The for increment
                                                // sets a = 4, the next tag, and type_carte becomes
                                                // "1234".
                                                case 128:

                                                    champ = "";
                                                    chaine_cps += ";TYPECARTEPS";
                                                    a++;
                                                    // The length is a single byte, so a field holds at
                                                    // most 255 bytes; a length of 0 leaves a on the
                                                    // length byte, so the outer loop resumes at the next
                                                    // tag.
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    // A length byte that points past the end of VALUE
                                                    // makes VALUE[a] throw IndexOutOfRangeException,
                                                    // which leaves the method through the using blocks.
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        // Each byte becomes two lowercase hex digits, so the
                                                        // text is twice as long as the field's byte count;
                                                        // one byte 0x02 gives "02".
                                                        champ += string.Format("{0:x2}", VALUE[a]);
                                                         if (i < longueur)
                                                         {
                                                            a++;
                                                         }
                                                    }
                                                    // Each field overwrites its key, so if a value holds
                                                    // the same tag twice, the later occurrence is kept.
                                                    InfosCPS["type_carte"] = champ;
                                                     break;

                                                case 129:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";IDNATPS";
                                                    // The character cases follow the same cursor rule as
                                                    // tag 128. A field of length 3 whose data starts at
                                                    // position 5 occupies positions 5 to 7, and the next
                                                    // tag is read at 8.
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                            // Convert.ToChar maps each byte to the char with the
                                                            // same code, so 0x41 gives 'A' and bytes 0x80 to
                                                            // 0xFF become U+0080 to U+00FF.
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();
                                                        

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    // The value stored under nir is the character text
                                                    // of this field, one char per byte.
                                                    InfosCPS["nir"] = champ;
                                                    break;

                                                case 130:
                                                    a++;
                                                    chaine_cps += ";CODEPROFESSION_PS";
                                                    champ = "";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        // Each byte is written in decimal without padding
                                                        // and the numbers are joined, so bytes 0x01, 0x0A
                                                        // give "110". Different byte runs can therefore give
                                                        // the same text, as 0x0B, 0x00 also gives "110".
                                                        champ += (VALUE[a]).ToString();

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    InfosCPS["profession"] = champ;
                                                    // specialite first receives the same text as
                                                    // profession. Whichever of tags 130 and 133 is read
                                                    // later in VALUE decides the final specialite.
                                                    InfosCPS["specialite"] = champ;
                                                     break;

                                                case 131:
                                                    a++;
                                                    champ += ";";
                                                    chaine_cps += ";CODEPROFESSION_PF";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += (VALUE[a]).ToString();

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }

                                                    break;

                                                case 132:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";NOM_EXERCICE";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += (Convert.ToChar(VALUE[a])).ToString();

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    // nom holds the character text of this field, one
                                                    // char per byte.
                                                    InfosCPS["nom"] = champ;
                                                    break;

                                                case 133:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";SPEC_RPPS";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += (Convert.ToChar(VALUE[a])).ToString();

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    // This replaces any specialite written by tag 130
                                                    // earlier in the same value.
                                                    InfosCPS["specialite"] = champ;
                                                    break;
                                            }

                                        }
                                    }


                                        // This decoder uses byte 227 as its step-over marker and
                                        // turns every field into lowercase hex of the raw bytes,
                                        // so bytes 0x12, 0xAB read as "12ab".
                                        if (APPLICATION2 == "CPS_ID_CARD" ) {

                                        Console.WriteLine("*** " + APPLICATION2 + " *** ");
                                        int longueur = 0;
                                        for (int a = 0; a <= VALUE.Length - 1; a++)
                                        {
                                            switch (VALUE[a])
                                            {
                                                case 227:
                                                    a++;
                                                    break;

                                                case 128:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";EMETTEUR";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                            champ += string.Format("{0:x2}", VALUE[a]);

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    break;

                                                 case 129:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";ID_CARTE";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += string.Format("{0:x2}", VALUE[a]);

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    break;

                                                case 130:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";CAT_CARTE";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += string.Format("{0:x2}", VALUE[a]);

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                     break;

                                                 case 131:
                                                    a++;
                                                    champ = "";
                                                    // Start and end fields are kept as hex digits of
                                                    // their bytes; no date parsing is done on them here.
                                                    chaine_cps += ";DATE_DEBUT";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += string.Format("{0:x2}", VALUE[a]);

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }

                                                    break;

                                                case 132:
                                                    a++;
                                                    champ = "";
                                                    chaine_cps += ";DATE_FIN";
                                                    longueur = VALUE[a];
                                                    if (longueur > 0) a++;
                                                    for (Int32 i = 1; i <= longueur; i++)
                                                    {
                                                        champ += string.Format("{0:x2}", VALUE[a]);

                                                        if (i < longueur)
                                                        {
                                                            a++;
                                                        }
                                                    }
                                                    break;

  
                                            }

                                            
                                        }
                                    }

                                        // Here byte 228 is the step-over marker. The civility
                                        // field is decoded as joined decimal numbers and the name
                                        // fields as one character per byte.
                                        if (APPLICATION2 == "CPS_NAME_PS" )
                                        {

                                            Console.WriteLine("*** " + APPLICATION2 + " *** ");
                                            int longueur = 0;
                                            for (int a = 0; a <= VALUE.Length - 1; a++)
                                            {
                                                switch (VALUE[a])
                                                {
                                                    case 228:
                                                        a++;
                                                        break;

                                                    case 128:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";CODE_CIVILITE";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            // A one-byte civility field holding 2 gives "2"; two
                                                            // bytes 0x00, 0x05 give "05".
                                                            champ += (VALUE[a]).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 129:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";NOM_PATRONYMIQUE";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            // Name bytes map one to one onto characters, so the
                                                            // name's length in chars equals its length byte.
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 130:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";NOM_MARITAL";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 131:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";PRENOMS";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 132:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";PRENOM_USUEL";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }
                                                        // prenom in InfosCPS takes the character text of tag
                                                        // 132 of this object.
                                                        InfosCPS["prenom"] = champ;
                                                        break;


                                                }


                                            }
                                        }
                                    
                                        // Here byte 238 is the step-over marker. The fields are
                                        // decoded as decimal numbers or characters, and the three
                                        // structure fields are stored in InfosAS.
                                        if (APPLICATION2.Contains("CPS_ACTIVITY_01") ) {

                                        Console.WriteLine("*** " + APPLICATION2 + " *** ");
                                        int longueur = 0;
                                        for (int a = 0; a <= VALUE.Length - 1; a++)
                                        {
                                            switch (VALUE[a])
                                            {

                                                case 238:
                                                        a++;
                                                        break;

                                                    case 128:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";MODE_EXERCICE";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            // MODE_EXERCICE is decoded as joined decimal
                                                            // numbers, like the civility field, so bytes 0x01,
                                                            // 0x02 give "12".
                                                            champ += (VALUE[a]).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 129:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";STATUT_EXERCICE";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 130:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";TABL_PHARM";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 131:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";NO_LOG_SIT";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }

                                                        break;

                                                    case 132:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";STUCT_RAIS_SOC";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }
                                                            // The structure fields of this object go into
                                                            // InfosAS rather than InfosCPS, replacing any
                                                            // nom_structure already there.
                                                            InfosAS["nom_structure"] = champ;
                                                            break;

                                                    case 133:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";STUCT_ID_NAT";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }
                                                            // id_structure takes the character text of tag 133
                                                            // in the activity object. This is separate from tag
                                                            // 133 of the info object, which feeds specialite in
                                                            // InfosCPS.
                                                            InfosAS["id_structure"] = champ;
                                                            break;

                                                    case 134:
                                                        a++;
                                                        champ = "";
                                                        chaine_cps += ";STUCT_SECT_ACT_RPPS";
                                                        longueur = VALUE[a];
                                                        if (longueur > 0) a++;
                                                        for (Int32 i = 1; i <= longueur; i++)
                                                        {
                                                            champ += (Convert.ToChar(VALUE[a])).ToString();

                                                            if (i < longueur)
                                                            {
                                                                a++;
                                                            }
                                                        }
                                                    // secteur_activite is the last key this decoder
                                                    // writes; tags above 134 fall through the switch and
                                                    // are stepped over byte by byte.
                                                    InfosAS["secteur_activite"] = champ;
                                                    break;
                                        }

                                            
                                        }
                                    }

                                }
                            }

                            // FindObjectsFinal closes the search opened by FindObjectsInit and
                            // must run before this session starts another search. Logout then ends
                            // the user login before the using block closes the session.
                            session.FindObjectsFinal();
                            session.Logout();
                        }
                    }
                }
            }
            // After the module has been released, the method waits for a line on standard input. A
            // caller running without console input stays blocked until input arrives or the stream
            // ends.
            Console.ReadLine();
        }
        #endregion


    }//FIN CLASSE
}//FIN NAMESPACE

namespace LibDMP.Tools
{
    //===========================================
    // *** NOMENCLATURES ***
    //===========================================
    /// <summary>
    /// Définit les nomenclatures renvoyées par les commandes.
    /// </summary>
    /// <example>
    /// Remarque: Pour parcourir les tables, il est préférable d'utiliser un foreach plutôt qu'un for pour des raisons de perfomances
    /// (les tables sont des SortedDictionary donc avec un for on fait plein d'indexations de dictionnaire et c'est couteux, alors qu'avec un foreach on parcourt linéairement le support).
    /// <code><![CDATA[foreach (KeyValuePair<string, TableNomenclature> table in Nomenclature.Tables)
    /// {
    ///
    ///}]]>
    /// </code>
    /// </example>
    //===========================================
    public class Nomenclature: SortedDictionary<string, TableNomenclature>
    {
        //-----------------------------------
        // *** ATTRIBUTS ***
        //-----------------------------------
        private static Nomenclature s_TabN;

        //-----------------------------------
        // *** METHODES STATIQUES ***
        //-----------------------------------
        static Nomenclature()
        {
            // The single shared instance is built once by the static constructor. The private
            // constructor keeps other code from creating another, so Tables, Chargement and
            // ToString all work on this one dictionary.
            s_TabN = new Nomenclature();
        }

        //-----------------------------------------------------------
        // *** PUBLIC ***
        //-----------------------------------------------------------
        //-----------------------------------
        // *** METHODES STATIQUES ***
        //-----------------------------------
        /// <summary>
        /// <para>Charge toutes les nomenclatures localisées dans le dossier.</para>
        /// <para>Note: Chargement((Param.Global as ParamGlobal).RACINE_OSDMP + @"\Nomenclatures");</para>
        /// </summary>
        public static void Chargement(string Chemin)
        {
            // A missing folder throws ExceptionsDMP before any file is read; tables already loaded
            // stay in place.
            if(!Directory.Exists(Chemin)) throw new ExceptionsDMP(CodeErreurDMP.DossierIntrouvable, string.Format("Dossier {0} introuvable.", Chemin));

            // sr is declared outside the try so that finally can close the current file's reader
            // whether parsing succeeded or threw. Resetting it to null keeps a later skipped file
            // from closing it twice.
            StreamReader sr = null;
            // GetFiles returns only the top-level files of the folder, with no guaranteed order.
            // When two files hold the same table name, the date test in the indexer decides which
            // remains, and on equal dates the first file read wins.
            string[] tabFiles = Directory.GetFiles(Chemin);

            foreach (string s in tabFiles)
            {
                try
                {
                    // The pattern is not anchored, so it matches, ignoring case, any path
                    // containing a character, a dot and then tab or jv. Names such as x.TAB, x.jv
                    // and x.tab.old are all taken; other files are skipped.
                    if (!Regex.IsMatch(s, @".+\.(tab|jv)", RegexOptions.IgnoreCase))
                    {
                        continue;
                    }

                    // Closing the StreamReader in finally also closes this FileStream. A failure
                    // opening the file is caught and traced, and the loop moves on to the next
                    // file.
                    FileStream fs = new FileStream(s, FileMode.Open, FileAccess.Read);
                    sr = new StreamReader(fs, Encoding.Default);
                    // The constructor reads the whole header and body; a header or body line not
                    // of the expected shape throws and the file is skipped, its error traced.
                    TableNomenclature tab = new TableNomenclature(sr);

                    // The assignment goes through the Nomenclature indexer setter below, which
                    // adds a new name or replaces an existing table only when the new date sorts
                    // later.
                    s_TabN[tab.Nom] = tab;
                }
                catch (Exception e) { TraceDMP.TraceExc(e); }
                finally
                {
                    if (sr != null) { sr.Close(); sr = null; }
                }
            }
        }

        //-----------------------------------
        // *** PROPRIETES ***
        //-----------------------------------
        /// <summary>
        /// Retourne un dictionnaire des tables chargées.
        /// </summary>
        public static Nomenclature Tables { get => s_TabN; }


        //-----------------------------------
        // *** INDEXEURS ***
        //-----------------------------------
        /// <summary>
        /// Retourne une table de nomenclature correspondant à la clé, sinon renvoie une exception.
        /// </summary>
        public virtual TableNomenclature this[string Cle]
        {
            // The getter throws ExceptionsDMP, naming the missing table, instead of returning a
            // default or a null.
            get
            {
                if (!ContainsKey(Cle)) throw new ExceptionsDMP(CodeErreurDMP.TableNomenclatureNulle, string.Format("Table {0} introuvable", Cle));
                return base[Cle];
            }
            // Dates are compared as strings with string.Compare, which follows the current
            // culture, and the new table replaces the old only when the old text sorts first. Old
            // "3" and new "5" swap, but old "9" and new "10" do not, because "10" sorts before
            // "9". Dates must therefore be written so that text order follows time order, such as
            // year first with fixed width.
            set
            {
                //Si la table est déjà chargée on vérifie sa date de validité.
                if (ContainsKey(Cle))
                {
                    TableNomenclature tab = base[Cle];

                    //Si on trouve une table plus récente en mémoire on sort de l'indexeur sans rien ajouter.
                    if (string.Compare(tab.Date, value.Date) < 0)
                    {
                        // Remove then Add is used because Add throws ArgumentException on a key
                        // already present.
                        Remove(Cle);
                        Add(Cle, value);
                    }
                    return;
                }
                else
                {
                    Add(Cle, value);
                }
            }
        }

        //-----------------------------------
        // *** METHODES ***
        //-----------------------------------
        /// <summary>
        /// Affiche toutes les tables chargées.
        /// </summary>
        public override string ToString()
        {
            StringBuilder SB = new StringBuilder();

            // The loop walks the shared static instance in key order, whichever instance ToString
            // is called on. Each table contributes only its header, through
            // TableNomenclature.ToString.
            foreach (KeyValuePair<string, TableNomenclature> Item in s_TabN)
            {
                SB.AppendLine(">> " + Item.Key);
                SB.AppendLine("--------------------");
                SB.AppendLine(Item.Value.ToString());
                SB.AppendLine("--------------------");
            }

            return SB.ToString();
        }


        //-----------------------------------------------------------
        // *** PRIVATE ***
        //-----------------------------------------------------------
        //-----------------------------------
        // *** CONSTRUCTEURS ***
        //-----------------------------------
        private Nomenclature()
        { }
    }


    //--------------------------------------------------
    // *** TABLE DE NOMENCLATURES ***
    //--------------------------------------------------
    /// <summary>
    /// Définit une Table de nomenclature résultante d'une commande.
    /// </summary>
    public class TableNomenclature : SortedDictionary<string, TableNomenclature.Champ>
    {
        //-----------------------------------------------------------
        // *** PUBLIC ***
        //-----------------------------------------------------------
        //-----------------------------------
        // *** CONSTRUCTEURS ***
        //-----------------------------------
        public TableNomenclature(StreamReader Sr)
        {
            // Header parsing must run first because it consumes the first three lines, so the body
            // loop starts at the fourth. An exception from either step leaves the constructor, and
            // Chargement then drops the file.
            ParserEntete(Sr);
            ParserCorps(Sr);
        }
        //-----------------------------------
        // *** PROPRIETES ***
        //-----------------------------------
        public string OID { get; set; }
        public string Nom { get; set; }
        /// <summary>
        /// Date comes from the third field of the second header line. The Nomenclature indexer
        /// compares it as text when two files share a name.
        /// </summary>
        public string Date { get; set; }
        public string Libelle { get; set; }

        //-----------------------------------
        // *** INDEXEURS ***
        //-----------------------------------
        /// <summary>
        /// Retourne un champ de la table.
        /// </summary>
        /// <example>
        /// Pour n'utiliser qu'une partie de la clé de la nomenclature, il est possible de le spécifier.
        /// <code><![CDATA[TableNomenclature table = Nomenclature.Tables["ROLE_EXERCICE"];
        ///Console.WriteLine(table["01", true].Val);]]>
        /// </code>
        /// </example>
        public virtual TableNomenclature.Champ this[string Cle, bool CommencePar = false] { get => GetChamp(Cle, CommencePar); set { if (ContainsKey(Cle)) Remove(Cle); Add(Cle, value); } }


        //-----------------------------------
        // *** METHODES ***
        //-----------------------------------
        /// <summary>
        /// Retourne un champ de la table.
        /// </summary>
        /// <param name="CommencePar">Par défaut à faux. Spécifie que la clé est partielle ou non dans la recherche.</param>
        public TableNomenclature.Champ GetChamp(string Cle, bool CommencePar = false)
        {
            // With CommencePar, entries are scanned in sorted key order and the first key starting
            // with Cle wins, using culture-sensitive StartsWith. With keys 01, 010 and 02, Cle
            // "01" returns the 01 entry, and Cle "0" also returns it because it sorts first. This
            // scan takes time in proportion to the table size.
            if (CommencePar)
            {
                foreach (KeyValuePair<string, TableNomenclature.Champ> TabChamp in this)
                {
                    if (TabChamp.Key.StartsWith(Cle)) return TabChamp.Value;
                }
            }
            else
            {
                // The exact lookup uses the dictionary. Because Champ is a struct, the caller gets
                // a copy, and changing it leaves the table unchanged.
                if (ContainsKey(Cle)) return base[Cle];
            }

            // Reached when no key matched in either mode; the message names the key and the
            // table's Nom.
            throw new ExceptionsDMP(CodeErreurDMP.ChampAbsentTableNomenclature, $"Cle {Cle} introuvable dans la table {Nom}");
        }

        /// <summary>
        /// Affiche l'entête de la table.
        /// </summary>
        public override string ToString()
        {
            // Only the header properties are written; entries are not listed, and the last line
            // has no line break.
            StringBuilder SB = new StringBuilder();

            //ENTETE
            SB.AppendLine("OID     : " + OID);
            SB.AppendLine("Nom     : " + Nom);
            SB.AppendLine("Date    : " + Date);
            SB.Append("Libelle : " + Libelle);


            return SB.ToString();
        }

        //-----------------------------------
        // *** METHODES PRIVES ***
        //-----------------------------------
        /// <summary>
        /// Parse l'entete de la Table.
        /// </summary>
        private void ParserEntete(StreamReader Sr)
        {
            // *** INFOS ***
            string Ligne = Sr.ReadLine().Trim();
            // A file shorter than three lines makes ReadLine return null and Trim throw
            // NullReferenceException, which Chargement traces. Each header line must have exactly
            // three fields, and its first field must equal the fixed identifier that line expects.
            string[] Tab = Ligne.Split(';');
            if ((Tab.Length != 3) || (Tab[0].Equals("1.2.250.1.213.2.20")) == false) throw new ExceptionsDMP(CodeErreurDMP.EnteteTableNomenclatureNonValide);
            // The first line supplies OID from its second field and, from its third, the table
            // name that Nomenclature uses as key.
            OID = Tab[1];
            Nom = Tab[2];

            // *** DATE ***
            Ligne = Sr.ReadLine().Trim();
            Tab = Ligne.Split(';');
            if ((Tab.Length != 3) || (Tab[0].Equals("1.2.250.1.213.2.21")) == false) throw new ExceptionsDMP(CodeErreurDMP.EnteteTableNomenclatureNonValide);
            // Only the third field of the second line is kept; its second field is checked for
            // nothing and dropped.
            Date = Tab[2];

            // *** LIBELLE ***
            Ligne = Sr.ReadLine().Trim();
            Tab = Ligne.Split(';');
            if ((Tab.Length != 3) || (Tab[0].Equals("1.2.250.1.213.2.22")) == false) throw new ExceptionsDMP(CodeErreurDMP.EnteteTableNomenclatureNonValide);
            // Libelle is the third field of the third line; the body begins on the next line.
            Libelle = Tab[2];

        }

        /// <summary>
        /// Parse les donnees de la Table.
        /// </summary>
        private void ParserCorps(StreamReader Sr)
        {
            // The body is read to the end of the stream. Lines are trimmed before testing, so
            // lines of spaces only and indented comment markers are skipped as well.
            while (!Sr.EndOfStream)
            {
                string Ligne = Sr.ReadLine().Trim();

                //Ligne vide ou commentaire
                if ((Ligne.Length == 0) || (Ligne[0] == '#')) continue;

                //Parse : OID;CLE;Valeur
                string[] Tab = Ligne.Split(';');
                // Each entry line must split into exactly three fields, so a value containing a
                // semicolon makes the whole file fail.
                if (Tab.Length != 3) throw new ExceptionsDMP(CodeErreurDMP.CorpsTableNomenclatureNonValide);
                // The second field is the key; the first and third fill OID and Val. Add throws
                // ArgumentException on a key already in the table, so a duplicate key rejects the
                // whole file in Chargement.
                Add(Tab[1], new TableNomenclature.Champ() { OID = Tab[0], Val = Tab[2] });
            }

        }

        //-----------------------------------
        // *** STRUCTURES ***
        //-----------------------------------
        /// <summary>
        /// Structure simple qui contient un OID et une Valeur.
        /// </summary>
        public struct Champ
        {
            /// <summary>
            /// First field of the entry line, kept as written after trimming the line.
            /// </summary>
            public string OID;   /* OID inscrit dans la table */
            /// <summary>
            /// Third field of the entry line, the text that callers read through GetChamp or the
            /// indexer.
            /// </summary>
            public string Val;   /* Valeur inscrite dans la table */
        }
    }


    //-----------------------------------------------------------
    // *** UTILS ***
    //-----------------------------------------------------------
    /// <summary>
    /// Définit une classe utilitaire.
    /// </summary>
    public static class Utils
    {
        //-----------------------------------
        // *** METHODES STATIQUES ***
        //-----------------------------------
        /// <summary>
        /// Hash une chaine avec l'algorithme fourni.
        /// </summary>
        /// <param name="Chaine">Chaine d'entrée</param>
        /// <param name="Algo">Instance HashAlgorithm</param>
        /// <returns>Renvoi une chaine Hexa en minuscule du hash.</returns>
        public static string Hashage(string Chaine, HashAlgorithm Algo)
        {
            // The string is hashed as UTF-8 bytes, and each hash byte is written as two lowercase
            // hex digits, so SHA-256 gives 64 characters and MD5 gives 32. Algo is not disposed
            // here, so the caller keeps ownership of it.
            byte[] Tab = Encoding.UTF8.GetBytes(Chaine);
            byte[] TabHash = Algo.ComputeHash(Tab);
            StringBuilder SB = new StringBuilder();

            foreach (byte b in TabHash) SB.Append(b.ToString("x2"));

            return SB.ToString();
        }

        /// <summary>
        /// Convertit une chaine Hexadecimal en UInt64.
        /// </summary>
        public static UInt64 HexToUInt64(string ChaineHex)
        {
            UInt64 N = 0;

            // HexNumber allows surrounding white space but no 0x prefix or sign; "1A" gives 26. A
            // value above UInt64.MaxValue, a null string or a non-hex character makes TryParse
            // fail and raise ExceptionsDMP.
            if (!UInt64.TryParse(ChaineHex, NumberStyles.HexNumber, null, out N)) throw new ExceptionsDMP(CodeErreurDMP.ChampNonConformeVentilation, "Parametre ChaineHex invalide. Conversion Hex->Int impossible.");
            return N;
        }

        /// <summary>
        /// Copie une chaine ASCII dans un pointeur non managé en C#.
        /// </summary>
        /// <param name="Chaine">Chaine ASCII</param>
        /// <param name="Ptr">Pointeur non managé avec Marshal.AllocHGlobal</param>
        /// <param name="TaillePtr">marshal.SizeOf(typeof(CLASSE)), Attention à aligner la taille du pointeur allouée avec sizeof()</param>
        public static void CopyStringToPtr(string Chaine, IntPtr Ptr, int TaillePtr)
        {
            // The length is counted in bytes of code page 1252 (the ANSI code page the host reads), not characters.
            byte[] Tab = Encoding.GetEncoding(1252).GetBytes(Chaine);
            // Nb is the byte count of the encoded text. With TaillePtr 5 and "ABCDEFG", Nb is cut
            // to 4, "ABCD" and a zero byte fill the buffer, and the exception below is thrown only
            // after that copy.
            int Nb = Tab.Length;

            //Si la chaine dépasse la cible on recadre.
            if (Nb > (TaillePtr - 1)) Nb = TaillePtr - 1;

            // At most TaillePtr - 1 bytes are copied, so the zero terminator written next always
            // fits. TaillePtr must be at least 1 and no larger than the block behind Ptr, since
            // Marshal.Copy and WriteByte do not check the unmanaged size.
            Marshal.Copy(Tab, 0, Ptr, Nb);
            Marshal.WriteByte(Ptr, Nb, 0);

            // Truncation reaches the caller as an exception even though the buffer already holds
            // the cut, terminated text.
            if (Tab.Length > (TaillePtr - 1)) throw new ExceptionsDMP(CodeErreurDMP.AllocationPointeurInvalidePourChaine);

        }

        /// <summary>
        /// Supprime les accents d'une chaine.
        /// </summary>
        public static string SupprimeAccents(string Chaine)
        {
            // FormD splits accented letters into a base letter and combining marks. Dropping
            // NonSpacingMark characters and recomposing with FormC turns é into e and ç into c,
            // while letters with no decomposition, such as ø or œ, stay unchanged.
            Chaine = Chaine.Normalize(NormalizationForm.FormD);
            StringBuilder SB = new StringBuilder();

            foreach (char c in Chaine)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) SB.Append(c);
            }

            return SB.ToString().Normalize(NormalizationForm.FormC);

        }

        /// <summary>
        /// Convertit un tableau de caractères en chaine.
        /// </summary>
        public static string ArrayCharToString(char[] T)
        {
            // Trim removes leading and trailing white space, which turns space-padded fixed-width
            // char arrays into plain strings; NUL characters are not white space and are kept.
            return new string(T).Trim();
        }

        /// <summary>
        /// Fait la comparaison d'une chaine avec un tableau de caractères (Insensible à la case !).
        /// </summary>
        /// <returns>True si identique, false sinon.</returns>
        public static bool Compare(string S, char[] T)
        {
            // The comparison ignores case under the current culture, and the array is trimmed
            // first, so "abc" equals the array A, B, C, space.
            return (string.Compare(S, ArrayCharToString(T), true) == 0);
        }

        /// <summary>
        /// Renvoie une chaine de remplissage pour l'indentation du texte dans les sorties console.
        /// </summary>
        /// <param name="Niveau">Niveau d'indentation</param>
        public static string Indent(int Niveau)
        {
            // Niveau tab characters are produced, so 2 gives two tabs; a negative value makes
            // PadLeft throw ArgumentOutOfRangeException.
            return "".PadLeft(Niveau, '\t');
        }

        /// <summary>
        /// Returns whether every character passes Char.IsDigit, which also accepts Unicode decimal
        /// digits outside 0 to 9. The loop checks all characters without stopping early, an empty
        /// string yields true, and a null string throws NullReferenceException.
        /// </summary>
        public static bool isDigit(string ChaineAVerifier)
        {
            bool chaineValide = true;

            foreach ( var x in ChaineAVerifier)
            {
                if (!Char.IsDigit(x))
                {
                    chaineValide = false;
                }
            }

            return chaineValide;
        }

        /// <summary>
        /// Writes doc to fichier as indented UTF-8 through an XmlWriter over a file stream opened
        /// here.
        /// </summary>
        public static void XmlToFile(XmlDocument doc, string fichier)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Encoding.UTF8 carries a byte order mark, so the written file starts with one.
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            // FileMode.Create makes a new file or truncates an existing one; a failure opening the
            // path propagates to the caller.
            using (FileStream fs = new FileStream(fichier, FileMode.Create, FileAccess.Write))
            {
                XmlWriter writer = XmlWriter.Create(fs, settings);

                // WriteTo writes all child nodes of the document, including its XML declaration
                // when it has one.
                doc.WriteTo(writer);
                writer.Flush();
                // The writer is flushed but not disposed; closing the stream at the end of the
                // using, even when WriteTo throws, is what releases the file.
            }

        }

    }
}
