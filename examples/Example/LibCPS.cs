using System;
using LibCPS;

namespace Example
{
    static partial class Program
    {
        static partial void LibCPS()
        {
            Titre("LibCPS");
            foreach (CodeErreurCPS code in new[] { CodeErreurCPS.ABSENCE_CARTE, CodeErreurCPS.BLOCAGE_CARTE, (CodeErreurCPS)0x42 })
                Console.WriteLine("error " + (ushort)code + ": " + ExceptionCPS.GetLibelle(code));
        }
    }
}
