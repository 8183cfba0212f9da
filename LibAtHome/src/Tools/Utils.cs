/*
 * Converts patient data between the flat Entite keys used by the exported functions and the
 * address, contact, civility and sex types of the remote patient service.
 * CreationContactsAdressesFromEntite builds outgoing address and contact arrays from keys such as
 * dom_adr1..4, dom_cp, dom_ville, dom_tel1..2, dom_email, tmp_adr1..3 and tmp_tel1..2.
 * CreationEntiteFromReponse writes a service response back under the same keys. The date helpers
 * accept only yyyyMMdd strings: StringToDate raises ERR_DATE_INVALIDE where EstDateValide only
 * returns false.
 */
using System;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using LibEntite.Tools;
using LibAtHome.Trace_Exception;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;

namespace LibAtHome.Tools
{
    public static class Utils
    {
        /// <summary>
        /// Convertit la chaine en code Civilite pour la DTO.
        /// </summary>
        /// <param name="Chaine">Civilite a convertir</param>
        /// <returns></returns>
        public static Civilite StringToCivilite( string Chaine )
        {
            // Matching is exact and case-sensitive, so "mr", "M." or null all fall to Inconnu.
            switch( Chaine )
            {
                case "Mr":      return Civilite.Mr;
                case "Mme":     return Civilite.Mme;
                case "Mlle":    return Civilite.Mlle;
                default:        return Civilite.Inconnu;
            }
        }

        /// <summary>
        /// Convertit la chaine en code Sexe pour la DTO.
        /// </summary>
        /// <param name="Chaine">Civilite a convertir</param>
        /// <returns></returns>
        public static TVSexeIds StringToSexe( string Chaine )
        {
            // Only uppercase "M" and "F" are recognised; "m", an empty string or null yield UN.
            switch( Chaine )
            {
                case "M":   return TVSexeIds.M;
                case "F":   return TVSexeIds.F;
                default:    return TVSexeIds.UN;
            }
        }

        /// <summary>
        /// Création des entitées adresses et contacts depuis une entité
        /// </summary>
        /// <param name="infosPatient">Les infos généré depuis une entité</param>
        /// <param name="adresses">Le liste d'adresses</param>
        /// <param name="contacts">La liste de contacts</param>
        public static void CreationContactsAdressesFromEntite( Entite infosPatient, out AdresseDTOV0[] adresses, out ContactDTOV0[] contacts )
        {
            // Both bounds are read once, so every address and contact built here shares the same
            // validity period, running from now to one year later.
            DateTime debDte = DateTime.Now;
            DateTime finDte = DateTime.Now.AddYears( 1 );
            bool hasAdrDom = false, hasAdrTmp = false;
            // Five slots fit the most contacts this method can add: two home phones, one email and
            // two temporary phones. iCont counts the filled slots and is the next free index.
            ContactDTOV0[] lstConts = new ContactDTOV0[5];
            int iCont = 0;

            // Creation adresse de domicile
            AdresseDTOV0 adrDom = new AdresseDTOV0();
            PeriodeDTOV0 valAdrDom = new PeriodeDTOV0();
            valAdrDom.Debut = debDte;
            valAdrDom.Fin = finDte;
            adrDom.PeriodeValidite = new PeriodeDTOV0[] { valAdrDom };

            // The array always has four slots. A missing dom_adrN leaves slot N-1 null instead of
            // shifting later lines down, so dom_adr3 given alone lands at index 2.
            string[] lstAdrDom = new string[4];
            for( int i = 1; i <= 4; i++ )
            {
                if( infosPatient.Contient( "dom_adr" + i ) )
                {
                    lstAdrDom[i-1] = infosPatient.GetProp<string>( "dom_adr" + i );
                    hasAdrDom = true;
                }
            }
            adrDom.AdresseDetail = lstAdrDom;
            // Postal code and city are only taken as a pair. If either key is absent, both become
            // empty strings and they do not count as home address data.
            if( infosPatient.Contient( "dom_cp" ) && infosPatient.Contient( "dom_ville" ) )
            {
                adrDom.CodePostal = infosPatient.GetProp<string>( "dom_cp" );
                adrDom.NomVille = infosPatient.GetProp<string>( "dom_ville" );
                hasAdrDom = true;
            }
            else
            {
                adrDom.CodePostal = string.Empty;
                adrDom.NomVille = string.Empty;
            }
            // Creation contact domicile
            for( int i = 1; i <= 2; i++ )
            {
                // Phones are appended to the next free slot in key order, so dom_tel2 given alone
                // takes slot 0.
                if( infosPatient.Contient( "dom_tel" + i ) )
                {
                    ContactDTOV0 cont = new ContactDTOV0();
                    PeriodeDTOV0 valCont = new PeriodeDTOV0();
                    valCont.Debut = debDte;
                    valCont.Fin = finDte;
                    cont.PeriodeValidite = new PeriodeDTOV0[] { valCont };
                    cont.Systeme = ContactSystem.Tel;
                    cont.Valeur = infosPatient.GetProp<string>( "dom_tel" + i );
                    lstConts[iCont] = cont;
                    iCont++;
                }
            }
            // Creation email domicile
            if( infosPatient.Contient( "dom_email" ) )
            {
                ContactDTOV0 cont = new ContactDTOV0();
                PeriodeDTOV0 valCont = new PeriodeDTOV0();
                valCont.Debut = debDte;
                valCont.Fin = finDte;
                cont.PeriodeValidite = new PeriodeDTOV0[] { valCont };
                cont.Systeme = ContactSystem.Email;
                cont.Valeur = infosPatient.GetProp<string>( "dom_email" );
                lstConts[iCont] = cont;
                iCont++;
            }

            // Creation adresse temporaire
            AdresseDTOV0 adrTmp = new AdresseDTOV0();
            PeriodeDTOV0 valAdrTmp = new PeriodeDTOV0();
            valAdrTmp.Debut = debDte;
            valAdrTmp.Fin = finDte;
            adrTmp.PeriodeValidite = new PeriodeDTOV0[] { valAdrTmp };

            // Temporary addresses have three detail lines, one fewer than home addresses, with the
            // same null-slot rule.
            string[] lstAdrTmp = new string[3];
            for (int i = 1; i <= 3; i++)
            {
                if (infosPatient.Contient("tmp_adr" + i))
                {
                    lstAdrTmp[i - 1] = infosPatient.GetProp<string>("tmp_adr" + i);
                    hasAdrTmp = true;
                }
            }
            adrTmp.AdresseDetail = lstAdrTmp;
            if (infosPatient.Contient("tmp_cp") && infosPatient.Contient("tmp_ville"))
            {
                adrTmp.CodePostal = infosPatient.GetProp<string>("tmp_cp");
                adrTmp.NomVille = infosPatient.GetProp<string>("tmp_ville");
                hasAdrTmp = true;
            }
            else
            {
                adrTmp.CodePostal = string.Empty;
                adrTmp.NomVille = string.Empty;
            }
            // Creation contact temporaire
            for (int i = 1; i <= 2; i++)
            {
                if (infosPatient.Contient("tmp_tel" + i))
                {
                    ContactDTOV0 cont = new ContactDTOV0();
                    PeriodeDTOV0 valCont = new PeriodeDTOV0();
                    valCont.Debut = debDte;
                    valCont.Fin = finDte;
                    cont.PeriodeValidite = new PeriodeDTOV0[] { valCont };
                    cont.Systeme = ContactSystem.Tel;
                    cont.Valeur = infosPatient.GetProp<string>("tmp_tel" + i);
                    lstConts[iCont] = cont;
                    iCont++;
                }
            }
            // Lier les adresses à la DTOV0
            if( hasAdrDom ) 
            {
                // The home address is always first and the temporary one second, which is the
                // order CreationEntiteFromReponse reads back. Temporary address data given without
                // any home address data is not sent.
                if( hasAdrTmp ) adresses = new AdresseDTOV0[2] { adrDom, adrTmp };
                else adresses = new AdresseDTOV0[1] { adrDom };
            }
            else adresses = null;

            // Lier les contacts à la DTOV0
            if( iCont == 0 ) contacts = null;
            else
            {
                // When no contact key was present, contacts is null rather than an empty array.
                // Otherwise only the filled prefix of the five-slot buffer is copied: for example,
                // one phone and one email give a two-element array.
                contacts = new ContactDTOV0[iCont];
                Array.Copy( lstConts, contacts, iCont );
            }
        }

        /// <summary>
        /// Créer l'entité à renvoyer contenant toutes les informations en fonction de la réponse.
        /// </summary>
        /// <param name="entRep">L'entité en réponse</param>
        /// <param name="repPatient">La réponse de la requête FindPatient</param>
        public static void CreationEntiteFromReponse( ref Entite entRep, Result<PatientResultV0> repPatient )
        {
            // Index 0 is read as the home address. Index 1 is read as the temporary address only
            // when exactly two addresses came back, and any third address is ignored.
            if( repPatient.Entity.Adresses != null && repPatient.Entity.Adresses.Length > 0 )
            {
                // Adresse de domicile
                entRep["dom_cp"] = repPatient.Entity.Adresses[0].CodePostal;
                entRep["dom_ville"] = repPatient.Entity.Adresses[0].NomVille;
                // Detail line i is stored under dom_adrI, counting from 1, so a four-slot array
                // yields dom_adr1 to dom_adr4, null lines included.
                for( int i = 1; i <= repPatient.Entity.Adresses[0].AdresseDetail.Length; i++ )
                {
                    entRep["dom_adr" + i] = repPatient.Entity.Adresses[0].AdresseDetail[i - 1];
                }

                // Adresse temporaire
                if( repPatient.Entity.Adresses.Length == 2 )
                {
                    entRep["tmp_cp"] = repPatient.Entity.Adresses[1].CodePostal;
                    entRep["tmp_ville"] = repPatient.Entity.Adresses[1].NomVille;
                    for( int i = 1; i <= repPatient.Entity.Adresses[1].AdresseDetail.Length; i++ )
                    {
                        entRep["tmp_adr" + i] = repPatient.Entity.Adresses[1].AdresseDetail[i - 1];
                    }
                }
            }
            // Phone contacts are numbered by their order in the response: the first two become
            // dom_tel1 and dom_tel2, and any further ones become tmp_tel1, tmp_tel2 and so on.
            int iTelContDom = 1, iTelContTmp = 1;
            if( repPatient.Entity.InformationsContact != null && repPatient.Entity.InformationsContact.Length > 0 )
            {
                foreach( ContactDTOV0 contact in repPatient.Entity.InformationsContact )
                {
                    if( contact == null ) continue;
                    // Only one email key exists, so with several email contacts the last one in
                    // the array wins. Contacts of any other system are skipped.
                    if( contact.Systeme == ContactSystem.Email )
                    {
                        entRep["dom_email"] = contact.Valeur;
                        continue;
                    }
                    if( contact.Systeme == ContactSystem.Tel )
                    {
                        if( iTelContDom <= 2 )
                        {
                            entRep["dom_tel" + iTelContDom] = contact.Valeur;
                            ++iTelContDom;
                        }
                        else
                        {
                            entRep["tmp_tel" + iTelContTmp] = contact.Valeur;
                            ++iTelContTmp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vérifie si la date est valide ou non.
        /// </summary>
        /// <param name="date">Une date au format string yyyyMMdd</param>
        /// <returns>True si la date est valide au format passé sinon false</returns>
        public static bool EstDateValide(string date)
        {
            DateTime tmp;
            // Parsing is exact and culture-independent. A value with separators, seven digits, or
            // an impossible month or day returns false, as does null.
            return DateTime.TryParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tmp);
        }

        /// <summary>
        /// Convertit une date au format string yyyyMMdd en DateTime.
        /// </summary>
        /// <param name="date">Une date au format string yyyyMMdd</param>
        /// <returns>La date convertie</returns>
        public static DateTime StringToDate(string date)
        {
            DateTime dte;
            // Applies the same rule as EstDateValide but throws ERR_DATE_INVALIDE on failure. If
            // that exception reaches an exported function's catch, the function returns this code.
            if (!DateTime.TryParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dte))
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_DATE_INVALIDE);
            return dte;
        }
    }
}
