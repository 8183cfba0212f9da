/*
 * Declares four value types that mirror native records field for field, so the interop marshaller
 * can fill them from unmanaged memory. Sequential layout makes the declared order the byte order,
 * and the Ansi character set makes each char take one byte on the native side. Every text field is
 * a fixed-length inline array whose SizeConst is its exact width in the native record, so together
 * the widths set each structure's size and the offset of every later field. No code here reads or
 * writes native memory. The types only hold data, and each overrides ToString to print one
 * labelled line per field for display or logging.
 */
#region

using System.Runtime.InteropServices;
using System.Text;

#endregion

namespace LibCPS
{
    #region == CPS Infos PS2

    /// <summary>
    /// Sequential layout with Ansi characters, and every field is a char array of one-byte
    /// characters, so no padding is needed. The native record is the plain sum of the widths:
    /// 2+8+31+2+2+27 = 72 for the first six fields, plus fourteen two-character fields, 100 bytes
    /// in all. Changing any SizeConst, or reordering fields, moves every later field and must match
    /// the native definition exactly.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct CPS_InfosPS2
    {
        /// <summary>
        /// When the marshaller fills the struct, each array is created with exactly SizeConst
        /// elements. An instance made with default or new has null arrays until they are assigned.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] TypeCarte;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] ModeleCarte;
        /// <summary>
        /// The widest field of this record, 31 characters, at offset 10 after the 2- and
        /// 8-character fields before it. Like every field here it is not trimmed, so unused
        /// positions keep whatever characters the native side stored.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] IdNatPS;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeProfession;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] CodeMetier;
        /// <summary>
        /// 27 characters starting at offset 45. The remaining fourteen fields are all two
        /// characters wide and sit back to back up to offset 100.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 27)]
        public char[] NomExerc;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] SpecQual;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] NatureQual;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Competence_1;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] NatureCompetence_1;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Competence_2;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] NatureCompetence_2;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipPart1;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipPart2;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] DiscipSpec;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] SitProf;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp1;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp2;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp3;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AttribComp4;

        /// <summary>
        /// Builds a multi-line dump with one "label : value" line per field, in declaration order,
        /// and pads the labels so the colons line up. new string(char[]) copies the whole array,
        /// including any trailing null or blank characters. For a null array it yields an empty
        /// string, so a default instance prints every label with nothing after it instead of
        /// throwing.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("TypeCarte          : " + new string(TypeCarte));
            sb.AppendLine("ModeleCarte        : " + new string(ModeleCarte));
            sb.AppendLine("IdNatPS            : " + new string(IdNatPS));
            sb.AppendLine("CodeProfession     : " + new string(CodeProfession));
            sb.AppendLine("CodeMetier         : " + new string(CodeMetier));
            sb.AppendLine("NomExerc           : " + new string(NomExerc));
            sb.AppendLine("SpecQual           : " + new string(SpecQual));
            sb.AppendLine("NatureQual         : " + new string(NatureQual));
            sb.AppendLine("Competence_1       : " + new string(Competence_1));
            sb.AppendLine("NatureCompetence_1 : " + new string(NatureCompetence_1));
            sb.AppendLine("Competence_2       : " + new string(Competence_2));
            sb.AppendLine("NatureCompetence_2 : " + new string(NatureCompetence_2));
            sb.AppendLine("DiscipPart1        : " + new string(DiscipPart1));
            sb.AppendLine("DiscipPart2        : " + new string(DiscipPart2));
            sb.AppendLine("DiscipSpec         : " + new string(DiscipSpec));
            sb.AppendLine("SitProf            : " + new string(SitProf));
            sb.AppendLine("AttribComp1        : " + new string(AttribComp1));
            sb.AppendLine("AttribComp2        : " + new string(AttribComp2));
            sb.AppendLine("AttribComp3        : " + new string(AttribComp3));
            // Append rather than AppendLine, so the returned text ends right after the last value
            // with no trailing line break.
            sb.Append("AttribComp4        : " + new string(AttribComp4));
            return sb.ToString();
        }
    };

    #endregion

    #region == CPS Situation PS

    /// <summary>
    /// Same marshalling rules as the record above, except that one ushort field breaks the run of
    /// one-byte arrays. The nine arrays before it end at offset 69, so default alignment inserts
    /// one padding byte and places NoLogSit at offsets 70 to 71. The three arrays after it run from
    /// 72 to 118, and the size is rounded up to 120 bytes to keep two-byte alignment.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct CPS_SituationPS
    {
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] ModeExerc;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Statut;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] SpecExerc;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] NatureQual;
        /// <summary>
        /// 15 characters at offset 8, right after the four two-character fields.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 15)]
        public char[] IdStruct;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] StructSectActiv;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] StructJurid;
        /// <summary>
        /// The widest field of this record, 40 characters at offsets 27 to 66.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 40)]
        public char[] StructRaisSoc;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] TabPharm;
        /// <summary>
        /// The only numeric field of this record, a two-byte unsigned integer. Its natural two-byte
        /// alignment is what creates the padding byte before it. The native structure must have the
        /// same gap, or every field after this one is read one byte off.
        /// </summary>
        public ushort NoLogSit;
        /// <summary>
        /// Begins at offset 72, directly after NoLogSit, and is 31 characters wide, like IdNatPS in
        /// the record above.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] IdNatPSRemp;
        /// <summary>
        /// Kept as eight raw characters, like DateFinSit below. Nothing here parses or checks them
        /// as a date, so a consumer must do its own conversion and validation.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DateDebSit;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DateFinSit;

        /// <summary>
        /// Same dump format as the other records. Text fields go through new string, so a null
        /// array prints as an empty value, and only the number is formatted separately.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("ModeExerc       : " + new string(ModeExerc));
            sb.AppendLine("Statut          : " + new string(Statut));
            sb.AppendLine("SpecExerc       : " + new string(SpecExerc));
            sb.AppendLine("NatureQual      : " + new string(NatureQual));
            sb.AppendLine("IdStruct        : " + new string(IdStruct));
            sb.AppendLine("StructSectActiv : " + new string(StructSectActiv));
            sb.AppendLine("StructJurid     : " + new string(StructJurid));
            sb.AppendLine("StructRaisSoc   : " + new string(StructRaisSoc));
            sb.AppendLine("TabPharm        : " + new string(TabPharm));
            // Shown as lowercase hexadecimal with at least two digits and no prefix, so 5 prints
            // as 05, 255 as ff and 300 as 12c. A reader must not take this line as decimal.
            sb.AppendLine("NoLogSit        : " + string.Format("{0:x2}", NoLogSit));
            sb.AppendLine("IdNatPSRemp     : " + new string(IdNatPSRemp));
            sb.AppendLine("DateDebSit      : " + new string(DateDebSit));
            // The last line uses Append, so the returned text ends with no line break.
            sb.Append("DateFinSit      : " + new string(DateFinSit));

            return sb.ToString();
        }
    };

    #endregion

    #region == CPS Num Structures Remp Sit

    /// <summary>
    /// Holds sixteen two-byte unsigned integers inline and nothing else, 32 bytes with no padding,
    /// since every element shares the same two-byte alignment.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct CPS_Num_ST_PS
    {
        /// <summary>
        /// Sixteen inline elements, indexes 0 to 15, and ToString reads all of them. An array
        /// assigned by hand must therefore have at least sixteen elements.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 16)]
        public ushort[] FidSituation;

        /// <summary>
        /// Unlike the text dumps, this method indexes the array directly. A default instance, whose
        /// array is null, throws NullReferenceException, and an array shorter than sixteen throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Writes indexes 0 to 14, each followed by a line break. {0,2} right-aligns the index
            // in two columns, so "FidSituation 0" lines up with "FidSituation15", and {1:x2}
            // prints each value as at least two lowercase hex digits, for example 10 as 0a. A byte
            // counter is enough because it never exceeds 15.
            for (byte i = 0; i < 15; i++)
                sb.AppendLine(string.Format("FidSituation{0,2} : {1:x2}", i, FidSituation[i]));
            // The final entry is written separately with Append so the text ends without a line
            // break. Its label is spelled out because the two-digit index 15 already fills both
            // columns.
            sb.Append(string.Format("FidSituation15 : {0:x2}", FidSituation[15]));
            return sb.ToString();
        }
    };

    #endregion

    #region == CPS Infos X509

    /// <summary>
    /// A much larger record under the same rules: every field is a one-byte-per-char array, so
    /// there is no padding and offsets are running sums of the widths. The first seventeen fields
    /// total 823 bytes, the next six bring it to 1143, and the sixteen usage slots add 320 to reach
    /// 1463. The remaining seventeen fields end the record at 2096 bytes.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct CPS_InfosX509
    {
        /// <summary>
        /// A one-character field holds a single native byte, shown as one character and not as a
        /// number. The same applies to the other one-character fields further down.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Version;
        /// <summary>
        /// 64 characters at offset 1, the first of ten fields in this record that share that width.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_SerialNumber;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Signature;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] Cert_Issuer_Name_Country;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Issuer_Name_Organisation;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Issuer_Name_OrganisationalUnit;
        /// <summary>
        /// Kept as 13 raw characters, like NotAfter below. The private-key usage period fields
        /// further down are 15 characters wide, so the two kinds of date field differ in width and
        /// are not interchangeable.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 13)]
        public char[] Cert_Validity_NotBefore;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 13)]
        public char[] Cert_Validity_NotAfter;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] Cert_Subject_Country;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Organisation;
        /// <summary>
        /// At 128 characters the widest of the name fields, at offsets 311 to 438.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public char[] Cert_Subject_Struct_Locality;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Struct_CommonName;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Struct_OrganisationalUnit;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_OrganisationalUnit;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Name_CommonName;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Name_SurName;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Cert_Subject_Name_GivenName;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_SubjectPublicKeyInfo_Algorithm;
        /// <summary>
        /// One of three 256-character fields, with the subject alternative name and the signature
        /// value. With Ansi marshalling, each native byte becomes one char through the system ANSI
        /// code page, so any non-text content shows up as characters, not as hex digits.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] Cert_SubjectPublicKeyInfo_PublicKey_Mod;
        /// <summary>
        /// Three characters at offsets 1099 to 1101, directly after the 256-character field.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] Cert_SubjectPublicKeyInfo_PublicKey_Exp;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_AuthorityKeyIdentifier;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_SubjectKeyIdentifier;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_KeyUsage;
        /// <summary>
        /// First of sixteen fixed slots, 20 characters each, filling 320 consecutive bytes from
        /// offset 1143. Unused slots still take their full width, so later offsets do not depend on
        /// how many are in use.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage1;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage2;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage3;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage4;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage5;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage6;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage7;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage8;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage9;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage10;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage11;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage12;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage13;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage14;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage15;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_ExtendedKeyUsage16;
        /// <summary>
        /// 15 characters at offset 1463, right after the sixteenth usage slot.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 15)]
        public char[] Cert_Ext_PrivateKeyUsagePeriod_NotBefore;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 15)]
        public char[] Cert_Ext_PrivateKeyUsagePeriod_NotAfter;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_CertificatePolicies_PolicyIdentifier;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_Ext_CertificatePolicies_QCS;
        /// <summary>
        /// A single character at offset 1533, followed by a two-character field, which together end
        /// at 1536.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_BasicConstraints_CA;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Cert_Ext_BasicConstraints_PathLConstraint;
        /// <summary>
        /// 256 characters at offsets 1536 to 1791.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] Cert_Ext_SubjectAltName;
        /// <summary>
        /// 21 characters at offset 1792, followed by seven one-character fields that end at offset
        /// 1820.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 21)]
        public char[] Cert_Ext_GipCardID;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipCardCategory;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipCardType;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipCardModel;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipProfessionCode;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipFutureProfessionCode;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipJobCode;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Cert_Ext_GipConfPart;
        /// <summary>
        /// 20 characters at offset 1820. The 256-character field after it is the last one and ends
        /// the record at offset 2096.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Cert_SignatureAlgorithm;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] Cert_SignatureValue;

        /// <summary>
        /// Prints one line per field in declaration order, each label padded to the length of the
        /// longest name, Cert_Ext_CertificatePolicies_PolicyIdentifier (45 characters), so the
        /// colons align. Null arrays print as empty values, and embedded or trailing null
        /// characters are copied into the string unchanged.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Cert_Version                                  : " + new string(Cert_Version));
            sb.AppendLine("Cert_SerialNumber                             : " + new string(Cert_SerialNumber));
            sb.AppendLine("Cert_Signature                                : " + new string(Cert_Signature));
            sb.AppendLine("Cert_Issuer_Name_Country                      : " + new string(Cert_Issuer_Name_Country));
            sb.AppendLine("Cert_Issuer_Name_Organisation                 : " + new string(Cert_Issuer_Name_Organisation));
            sb.AppendLine("Cert_Issuer_Name_OrganisationalUnit           : " +
                          new string(Cert_Issuer_Name_OrganisationalUnit));
            sb.AppendLine("Cert_Validity_NotBefore                       : " + new string(Cert_Validity_NotBefore));
            sb.AppendLine("Cert_Validity_NotAfter                        : " + new string(Cert_Validity_NotAfter));
            sb.AppendLine("Cert_Subject_Country                          : " + new string(Cert_Subject_Country));
            sb.AppendLine("Cert_Subject_Organisation                     : " + new string(Cert_Subject_Organisation));
            sb.AppendLine("Cert_Subject_Struct_Locality                  : " +
                          new string(Cert_Subject_Struct_Locality));
            sb.AppendLine("Cert_Subject_Struct_CommonName                : " +
                          new string(Cert_Subject_Struct_CommonName));
            sb.AppendLine("Cert_Subject_Struct_OrganisationalUnit        : " +
                          new string(Cert_Subject_Struct_OrganisationalUnit));
            sb.AppendLine("Cert_Subject_OrganisationalUnit               : " +
                          new string(Cert_Subject_OrganisationalUnit));
            sb.AppendLine("Cert_Subject_Name_CommonName                  : " +
                          new string(Cert_Subject_Name_CommonName));
            sb.AppendLine("Cert_Subject_Name_SurName                     : " + new string(Cert_Subject_Name_SurName));
            sb.AppendLine("Cert_Subject_Name_GivenName                   : " +
                          new string(Cert_Subject_Name_GivenName));
            sb.AppendLine("Cert_SubjectPublicKeyInfo_Algorithm           : " +
                          new string(Cert_SubjectPublicKeyInfo_Algorithm));
            sb.AppendLine("Cert_SubjectPublicKeyInfo_PublicKey_Mod       : " +
                          new string(Cert_SubjectPublicKeyInfo_PublicKey_Mod));
            sb.AppendLine("Cert_SubjectPublicKeyInfo_PublicKey_Exp       : " +
                          new string(Cert_SubjectPublicKeyInfo_PublicKey_Exp));
            sb.AppendLine("Cert_Ext_AuthorityKeyIdentifier               : " +
                          new string(Cert_Ext_AuthorityKeyIdentifier));
            sb.AppendLine("Cert_Ext_SubjectKeyIdentifier                 : " +
                          new string(Cert_Ext_SubjectKeyIdentifier));
            // A one-character field printed as its raw character, so a byte value is shown through
            // the ANSI conversion and not as a number.
            sb.AppendLine("Cert_Ext_KeyUsage                             : " + new string(Cert_Ext_KeyUsage));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage1                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage1));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage2                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage2));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage3                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage3));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage4                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage4));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage5                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage5));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage6                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage6));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage7                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage7));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage8                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage8));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage9                    : " +
                          new string(Cert_Ext_ExtendedKeyUsage9));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage10                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage10));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage11                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage11));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage12                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage12));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage13                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage13));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage14                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage14));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage15                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage15));
            sb.AppendLine("Cert_Ext_ExtendedKeyUsage16                   : " +
                          new string(Cert_Ext_ExtendedKeyUsage16));
            sb.AppendLine("Cert_Ext_PrivateKeyUsagePeriod_NotBefore      : " +
                          new string(Cert_Ext_PrivateKeyUsagePeriod_NotBefore));
            sb.AppendLine("Cert_Ext_PrivateKeyUsagePeriod_NotAfter       : " +
                          new string(Cert_Ext_PrivateKeyUsagePeriod_NotAfter));
            // This label is the longest one and has no padding; it sets the column for every other
            // label in this method.
            sb.AppendLine("Cert_Ext_CertificatePolicies_PolicyIdentifier : " +
                          new string(Cert_Ext_CertificatePolicies_PolicyIdentifier));
            sb.AppendLine("Cert_Ext_CertificatePolicies_QCS              : " +
                          new string(Cert_Ext_CertificatePolicies_QCS));
            sb.AppendLine("Cert_Ext_BasicConstraints_CA                  : " +
                          new string(Cert_Ext_BasicConstraints_CA));
            sb.AppendLine("Cert_Ext_BasicConstraints_PathLConstraint     : " +
                          new string(Cert_Ext_BasicConstraints_PathLConstraint));
            sb.AppendLine("Cert_Ext_SubjectAltName                       : " +
                          new string(Cert_Ext_SubjectAltName));
            sb.AppendLine("Cert_Ext_GipCardID                            : " + new string(Cert_Ext_GipCardID));
            sb.AppendLine("Cert_Ext_GipCardCategory                      : " +
                          new string(Cert_Ext_GipCardCategory));
            sb.AppendLine("Cert_Ext_GipCardType                          : " + new string(Cert_Ext_GipCardType));
            sb.AppendLine("Cert_Ext_GipCardModel                         : " +
                          new string(Cert_Ext_GipCardModel));
            sb.AppendLine("Cert_Ext_GipProfessionCode                    : " +
                          new string(Cert_Ext_GipProfessionCode));
            sb.AppendLine("Cert_Ext_GipFutureProfessionCode              : " +
                          new string(Cert_Ext_GipFutureProfessionCode));
            sb.AppendLine("Cert_Ext_GipJobCode                           : " + new string(Cert_Ext_GipJobCode));
            sb.AppendLine("Cert_Ext_GipConfPart                          : " + new string(Cert_Ext_GipConfPart));
            sb.AppendLine("Cert_SignatureAlgorithm                       : " +
                          new string(Cert_SignatureAlgorithm));
            // Append rather than AppendLine, so the dump ends right after the signature value with
            // no trailing line break, the same as the other records' ToString.
            sb.Append("Cert_SignatureValue                           : " + new string(Cert_SignatureValue));

            return sb.ToString();
        }
    }

    #endregion
}
