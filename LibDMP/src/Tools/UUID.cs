using System;

namespace LibDMP.Tools
{
      /// <summary>
      /// Générer un UUID
      /// </summary>
      public class UUID
      {
            private String UUIDValue;

            /// <summary>
            ///Créer un UUID
            /// </summary>
            /// <param name="UUID">UUID</param>
            public UUID(String UUID)
            {
                  UUIDValue = UUID;
            }

            /// <summary>
            ///Génère un UUID aléatoire
            /// </summary>
            public static UUID randomUUID()
            {
                  return new UUID(Guid.NewGuid().ToString());
            }

            /// <summary>
            /// Obtenir la valeur de l'UUID
            /// </summary>
            public String getValue()
            {
                  return UUIDValue;
            }
      }
}
