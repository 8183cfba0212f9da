/*
 * Builds a SAML 2.0 assertion (the VIHF token) and can sign it with an enveloped XML signature.
 * CreerJeton reads the certificate subjects and card context from AS, product data from Lib.Infos,
 * patient identifiers and nomenclature tables, and stores them in the public properties and the
 * role list. GetVIHFXmlElement or GetVIHFXmlElementAnnuaire then reloads a fixed skeleton into the
 * shared m_Assertion document, fills its header fields and appends one saml:Attribute per value.
 * When signing is on, the signature goes right after saml:Issuer. AssertionID is generated once
 * per instance, so every build of the same instance reuses it.
 */
using System;
using System.Xml;
using LibDMP.Tools;
using LibDMP.DLL;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using LibDMP.Trace_Exception;

namespace LibDMP.VIHF
{
      /// <summary>
      /// Génère un jeton VIHF
      /// </summary>
      public class VIHF
      {
            /// <summary>
            /// Written as the VIHF_Version attribute by GetVIHFXmlElement only. The directory
            /// variant writes "2.0" instead.
            /// </summary>
            public const String VIHF_Version = "1.0";

            /// <summary>
            /// Filled through AddRole in insertion order and never cleared, so each build emits
            /// every role added so far.
            /// </summary>
            private LinkedList<Role> m_Roles;
            /// <summary>
            /// Shared by both builders and reloaded at the start of each build. Every node appended
            /// to it must be created by this document, which is why Role and PurposeOfUse receive
            /// it to build their elements.
            /// </summary>
            private XmlDocument m_Assertion;
            /// <summary>
            /// Set once by the constructor. It decides whether builders sign and which
            /// authentication context class they write.
            /// </summary>
            private bool m_SignJeton;
            /// <summary>
            /// May be null when signing is off. When signing is on, the constructor guarantees it
            /// is present and has a private key.
            /// </summary>
            private X509Certificate2 m_SignCertificate;

            /// <summary>
            /// Générer un Jeton VIHF suivant la configuration des cartes insérées
            /// </summary>
            /// <param name="Patient">Infos du patient</param>
            public static VIHF CreerJeton(LibDMP.Tools.Entite Patient = null)
            {
                  // A missing patient becomes an empty entity, so the lookups below take their
                  // defaults: access mode "normal" and no resource identifier.
                  if (Patient == null)
                        Patient = new Tools.Entite();

                  // Signing is enabled only when no card is used. The sign certificate is passed
                  // either way, and the constructor throws ERR_KEY if signing is requested without
                  // a private key.
                  VIHF vihf = new VIHF(!AS.UtiliseCarte, AS.SignCertificate);

                  String nom_client = "";
                  String nom_mandataire = "";
                  String prenom_mandataire = "";
                  String run = "";
                  // Splitting on ',' and '+' separates multi-valued RDNs too. Example: "CN=A,
                  // SN=B+G=C" gives "CN=A", " SN=B" and "G=C", so nom_client is "A",
                  // nom_mandataire "B" and prenom_mandataire "C". A part that contains '=' in its
                  // value splits into more than two pieces and is ignored. A key that appears
                  // twice keeps its last value.
                  String[] DN = AS.SignCertificate.Subject.Split(',', '+');
                  foreach (String s in DN)
                  {
                        String[] cleValeur = s.Trim().Split('=');
                        if (cleValeur.Length == 2)
                        {
                              if (cleValeur[0].Equals("CN")) nom_client = cleValeur[1];
                              if (cleValeur[0].Equals("SN")) nom_mandataire = cleValeur[1];
                              if (cleValeur[0].Equals("G")) prenom_mandataire = cleValeur[1];
                              if (cleValeur[0].Equals("OU")) run = cleValeur[1];
                        }
                  }
                  // With a card, the issuer is the authentication certificate's subject; otherwise
                  // it is the sign certificate's subject. In both cases the key G is rewritten as
                  // GN.
                  if (AS.UtiliseCarte)
                        vihf.Issuer = AS.AuthCertificate.Subject.Replace("G=", "GN=");
                  else
                        vihf.Issuer = AS.SignCertificate.Subject.Replace("G=", "GN=");

                  // Replace works on substrings, so it changes every occurrence of "S=" in the
                  // subject text, not only a key that is exactly S.
                  vihf.Issuer = vihf.Issuer.Replace("S=", "ST=");

                  String mode_acces_dmp = Patient.GetProp<String>("mode_acces_dmp", "normal");
                  vihf.PurposeOfUse = new PurposeOfUse(mode_acces_dmp);
                  // A reason is copied only for the bris_de_glace code. Otherwise
                  // Mode_Acces_Raison stays null, and the string AddAttributeNode then leaves that
                  // attribute out.
                  if (vihf.PurposeOfUse.Code.Equals("bris_de_glace"))
                        vihf.Mode_Acces_Raison = Patient.GetProp<String>("mode_acces_raison");



                  String sectActiviteVal;
                  // The OID of nomenclature table R02 becomes the code-system part of the activity
                  // sector value.
                  String sectActiviteOID = LibDMP.Tools.Nomenclature.Tables["R02"].OID;
                  String identityStructure;
                  String prenomUser;
                  String nomUser;
                  String nameId;

                  // With a card, names and NameId come from the sign certificate DN and the
                  // structure comes from the situation. Without a card, the structure is the DN's
                  // OU value, and names and NIR come from AS.Infos.
                  if (AS.UtiliseCarte)
                  {
                        sectActiviteVal = AS.Situation.GetProp<String>("secteur_activite");
                        identityStructure = AS.Situation.GetProp<string>("id_structure");
                        nomUser = nom_mandataire;
                        prenomUser = prenom_mandataire;
                        nameId = nom_client;
                  }
                  else
                  {
                        sectActiviteVal = AS.Situation.GetProp<String>("secteur_activite");
                        identityStructure = run;
                        prenomUser = AS.Infos.GetProp<string>("prenom");
                        nomUser = AS.Infos.GetProp<string>("nom");
                        nameId = AS.Infos.GetProp<string>("nir");
                  }
                  // Value and OID joined by '^'. Example: sector "X" with OID "Y" gives "X^Y".
                  vihf.Secteur_Activite = String.Format("{0}^{1}", sectActiviteVal, sectActiviteOID);
                  // First name, a space, then surname. String.Format writes a null part as empty,
                  // which leaves a leading or trailing space.
                  vihf.Identite_Utilisateur = String.Format("{0} {1}", prenomUser, nomUser);
                  vihf.Identifiant_Structure = identityStructure;
                  vihf.NameId = nameId;


                  // Each property that Lib.Infos lacks and that comes back null is omitted from
                  // the output by AddAttributeNode.
                  vihf.LPS_Nom = Lib.Infos.GetProp<String>("lps_nom");
                  vihf.LPS_Version = Lib.Infos.GetProp<String>("lps_version");
                  vihf.LPS_ID = Lib.Infos.GetProp<String>("lps_id");
                  vihf.LPS_ID_HOMOLOGATION_DMP = Lib.Infos.GetProp<String>("lps_id_homologation_dmp");

                  // INS-A takes precedence over INS-C. With neither, Ressource_Id stays null and
                  // the resource-id attribute is not written. Example: INS-A value "V" gives
                  // "V^^^&1.2.250.1.213.1.4.1&ISO^INS-A".
                  if (Patient.Contient("insa"))
                  {
                        String idtype = "INS-A";
                        String idval = Patient.GetProp<String>("insa");
                        String idoid = "1.2.250.1.213.1.4.1";
                        String idaf = "ISO";

                        vihf.Ressource_Id = String.Format("{0}^^^&{1}&{2}^{3}", idval, idoid, idaf, idtype);
                  }
                  else if (Patient.Contient("insc"))
                  {
                        String idtype = "INS-C";
                        String idval = Patient.GetProp<String>("insc");
                        String idoid = "1.2.250.1.213.1.4.2";
                        String idaf = "ISO";

                        vihf.Ressource_Id = String.Format("{0}^^^&{1}&{2}^{3}", idval, idoid, idaf, idtype);
                  }
                  // The DMP builder writes this value. The directory builder writes its own
                  // literal instead.
                  vihf.Ressource_URN = "urn:dmp";

                  // The actor type chooses the table that supplies the main role's OID and label:
                  // G15 for CPS, G16 for CPF, and A00 with a fixed code for CPE. Any other type
                  // throws ERR_SIGN_ACTEUR_INCONNU before any role is added.
                  AS.TypeCarte typeactif = AS.Infos.GetProp<AS.TypeCarte>("type_acteur");
                  String pro;
                  String proOID;
                  String prolibelle;
                  switch (typeactif)
                  {
                        case AS.TypeCarte.CPS:
                              pro = AS.Infos.GetProp<String>("profession");
                              proOID = LibDMP.Tools.Nomenclature.Tables["G15"].OID;
                              // The label is the Val of the table entry found by the profession
                              // code through the two-argument indexer.
                              prolibelle = LibDMP.Tools.Nomenclature.Tables["G15"][pro, false].Val;
                              break;
                        case AS.TypeCarte.CPF:
                              pro = AS.Infos.GetProp<String>("profession");
                              proOID = LibDMP.Tools.Nomenclature.Tables["G16"].OID;
                              prolibelle = LibDMP.Tools.Nomenclature.Tables["G16"][pro, false].Val;
                              break;
                        case AS.TypeCarte.CPE:
                              pro = "SECRETARIAT_MEDICAL";
                              proOID = LibDMP.Tools.Nomenclature.Tables["A00"].OID;
                              prolibelle = LibDMP.Tools.Nomenclature.Tables["A00"][pro, false].Val;
                              break;
                        default:
                              throw new ExceptionsDMP(CodeErreurDMP.ERR_SIGN_ACTEUR_INCONNU);
                  }

                  // This main role is always the first entry of m_Roles, so it is the first
                  // AttributeValue of the role attribute.
                  vihf.AddRole(new Role(pro, proOID, prolibelle));

                  // Only CPS holders can get a second, specialty role. The profession is read
                  // again as an enum defaulting to AUTRE, and only MEDECIN and PHARMACIEN match a
                  // case; any other value adds nothing.
                  if (typeactif == AS.TypeCarte.CPS)
                  {
                        String IDSpecialite;
                        String OIDSpecialite;
                        String LibelleSpecialite;
                        switch (AS.Infos.GetProp<AS.CodeProfession>("profession", AS.CodeProfession.AUTRE))
                        {
                              case AS.CodeProfession.MEDECIN:
                                    TraceDMP.TraceCom("Specialité Medecin détectée");
                                    // For doctors, the specialty code comes from AS.Infos and is
                                    // looked up in table R01.
                                    IDSpecialite = AS.Infos.GetProp<String>("specialite");
                                    TraceDMP.TraceCom("IDSpecialite trouvé : " + IDSpecialite);
                                    OIDSpecialite = LibDMP.Tools.Nomenclature.Tables["R01"].OID;
                                    TraceDMP.TraceCom("OIDSpecialite trouvé : " + OIDSpecialite);
                                    LibelleSpecialite = LibDMP.Tools.Nomenclature.Tables["R01"][IDSpecialite, false].Val;
                                    TraceDMP.TraceCom("LibelleSpecialite trouvée : " + LibelleSpecialite);
                                    vihf.AddRole(new Role(IDSpecialite, OIDSpecialite, LibelleSpecialite));
                                    break;
                              case AS.CodeProfession.PHARMACIEN:
                                    TraceDMP.TraceCom("Specialité Pharmacien détectée");
                                    // For pharmacists, the specialty comes from the situation
                                    // under "spec_pharma" and is looked up in table G05.
                                    IDSpecialite = AS.Situation.GetProp<String>("spec_pharma");
                                    TraceDMP.TraceCom("IDSpecialite trouvé : " + IDSpecialite);
                                    OIDSpecialite = LibDMP.Tools.Nomenclature.Tables["G05"].OID;
                                    TraceDMP.TraceCom("OIDSpecialite trouvé : " + OIDSpecialite);
                                    LibelleSpecialite = LibDMP.Tools.Nomenclature.Tables["G05"][IDSpecialite, false].Val;
                                    TraceDMP.TraceCom("LibelleSpecialite trouvée : " + LibelleSpecialite);
                                    vihf.AddRole(new Role(IDSpecialite, OIDSpecialite, LibelleSpecialite));
                                    break;
                        }
                  }
                  // No XML exists yet. The caller must call one of the builders to obtain the
                  // assertion.
                  return vihf;
            }

            /// <summary>
            /// Ajoute un role au jeton VIHF
            /// </summary>
            /// <param name="R">Le rôle a ajouter</param>
            public void AddRole(Role R)
            {
                  // Insertion order is the order in which the roles appear in the output.
                  m_Roles.AddLast(R);
            }

            /// <summary>
            /// Obtenir un XmlElement représentant un VIHF
            /// </summary>
            public XmlElement GetVIHFXmlElement()
            {
                  // Reloading the skeleton discards any attributes and signature left by an
                  // earlier build, so repeated calls do not pile them up. It also detaches the
                  // element returned by the previous call.
                  m_Assertion.LoadXml(VIHFBase());
                  string authnContextClassRef;
                  // A signed token, built without a card, declares Password. An unsigned,
                  // card-based token declares SmartcardPKI.
                  if(m_SignJeton)
                        authnContextClassRef = "urn:oasis:names:tc:SAML:2.0:ac:classes:Password";
                  else
                        authnContextClassRef = "urn:oasis:names:tc:SAML:2.0:ac:classes:SmartcardPKI";
                  // A single timestamp is read and used for both IssueInstant and AuthnInstant, so
                  // the two always match.
                  String time = Time.getActualTime();
                  // The lookups match the qualified name "saml:...", so they rely on the skeleton
                  // using the saml prefix. Each element exists exactly once there.
                  m_Assertion.GetElementsByTagName("saml:Assertion").Item(0).Attributes.GetNamedItem("IssueInstant").Value = time;
                  m_Assertion.GetElementsByTagName("saml:Assertion").Item(0).Attributes.GetNamedItem("ID").Value = AssertionID;
                  m_Assertion.GetElementsByTagName("saml:Issuer").Item(0).InnerText = Issuer;
                  m_Assertion.GetElementsByTagName("saml:NameID").Item(0).InnerText = NameId;
                  m_Assertion.GetElementsByTagName("saml:AuthnStatement").Item(0).Attributes.GetNamedItem("AuthnInstant").Value = time;
                  m_Assertion.GetElementsByTagName("saml:AuthnContextClassRef").Item(0).InnerText = authnContextClassRef;


                  // Attributes are appended in this order. A null string value skips its
                  // attribute. CreerJeton never sets Profession, so that attribute only appears
                  // when a caller sets it.
                  AddAttributeNode("VIHF_Version", VIHF.VIHF_Version);
                  AddAttributeNode("Profession", Profession);
                  AddAttributeNode("Secteur_Activite", Secteur_Activite);
                  AddAttributeNode("urn:oasis:names:tc:xacml:2.0:resource:resource-id", Ressource_Id);
                  AddAttributeNode("Ressource_URN", Ressource_URN);
                  AddAttributeNode("urn:oasis:names:tc:xspa:1.0:subject:subject-id", Identite_Utilisateur);
                  AddAttributeNode("Identifiant_Structure", Identifiant_Structure);
                  // The XmlNode overload has no null check, so PurposeOfUse must be set.
                  // CreerJeton always sets it.
                  AddAttributeNode("urn:oasis:names:tc:xspa:1.0:subject:purposeofuse", this.PurposeOfUse.getXmlElement(m_Assertion));
                  AddAttributeNode("Mode_Acces_Raison", Mode_Acces_Raison);
                  AddAttributeNode("LPS_Version", LPS_Version);
                  AddAttributeNode("LPS_ID", LPS_ID);
                  AddAttributeNode("LPS_Nom", LPS_Nom);
                  AddAttributeNode("LPS_ID_HOMOLOGATION_DMP", LPS_ID_HOMOLOGATION_DMP);

                  // Each role becomes an element of m_Assertion. All of them are grouped under one
                  // role attribute, with one AttributeValue each.
                  XmlNode[] nodes = new XmlNode[m_Roles.Count];
                  byte i = 0;
                  foreach (Role R in m_Roles)
                  {
                        nodes[i++] = R.getXmlElement(m_Assertion);
                  }
                  AddAttributeNode("urn:oasis:names:tc:xacml:2.0:subject:role", nodes);

                  // The signature is computed only after every attribute is in place, so it covers
                  // them. The enveloped transform keeps the inserted signature out of its own
                  // digest.
                  if (m_SignJeton)
                  {
                        XmlElement signature = GetXmlSignature();

                        // Placed right after saml:Issuer, the position SAML 2.0 gives ds:Signature
                        // inside an assertion.
                        m_Assertion.DocumentElement.InsertAfter(signature, m_Assertion.GetElementsByTagName("saml:Issuer").Item(0));
                  }

                  // Returns the root of the shared document, not a copy.
                  return m_Assertion.DocumentElement;
            }
            /// <summary>
            /// Obtenir un XmlElement représentant un VIHF pour l'interrogation de l'annuaire
            /// </summary>
        public XmlElement GetVIHFXmlElementAnnuaire()
            {
                  // This skeleton differs from VIHFBase only in the Issuer Format, which is the
                  // SAML 2.0 name-id URN instead of 1.1.
                  m_Assertion.LoadXml(VIHFBase2());
                  string authnContextClassRef;
                  if(m_SignJeton)
                        authnContextClassRef = "urn:oasis:names:tc:SAML:2.0:ac:classes:Password";
                  else
                        authnContextClassRef = "urn:oasis:names:tc:SAML:2.0:ac:classes:SmartcardPKI";
                  String time = Time.getActualTime();
                  m_Assertion.GetElementsByTagName("saml:Assertion").Item(0).Attributes.GetNamedItem("IssueInstant").Value = time;
                  m_Assertion.GetElementsByTagName("saml:Assertion").Item(0).Attributes.GetNamedItem("ID").Value = AssertionID;
                  m_Assertion.GetElementsByTagName("saml:Issuer").Item(0).InnerText = Issuer;
                  m_Assertion.GetElementsByTagName("saml:NameID").Item(0).InnerText = NameId;
                  m_Assertion.GetElementsByTagName("saml:AuthnStatement").Item(0).Attributes.GetNamedItem("AuthnInstant").Value = time;
                  m_Assertion.GetElementsByTagName("saml:AuthnContextClassRef").Item(0).InnerText = authnContextClassRef;

                  // Compared with GetVIHFXmlElement, this variant writes version "2.0", a fixed
                  // Ressource_URN, and no Profession or role attributes. It adds two coded
                  // elements, Profil_Utilisateur and VIHF_Profil.
                  AddAttributeNode("VIHF_Version", "2.0");
                  AddAttributeNode("Secteur_Activite", Secteur_Activite);
                  AddAttributeNode("urn:oasis:names:tc:xacml:2.0:resource:resource-id", Ressource_Id);
                  AddAttributeNode("Ressource_URN","urn:annuairesante");
                  AddAttributeNode("urn:oasis:names:tc:xspa:1.0:subject:subject-id", Identite_Utilisateur);
                  AddAttributeNode("Identifiant_Structure", Identifiant_Structure);
                  AddAttributeNode("urn:oasis:names:tc:xspa:1.0:subject:purposeofuse", this.PurposeOfUse.getXmlElement(m_Assertion));
                  AddAttributeNode("Mode_Acces_Raison", Mode_Acces_Raison);
                  AddAttributeNode("LPS_Version", LPS_Version);
                  AddAttributeNode("LPS_ID", LPS_ID);
                  AddAttributeNode("LPS_Nom", LPS_Nom);
                  AddAttributeNode("LPS_ID_HOMOLOGATION_DMP", LPS_ID_HOMOLOGATION_DMP);

                  // The element is in the urn:hl7-org:v3 namespace and carries code, codeSystem,
                  // codeSystemName, displayName and xsi:type="CE" attributes. The attributes other
                  // than xsi:type have no namespace.
                  XmlNode profil_utilisateur = m_Assertion.CreateElement("Profil_Utilisateur","urn:hl7-org:v3");
                  XmlAttribute attributeCode_pu= m_Assertion.CreateAttribute("code");
                  attributeCode_pu.Value="CU17";
                  XmlAttribute attributeCodeSystem_pu= m_Assertion.CreateAttribute("codeSystem");
                  attributeCodeSystem_pu.Value="1.2.250.1.213.1.6.1.66";
                  XmlAttribute attributeCodeSystemName_pu= m_Assertion.CreateAttribute("codeSystemName");
                  attributeCodeSystemName_pu.Value="R78";
                  XmlAttribute attributeDisplayName_pu= m_Assertion.CreateAttribute("displayName");
                  attributeDisplayName_pu.Value="Professionnel de santé";
                  // The xsi prefix is bound to the same XML Schema instance namespace that the
                  // skeleton root declares.
                  XmlAttribute attributeType_pu= m_Assertion.CreateAttribute("xsi","type", "http://www.w3.org/2001/XMLSchema-instance");
                  attributeType_pu.Value="CE";
                  profil_utilisateur.Attributes.Append(attributeCode_pu);
                  profil_utilisateur.Attributes.Append(attributeCodeSystem_pu);
                  profil_utilisateur.Attributes.Append(attributeCodeSystemName_pu);
                  profil_utilisateur.Attributes.Append(attributeDisplayName_pu);
                  profil_utilisateur.Attributes.Append(attributeType_pu);
                  AddAttributeNode("Profil_Utilisateur", profil_utilisateur);

                  // Built the same way as Profil_Utilisateur, with different fixed values.
                  XmlNode VIHF_Profil = m_Assertion.CreateElement("VIHF_Profil","urn:hl7-org:v3");
                  XmlAttribute attributeCode_VIHF= m_Assertion.CreateAttribute("code");
                  attributeCode_VIHF.Value="profil_annuaire_PS";
                  XmlAttribute attributeCodeSystem_VIHF= m_Assertion.CreateAttribute("codeSystem");
                  attributeCodeSystem_VIHF.Value="1.2.250.1.213.1.1.4.312";
                  XmlAttribute attributeCodeSystemName_VIHF= m_Assertion.CreateAttribute("codeSystemName");
                  attributeCodeSystemName_VIHF.Value="profil VIHF";
                  XmlAttribute attributeDisplayName_VIHF= m_Assertion.CreateAttribute("displayName");
                  attributeDisplayName_VIHF.Value="Profil pour annuaire de professionnels de santé du VIHF 2.0";
                  XmlAttribute attributeType_VIHF= m_Assertion.CreateAttribute("xsi","type", "http://www.w3.org/2001/XMLSchema-instance");
                  attributeType_VIHF.Value="CE";
                  VIHF_Profil.Attributes.Append(attributeCode_VIHF);
                  VIHF_Profil.Attributes.Append(attributeCodeSystem_VIHF);
                  VIHF_Profil.Attributes.Append(attributeCodeSystemName_VIHF);
                  VIHF_Profil.Attributes.Append(attributeDisplayName_VIHF);
                  VIHF_Profil.Attributes.Append(attributeType_VIHF);
                  AddAttributeNode("VIHF_Profil", VIHF_Profil);
                  // The signature is added exactly as in GetVIHFXmlElement, after all attributes,
                  // so it covers the directory-specific elements too.
                  if (m_SignJeton)
                  {
                        XmlElement signature = GetXmlSignature();

                        m_Assertion.DocumentElement.InsertAfter(signature, m_Assertion.GetElementsByTagName("saml:Issuer").Item(0));
                  }

                  return m_Assertion.DocumentElement;
            }

            /// <summary>
            /// Créer un Jeton VIHF
            /// </summary>
            /// <param name="SignCer">Certificat qui va servir a signer le jeton si besoin</param>
            /// <param name="SignJeton">Signer le jeton ?</param>
            public VIHF(bool SignJeton, X509Certificate2 SignCer = null)
            {
                  // The check runs before any field is set, so a failed construction leaves no
                  // partial object.
                  if (SignJeton && (SignCer == null || !SignCer.HasPrivateKey))
                        throw new Trace_Exception.ExceptionsDMP(Trace_Exception.CodeErreurDMP.ERR_KEY);
                  m_SignJeton = SignJeton;
                  m_Roles = new LinkedList<Role>();
                  m_Assertion = new XmlDocument();
                  // A random GUID string. It fills the root's ID attribute, and GetXmlSignature
                  // references it as "#" plus this value.
                  AssertionID = UUID.randomUUID().getValue();
                  m_SignCertificate = SignCer;
            }

            /// <summary>
            /// A null value writes nothing, while an empty string still writes an attribute with an
            /// empty AttributeValue. Every attribute goes into the skeleton's only
            /// AttributeStatement.
            /// </summary>
            private void AddAttributeNode(String Name, String Value)
            {
                  if (Value == null)
                        return;
                  XmlElement element = m_Assertion.CreateElement("saml", "Attribute", "urn:oasis:names:tc:SAML:2.0:assertion");
                  XmlAttribute att = m_Assertion.CreateAttribute("Name");
                  att.Value = Name;
                  element.Attributes.Append(att);
                  XmlElement value = m_Assertion.CreateElement("saml", "AttributeValue", "urn:oasis:names:tc:SAML:2.0:assertion");
                  value.InnerText = Value;
                  element.AppendChild(value);
                  m_Assertion.GetElementsByTagName("saml:AttributeStatement").Item(0).AppendChild(element);
            }
            /// <summary>
            /// No null check. Value must have been created by m_Assertion, because appending a node
            /// that belongs to another document throws.
            /// </summary>
            private void AddAttributeNode(String Name, XmlNode Value)
            {
                  XmlElement element = m_Assertion.CreateElement("saml", "Attribute", "urn:oasis:names:tc:SAML:2.0:assertion");
                  XmlAttribute att = m_Assertion.CreateAttribute("Name");
                  att.Value = Name;
                  element.Attributes.Append(att);
                  XmlElement value = m_Assertion.CreateElement("saml", "AttributeValue", "urn:oasis:names:tc:SAML:2.0:assertion");
                  value.AppendChild(Value);
                  element.AppendChild(value);
                  m_Assertion.GetElementsByTagName("saml:AttributeStatement").Item(0).AppendChild(element);
            }

            /// <summary>
            /// Appending the same element again only moves it, so the result is one Attribute with
            /// one AttributeValue per node. Example: two roles give one role attribute with two
            /// values. An empty array appends nothing.
            /// </summary>
            private void AddAttributeNode(String Name, XmlNode[] Values)
            {
                  XmlElement element = m_Assertion.CreateElement("saml", "Attribute", "urn:oasis:names:tc:SAML:2.0:assertion");
                  XmlAttribute att = m_Assertion.CreateAttribute("Name");
                  att.Value = Name;
                  element.Attributes.Append(att);
                  XmlNode attributeStatement = m_Assertion.GetElementsByTagName("saml:AttributeStatement").Item(0);
                  foreach (XmlNode Value in Values)
                  {
                        XmlElement value = m_Assertion.CreateElement("saml", "AttributeValue", "urn:oasis:names:tc:SAML:2.0:assertion");
                        value.AppendChild(Value);
                        element.AppendChild(value);
                        attributeStatement.AppendChild(element);
                  }
            }

            /// <summary>
            /// The skeleton leaves ID, IssueInstant, Issuer, NameID, AuthnInstant, the class
            /// reference and the AttributeStatement empty. The builders fill them by tag name.
            /// </summary>
            private static String VIHFBase()
            {
                  StringBuilder xmlBuilder = new StringBuilder();
                  xmlBuilder.Append("<saml:Assertion ");
                  xmlBuilder.Append("xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\" ");
                  xmlBuilder.Append("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
                  xmlBuilder.Append("ID=\"\" ");
                  xmlBuilder.Append("IssueInstant=\"\" ");
                  xmlBuilder.Append("Version=\"2.0\"");
                  xmlBuilder.Append(">");

                  xmlBuilder.Append("<saml:Issuer ");
                  xmlBuilder.Append("Format=\"urn:oasis:names:tc:SAML:1.1:nameid-format:X509SubjectName\"");
                  xmlBuilder.Append(">");
                  xmlBuilder.Append("</saml:Issuer>");

                  xmlBuilder.Append("<saml:Subject>");
                  xmlBuilder.Append("<saml:NameID>");
                  xmlBuilder.Append("</saml:NameID>");
                  xmlBuilder.Append("</saml:Subject>");

                  xmlBuilder.Append("<saml:AuthnStatement ");
                  xmlBuilder.Append("AuthnInstant=\"\"");
                  xmlBuilder.Append(">");
                  xmlBuilder.Append("<saml:AuthnContext>");

                  xmlBuilder.Append("<saml:AuthnContextClassRef>");
                  xmlBuilder.Append("</saml:AuthnContextClassRef>");

                  xmlBuilder.Append("</saml:AuthnContext>");

                  xmlBuilder.Append("</saml:AuthnStatement>");

                  xmlBuilder.Append("<saml:AttributeStatement>");
                  xmlBuilder.Append("</saml:AttributeStatement>");

                  xmlBuilder.Append("</saml:Assertion>");

                  return xmlBuilder.ToString();
            }
      /// <summary>
      /// Identical to VIHFBase except for the Issuer Format URN.
      /// </summary>
      private static String VIHFBase2()
            {
                  StringBuilder xmlBuilder = new StringBuilder();
                  xmlBuilder.Append("<saml:Assertion ");
                  xmlBuilder.Append("xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\" ");
                  xmlBuilder.Append("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
                  xmlBuilder.Append("ID=\"\" ");
                  xmlBuilder.Append("IssueInstant=\"\" ");
                  xmlBuilder.Append("Version=\"2.0\"");
                  xmlBuilder.Append(">");

                  xmlBuilder.Append("<saml:Issuer ");
                  xmlBuilder.Append("Format=\"urn:oasis:names:tc:SAML:2.0:nameid-format:X509SubjectName\"");
                  xmlBuilder.Append(">");
                  xmlBuilder.Append("</saml:Issuer>");

                  xmlBuilder.Append("<saml:Subject>");
                  xmlBuilder.Append("<saml:NameID>");
                  xmlBuilder.Append("</saml:NameID>");
                  xmlBuilder.Append("</saml:Subject>");

                  xmlBuilder.Append("<saml:AuthnStatement ");
                  xmlBuilder.Append("AuthnInstant=\"\"");
                  xmlBuilder.Append(">");
                  xmlBuilder.Append("<saml:AuthnContext>");

                  xmlBuilder.Append("<saml:AuthnContextClassRef>");
                  xmlBuilder.Append("</saml:AuthnContextClassRef>");

                  xmlBuilder.Append("</saml:AuthnContext>");

                  xmlBuilder.Append("</saml:AuthnStatement>");

                  xmlBuilder.Append("<saml:AttributeStatement>");
                  xmlBuilder.Append("</saml:AttributeStatement>");

                  xmlBuilder.Append("</saml:Assertion>");

                  return xmlBuilder.ToString();
            }

            /// <summary>
            /// Must run on a fully built m_Assertion, with AssertionID already written to the
            /// root's ID attribute. SignedXml resolves "#" plus the ID through that attribute.
            /// </summary>
            private XmlElement GetXmlSignature()
            {
                  SignedXml signedXml = new SignedXml(m_Assertion);
                  Reference reference = new Reference("#" + AssertionID);

                  signedXml.AddReference(reference);

                  XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                  reference.AddTransform(env);

                  // Exclusive canonicalization with the inclusive prefix list ds, saml, default
                  // and xsi keeps those namespace declarations in the canonical form of the signed
                  // assertion.
                  XmlDsigExcC14NTransform excC14n = new XmlDsigExcC14NTransform("ds saml #default xsi");
                  reference.AddTransform(excC14n);

                  // On the signing path, the constructor has already ensured that this certificate
                  // has a private key.
                  signedXml.SigningKey = m_SignCertificate.PrivateKey;

                  // SignedInfo is canonicalized with the same exclusive method as the reference.
                  signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                  KeyInfo keyInfo = new KeyInfo();

                  // KeyInfo carries the signing certificate, so a verifier can take the public key
                  // from the signature itself.
                  KeyInfoX509Data keyInfoClause = new KeyInfoX509Data(m_SignCertificate);
                  keyInfo.AddClause(keyInfoClause);
                  signedXml.KeyInfo = keyInfo;

                  // The digest covers m_Assertion as it stands at this moment. The returned
                  // ds:Signature element still has to be inserted by the caller.
                  signedXml.ComputeSignature();

                  return signedXml.GetXml();
            }

            /// <summary>
            /// CreerJeton fills most of these properties. Any string property left null is omitted
            /// from the built assertion.
            /// </summary>
            public String Profession{ get; set; }
            public String Secteur_Activite { get; set; }
            public String Ressource_URN { get; set; }
            public String Ressource_Id { get; set; }
            public String Mode_Acces_Raison { get; set; }
            public String Identite_Utilisateur { get; set; }
            public String Identifiant_Structure { get; set; }
            public String LPS_ID { get; set; }
            public String LPS_Nom { get; set; }
            public String LPS_ID_HOMOLOGATION_DMP { get; set; }
            public String LPS_Version { get; set; }
            public String Issuer { get; set; }
            public PurposeOfUse PurposeOfUse { get; set; }
            public String NameId { get; set; }
            /// <summary>
            /// Set by the constructor. Changing it before a build changes both the root ID and the
            /// signature reference.
            /// </summary>
            public String AssertionID { get; set; }
      }
}
