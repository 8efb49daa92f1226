// Stand-in for Windows Management Instrumentation (System.Management), which Mono does not
// implement: only Win32_Directory.Compress, which the engine calls on its mail store folder.
// Folders on this system have no compressed attribute, so Compress leaves the folder as it is and
// answers 0 (done) when the folder exists, 9 (invalid object) when it does not.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementBaseObject
    {
        public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value;
    }

    public class ManagementObject : ManagementBaseObject, IDisposable
    {
        private readonly string path;

        public ManagementObject(string path)
        {
            this.path = path;
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            if (methodName != "Compress" || !path.StartsWith("Win32_Directory.Name="))
                throw new NotSupportedException(path + " " + methodName);
            string folder = path.Substring("Win32_Directory.Name=".Length).Trim('"');
            ManagementBaseObject result = new ManagementBaseObject();
            result.Properties["ReturnValue"] = new PropertyData { Value = Directory.Exists(folder) ? 0u : 9u };
            return result;
        }

        public void Dispose()
        {
        }
    }
}
