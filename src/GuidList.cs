/*
 * Holds the package and command-set GUIDs as strings, with the command set also parsed once into a
 * Guid value.
 */
using System;

namespace QUAVANEX.GalriRex
{
    internal static class GuidList
    {
        public const string guidGalriRexPkgString = "cd588545-29a1-40e8-b090-8c0c7e8304dc";
        public const string guidGalriRexCmdSetString = "86ac2e21-f229-4f14-a779-4668cb4fc3fd";

		public static readonly Guid guidGalriRexCmdSet = new Guid(guidGalriRexCmdSetString);
    };
}
