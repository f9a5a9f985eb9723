// The start: does SharePoint's part. activate|deactivate <Feature.xml> <web file>
using System;
using System.Xml.Linq;
using Microsoft.SharePoint;

class Program
{
    static void Main(string[] args)
    {
        // args[1] is the Feature.xml; its root's ReceiverAssembly and ReceiverClass attributes
        // name the receiver type, created through its parameterless constructor.
        XElement definition = XElement.Load(args[1]);
        var receiver = (SPFeatureReceiver)Activator.CreateInstance(
            (string)definition.Attribute("ReceiverAssembly"), (string)definition.Attribute("ReceiverClass")).Unwrap();
        var feature = new SPFeature { Parent = new SPWeb(args[2]) };
        // Each Property element in the root's namespace becomes a feature property; a repeated Key
        // keeps its last Value.
        foreach (XElement property in definition.Descendants(definition.Name.Namespace + "Property"))
            feature.Properties[(string)property.Attribute("Key")] = new SPFeatureProperty { Value = (string)property.Attribute("Value") };
        var properties = new SPFeatureReceiverProperties { Feature = feature };
        if (args[0] == "activate")
            receiver.FeatureActivated(properties);
        else if (args[0] == "deactivate")
            receiver.FeatureDeactivating(properties);
        // Reopens the web file, so this prints what the receiver saved with Update; any first
        // argument other than activate or deactivate changes nothing.
        Console.WriteLine(new SPWeb(args[2]).MasterUrl);
    }
}
