// Stand-in for System.Management (WMI). These machines have no WMI and Mono's
// System.Management throws NotImplementedException, so every query finds no objects.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject
    {
        public object this[string propertyName]
        {
            get { throw new KeyNotFoundException(propertyName); }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection();
        }
    }
}
