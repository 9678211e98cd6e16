/*
 * A serializable wrapper for a PathObject list. The package writes it to Transfered.dat2 with
 * DataContractSerializer and reads it back from that file.
 */
using System;
using System.Collections.Generic;
using Renci.SshNet;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Common.Package;
using Renci.SshNet.Common;

namespace QUAVANEX.GalriRex
{
    [Serializable]

    public class PathObjectList
    {

        List<PathObject> i;


        public List<PathObject> PathList
        {
            get { return i; }
            set { i = value; }
        }



    }

}
