using System;

using LibSCOR.Certificats;
using LibSCOR.LDAP;
using LibSCOR.OpenSSL;
using LibSCOR.Tools;
using LibSCOR.Trace_Exception;
using System.Security.Cryptography.X509Certificates;
using System.IO;


namespace LibSCOR.DLL
{
    //Exportation des fonctions C
    public static class FctExportees
    {
        //Ajoute un certificat au magasin de l'utilisateur
        public static CodeErreurSCOR SCOR_AjouterX509DepuisFichier(string cheminDossierX509, string nomCertif, string cheminEmail, IntPtr bufMsg, int tailleBuf)
        {
            try
            {
                TraceSCOR.TraceFct("SCOR_AjouterX509DepuisFichier", true);
                TraceSCOR.TraceFctArg(true, cheminDossierX509, nomCertif, cheminEmail, bufMsg, tailleBuf);
                TraceSCOR.TraceCom("Début de l'ajout d'un nouveau certificat dans le magasin");

                Tools.Utils.CopyStringToPtr("", bufMsg, tailleBuf);

                //On lit le message MIME
                string fichierMSG = cheminDossierX509 + @"\msg.txt";

                //On récupère les deux parties du message MIME
                OpenSSL.OpenSSL.getPemFromFile(cheminDossierX509, nomCertif, cheminEmail, fichierMSG);
                //On convertit le fichier pem en cer
                OpenSSL.OpenSSL.pemToCer(cheminDossierX509, cheminDossierX509 + @"\" + nomCertif + ".pem");
                File.Delete(cheminDossierX509 + @"\" + nomCertif + ".pem");

                //On crée un objet X509Certificate2 depuis le cer
                X509Certificate2 certif = new X509Certificate2(cheminDossierX509 + @"\" + nomCertif + ".cer");

                //On supprime l'éventuel vieux certificat du magasin et on le met à jour
                Magasin.deleteFromStoreWithName(nomCertif);
                Magasin.addToStore(certif);

                //On supprime le cer temporaire
                File.Delete(cheminDossierX509 + @"\" + nomCertif + ".cer");

                //On parse le fichier MIME pour voir s'il n'y a pas une nouvelle adresse LDAP ou d'une CRL
                string resultatParseMIME = Tools.Utils.ParseMime(fichierMSG);

                //On retourne dans le buffer le raport du parsage si le fichier MIME est correct
                //Cela concerne les balises SCORX509LDAP:adresse et SCORX509CRL:adresse
                if (!string.IsNullOrEmpty(resultatParseMIME))
                    Tools.Utils.CopyStringToPtr(resultatParseMIME, bufMsg, tailleBuf);

                TraceSCOR.TraceCom("Fin de l'ajout d'un nouveau certificat dans le magasin");
                TraceSCOR.TraceFct("SCOR_AjouterX509DepuisFichier", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }

            return CodeErreurSCOR.SUCCES;
        }

        //Chiffre pour le SCOR
        public static CodeErreurSCOR SCOR_Chiffrer(Entite EntAdresses, Entite EntFichiers)
        {
            try
            {
                TraceSCOR.TraceFct("SCOR_Chiffrer", true);
                TraceSCOR.TraceFctArg(true, EntAdresses, EntFichiers);
                TraceSCOR.TraceCom("Début du chiffrement du SCOR");

                GestionSCOR gestion = new GestionSCOR(
                    EntAdresses.GetProp<string>("ldap_amo"), 
                    EntAdresses.GetProp<string>("crl_amo"), 
                    EntAdresses.GetProp<string>("email_amo"));

                string cheminAMOCer = OpenSSL.OpenSSL.cerToPem(EntAdresses.GetProp<string>("email_amo"), EntAdresses.GetProp<string>("chemin_openssl"));
                File.Delete(cheminAMOCer);

                for (int i = 1; i <= EntFichiers.GetProp<short>("nb"); ++i)
                {
                    OpenSSL.OpenSSL.makeEnvelopCMS(
                        //Chemin openSSL 
                        EntAdresses.GetProp<string>("chemin_openssl"),
                        //Chemin du fichier à chiffrer
                        EntFichiers.GetProp<string>("fichier" + i),
                        //Extension du fichier résultant
                        EntFichiers.GetProp<string>("extension",".pkcs7"),
                        //Chemin du certificat servant à chiffrer
                        cheminAMOCer);
                }

                //On supprime le pem temporaire
                File.Delete(Path.ChangeExtension(cheminAMOCer, "pem"));

                TraceSCOR.TraceCom("Fin du chiffrement du SCOR");
                TraceSCOR.TraceFct("SCOR_Chiffrer", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }

            return CodeErreurSCOR.SUCCES;
        }

        //Chiffre pour le SCOR sans vérifier le certificat (la date ...)
        public static CodeErreurSCOR SCOR_ChiffrerSansVerifierX509(Entite EntAdresses, Entite EntFichiers)
        {
            try
            {
                TraceSCOR.TraceFct("SCOR_ChiffrerSansVerifierX509", true);
                TraceSCOR.TraceFctArg(true, EntAdresses, EntFichiers);
                TraceSCOR.TraceCom("Début du chiffrement du SCOR sans vérification");

                //Pas de vérification du certificat

                
                string cheminAMOCer = OpenSSL.OpenSSL.cerToPem(EntAdresses.GetProp<string>("email_amo"), EntAdresses.GetProp<string>("chemin_openssl"));
                File.Delete(cheminAMOCer);

                for (int i = 1; i <= EntFichiers.GetProp<short>("nb"); ++i)
                {
                    OpenSSL.OpenSSL.makeEnvelopCMS(
                        //Chemin openSSL 
                        EntAdresses.GetProp<string>("chemin_openssl"),
                        //Chemin du fichier à chiffrer
                        EntFichiers.GetProp<string>("fichier" + i),
                        //Extension du fichier résultant
                        EntFichiers.GetProp<string>("extension",".pkcs7"),
                        //Chemin du certificat servant à chiffrer
                        cheminAMOCer);
                }

                //On supprime le pem temporaire
                File.Delete(Path.ChangeExtension(cheminAMOCer, "pem"));

                TraceSCOR.TraceCom("Fin du chiffrement du SCOR sans vérification");
                TraceSCOR.TraceFct("SCOR_ChiffrerSansVerifierX509", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }

            return CodeErreurSCOR.SUCCES;
        }


        //Chiffre pour le NIR
        public static CodeErreurSCOR NIR_Chiffrer(Entite EntAdresses, Entite EntFichiers)
        {
            try
            {
                TraceSCOR.TraceFct("NIR_Chiffrer", true);
                TraceSCOR.TraceFctArg(true, EntAdresses, EntFichiers);
                TraceSCOR.TraceCom("Début du chiffrement du NIR");

                GestionNIR gestion = new GestionNIR(
                    EntAdresses.GetProp<string>("ldap"),
                    EntAdresses.GetProp<string>("crl_et_inter"),
                    EntAdresses.GetProp<string>("racine"),
                    EntAdresses.GetProp<string>("chemin_openssl"));

                string cheminFICer = gestion.getCheminCertif();
                File.Delete(cheminFICer);

                for (int i = 1; i <= EntFichiers.GetProp<short>("nb"); ++i)
                {
                    OpenSSL.OpenSSL.makeEnvelopCMS(
                        //Chemin openSSL 
                        EntAdresses.GetProp<string>("chemin_openssl"),
                        //Chemin du fichier à chiffrer
                        EntFichiers.GetProp<string>("fichier" + i),
                        //Extension du fichier resultant
                        EntFichiers.GetProp<string>("extension",".pkcs7"),
                        //Chemin du certificat servant à chiffrer
                        cheminFICer);
                }

                //On supprime le fichier Pem temporaire
                File.Delete(Path.ChangeExtension(cheminFICer, "pem"));

                TraceSCOR.TraceCom("Fin du chiffrement du NIR");
                TraceSCOR.TraceFct("NIR_Chiffrer", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Chiffre pour le NIR sans vérifier les certificats
        public static CodeErreurSCOR NIR_ChiffrerSansVerifierX509(Entite EntAdresses, Entite EntFichiers)
        {
            try
            {
                TraceSCOR.TraceFct("NIR_ChiffrerSansVerifierX509", true);
                TraceSCOR.TraceFctArg(true, EntAdresses, EntFichiers);
                TraceSCOR.TraceCom("Début du chiffrement du NIR sans vérification");

                //Pas de vérification du certificat

                string cheminFICer = OpenSSL.OpenSSL.cerToPem(EntAdresses.GetProp<string>("email"), EntAdresses.GetProp<string>("chemin_openssl"));
                File.Delete(cheminFICer);

                for (int i = 1; i <= EntFichiers.GetProp<short>("nb"); ++i)
                {
                    OpenSSL.OpenSSL.makeEnvelopCMS(
                        //Chemin openSSL 
                        EntAdresses.GetProp<string>("chemin_openssl"),
                        //Chemin du fichier à chiffrer
                        EntFichiers.GetProp<string>("fichier" + i),
                        //Extension du fichier resultant
                        EntFichiers.GetProp<string>("extension",".pkcs7"),
                        //Chemin du certificat servant à chiffrer
                        cheminFICer);
                }

                //On supprime le pem temporaire
                File.Delete(Path.ChangeExtension(cheminFICer, "pem"));

                TraceSCOR.TraceCom("Fin du chiffrement du NIR sans vérification");
                TraceSCOR.TraceFct("NIR_ChiffrerSansVerifierX509", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        
        //Met à jour le certificat AMO et AMC selon le nom du certif et l'adresse LDAP
        public static CodeErreurSCOR NIR_MettreAJourX509(string adresseCertif, string adresseLDAPCertif)
        {
            try
            {
                TraceSCOR.TraceFct("NIR_MettreAJourX509", true);
                TraceSCOR.TraceFctArg(true, adresseCertif, adresseLDAPCertif);
                TraceSCOR.TraceCom("Début de la mise à jour du certificat AMO ou AMC");

                X509Certificate2 certif = LDAP.LDAP.getCertif(adresseLDAPCertif);

                Magasin.deleteFromStoreWithName(adresseCertif);
                Magasin.addToStore(certif);

                TraceSCOR.TraceCom("Fin de la mise à jour du certificat AMO ou AMC");
                TraceSCOR.TraceFct("NIR_MettreAJourX509", false);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }

            return CodeErreurSCOR.SUCCES;
        }

        //Crée une entité
        public static CodeErreurSCOR SCOR_AllouerEntite(out Entite handle)
        {
            handle = null;
            try
            {
                handle = new Entite();
            }
            catch(Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_MEMOIRE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Détruit une Entité
        public static CodeErreurSCOR SCOR_LibererEntite(Entite handle
            , bool recursif //Libère récursivement les sous-entité
            )
        {
            try
            {
                //Nettoyage recursif des Entité
                Entite.LibererEntite(handle, recursif);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_MEMOIRE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Renvoie le dump de l'entité demandée en chaine ANSI, taille buffer est donnée en entrée, modifiée en sortie pour donner la taille nécessaire si le buffer est trop petit
        public static CodeErreurSCOR SCOR_DumpEntite(Entite handle, IntPtr buf, ref int tailleBuf)
        {
            try
            {
                string strDump = handle.ToStringMinimum();
                int oldSizeBuf = tailleBuf;
                tailleBuf = strDump.Length + 1;
                Utils.CopyStringToPtr(strDump, buf, oldSizeBuf);
            }
            catch (ExceptionsSCOR e)
            {
                return e.CodeErreur;
            }
            catch(Exception)
            {
                return LibSCOR.Trace_Exception.CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        //Liste des propriété stockées dans l'entité
        public static CodeErreurSCOR SCOR_LstProp(Entite handle, IntPtr buf, ref int tailleBuf)
        {
            try
            {
                string s = handle.ListeProprietes;
                int oldSizeBuf = tailleBuf;
                tailleBuf = s.Length + 1;
                Utils.CopyStringToPtr(s, buf, oldSizeBuf);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        //Lit une propriété string de l'entité, si la propriété n'est pas du bon type, retourne vide
        //if erreur != SUCCES ==> Pas de copie de buffer dans Mat
        public static CodeErreurSCOR SCOR_GetProp(Entite handle, string cle, IntPtr buf, int tailleBuf)
        {
            try
            {
                Utils.CopyStringToPtr("", buf, tailleBuf);
                string s = handle.GetProp<string>(cle);
                if (s != null)
                    Utils.CopyStringToPtr(s, buf, tailleBuf);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        //Lit une propriété string de l'entité, si la propriété n'est pas du bon type, retourne vide
        //if erreur != SUCCES ==> Pas de copie de buffer dans Mat
        public static CodeErreurSCOR SCOR_GetPropDefaut(Entite handle, string cle, IntPtr buf, int tailleBuf, string defaut)
        {
            try
            {
                Utils.CopyStringToPtr("", buf, tailleBuf);
                string s = handle.GetProp<string>(cle, defaut);
                if (s != null)
                    Utils.CopyStringToPtr(s, buf, tailleBuf);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        //Lit une propriété string de l'entité, si la propriété n'est pas du bon type, retourne vide
        //if erreur != SUCCES ==> Pas de copie de buffer dans Mat
        public static CodeErreurSCOR SCOR_GetPropHandle(Entite handle, string cle, IntPtr buf, int tailleBuf, out bool estUnHandle)
        {
            estUnHandle = false;
            try
            {
                Utils.CopyStringToPtr("", buf, tailleBuf);
                string s = handle.GetProp<string>(cle);
                estUnHandle = (handle.GetProp(cle) is Entite);
                if (s != null)
                    Utils.CopyStringToPtr(s, buf, tailleBuf);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Défini une propriété string de l'entité
        public static CodeErreurSCOR SCOR_SetProp(Entite handle, string cle, string val)
        {
            try
            {
                handle.SetProp(cle, val);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
        //Défini une propriété handle de l'entité
        public static CodeErreurSCOR SCOR_SetPropHandle(Entite handle, string cle, Entite val)
        {
            try
            {
                handle.SetProp(cle, val);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Recupère la version de la DLL
        public static CodeErreurSCOR SCOR_GetVersionDLL(IntPtr buf, int tailleBuf)
        {
            try
            {
                Utils.CopyStringToPtr("", buf, tailleBuf);                
                
                Utils.CopyStringToPtr(VersionDLL.GetVersionDLL(), buf, tailleBuf);
            }
            catch (ExceptionsSCOR e)
            {
                TraceSCOR.TraceExc(e);
                return e.CodeErreur;
            }
            catch (Exception e)
            {
                TraceSCOR.TraceExc(e);
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }

        //Recuperation du libellé des erreurs
        public static CodeErreurSCOR SCOR_GetLibelleErreur(Int16 code, IntPtr buf, int tailleBuf)
        {
            try
            {
                Utils.CopyStringToPtr("", buf, tailleBuf);
                Utils.CopyStringToPtr(ExceptionsSCOR.GetLibelle((CodeErreurSCOR)code), buf, tailleBuf);
            }
            catch (ExceptionsSCOR e)
            {
                return e.CodeErreur;
            }
            catch (Exception)
            {
                return CodeErreurSCOR.ERR_INCONNUE;
            }
            return CodeErreurSCOR.SUCCES;
        }
    }
}
