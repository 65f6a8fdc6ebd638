// Stand-in for a Perforce server: one client workspace whose root folder, P4_CLIENT_ROOT, maps
// whole to one depot path, P4_DEPOT_ROOT.
using System;
using System.IO;
using System.Linq;

namespace RSG.SourceControl.Perforce
{
    public class P4
    {
        internal String ClientRoot, DepotRoot;

        public void Connect()
        {
            ClientRoot = Environment.GetEnvironmentVariable("P4_CLIENT_ROOT");
            DepotRoot = Environment.GetEnvironmentVariable("P4_DEPOT_ROOT");
            if (ClientRoot == null || DepotRoot == null)
                throw new InvalidOperationException("cannot connect: set P4_CLIENT_ROOT and P4_DEPOT_ROOT");
        }
    }

    public class FileMapping
    {
        public String DepotFilename { get; private set; }

        /// <summary>
        /// A file outside the client root is not in the view and gets no depot name.
        /// </summary>
        public static FileMapping[] Create(P4 p4, String[] files) => files.Select(file =>
        {
            String relative = Path.GetRelativePath(p4.ClientRoot, file).Replace('\\', '/');
            bool inView = relative != ".." && !relative.StartsWith("../") && !Path.IsPathRooted(relative);
            return new FileMapping { DepotFilename = inView ? p4.DepotRoot.TrimEnd('/') + "/" + relative : null };
        }).ToArray();
    }
}
