// Stand-in, not the real library: WMI is a Windows host service, and Mono's System.Management
// throws NotImplementedException. This answers the one query the program makes,
// MSSmBios_RawSMBiosTables, with the raw SMBIOS table of the machine description's smbios line.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection result = new ManagementObjectCollection();
            OpenLibSys.Machine machine = OpenLibSys.Machine.Load();
            if (query.Contains("MSSmBios_RawSMBiosTables") && machine != null && machine.SmBios != null)
            {
                result.Add(new ManagementObject("SmbiosData", machine.SmBios));
            }
            return result;
        }

        // Holds nothing to release: the table is read from the description file in Get.
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string name, object value)
        {
            properties[name] = value;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}
