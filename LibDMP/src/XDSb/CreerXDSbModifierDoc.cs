/*
 * Builds the metadata for replacing a document: the ordinary batch request comes from
 * CreerXDSbRegistry, then each CDA document in TabDocs gets an RPLC association pointing at
 * IdDocParent.
 */
using System;
using System.Collections.Generic;
using LibDMP.Tools;
using LibDMP.Document;
using LibDMP.DocumentRegistryService;

namespace LibDMP.XDSb
{
    /// <summary>
    /// Metadata of a replacement: the registry metadata of the new batch plus, for each new CDA
    /// document, the replacement association (RPLC) to the parent document.
    /// </summary>
    internal class CreerXDSbModifierDoc
    {
        public static SubmitObjectsRequest createXDSb(Entite Patient, Entite Infos, IDocument[] TabDocs, out string LotOID, string IdDocParent)
        {
            SubmitObjectsRequest registry = CreerXDSbRegistry.createXDSb(Patient, Infos, TabDocs, out LotOID);

            // The request holds a fixed-size array, so entries are added to a list copy that is
            // stored back once the loop ends.
            List<IdentifiableType> Content = new List<IdentifiableType>(registry.RegistryObjectList);
            // i counts every document, skipped ones included: with TabDocs [non-CDA, CDA] the only
            // association is associationRPLC1, from Document1.
            for (int i = 0; i < TabDocs.Length; i++)
            {
                if (!(TabDocs[i] is IDocCDA))
                    continue;

                AssociationType1 association = new AssociationType1();
                association.associationType = "urn:ihe:iti:2007:AssociationType:RPLC";
                association.id = "associationRPLC" + i;
                association.objectType = "urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association";
                association.sourceObject = "Document" + i;
                association.targetObject = IdDocParent;
                Content.Add(association);
            }
            registry.RegistryObjectList = Content.ToArray();

            return registry;
        }
    }
}
