// Stand-in for SharePoint, which can't run here: only what src/MySiteCreate.cs calls. An SPWeb is
// a file of Name=Value lines in place of the content database; Update() writes it back, Dispose()
// releases it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint
{
    public abstract class SPFeatureReceiver
    {
        public abstract void FeatureActivated(SPFeatureReceiverProperties properties);
        public abstract void FeatureDeactivating(SPFeatureReceiverProperties properties);
        public abstract void FeatureInstalled(SPFeatureReceiverProperties properties);
        public abstract void FeatureUninstalling(SPFeatureReceiverProperties properties);
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; set; }
    }

    public class SPFeature
    {
        public object Parent { get; set; }
        public Dictionary<string, SPFeatureProperty> Properties { get; } = new Dictionary<string, SPFeatureProperty>();
    }

    public class SPFeatureProperty
    {
        public string Value { get; set; }
    }

    public class SPWeb : IDisposable
    {
        private readonly string path;
        private readonly Dictionary<string, string> fields;

        /// <summary>
        /// SharePoint's SPWeb has no public constructor; this one splits each file line at its
        /// first '=', and a line without one throws.
        /// </summary>
        public SPWeb(string path)
        {
            this.path = path;
            fields = File.ReadAllLines(path).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        public string Title => fields["Title"];
        public string WebTemplate => fields["WebTemplate"];
        public string MasterUrl { get => fields["MasterUrl"]; set => fields["MasterUrl"] = value; }

        public void Update() => File.WriteAllLines(path, fields.Select(field => field.Key + "=" + field.Value));

        public void Dispose() => fields.Clear();
    }
}

namespace Microsoft.SharePoint.Administration { }
