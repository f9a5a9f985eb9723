/*
 * Tests the MySiteCreate feature receiver against the stubbed SharePoint. Each test writes a web
 * file into its own temp directory and runs activation or deactivation through Run. It then checks
 * the MasterUrl saved back to that file. The constructor points the Mono event log at the same
 * directory, so Log can read the entries the receiver wrote.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.IW;
using Microsoft.SharePoint;
using Xunit;

public class MySiteCreateTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh directory and an empty
    /// log.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public MySiteCreateTests()
    {
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
    }

    private string Run(string template, string masterUrl, string masterName, bool activate = true)
    {
        string file = Path.Combine(dir, "web.txt");
        File.WriteAllLines(file, new[] { "Title=Ann", "WebTemplate=" + template, "MasterUrl=" + masterUrl });
        var feature = new SPFeature { Parent = new SPWeb(file) };
        // Passing null leaves the MasterName key out entirely, while an empty string adds it with
        // no value.
        if (masterName != null)
            feature.Properties["MasterName"] = new SPFeatureProperty { Value = masterName };
        var properties = new SPFeatureReceiverProperties { Feature = feature };
        if (activate)
            new MySiteCreate().FeatureActivated(properties);
        else
            new MySiteCreate().FeatureDeactivating(properties);
        string saved = new SPWeb(file).MasterUrl;
        // This requires the receiver both to set MasterUrl and to call Update. It also must not
        // dispose the parent web, because the stub's Dispose empties its fields.
        Assert.Equal(saved, ((SPWeb)feature.Parent).MasterUrl);
        return saved;
    }

    /// <summary>
    /// Concatenates every .log file in the Application folder under the test directory.
    /// </summary>
    private string Log() => string.Concat(Directory.GetFiles(Path.Combine(dir, "Application"), "*.log").Select(File.ReadAllText));

    [Fact]
    public void ActivationOnPersonalSiteSavesMasterName()
    {
        // Only the file name changes: "/ann/default.master" with "custom.master" becomes
        // "/ann/custom.master".
        Assert.Equal("/ann/custom.master", Run("SPSPERS", "/ann/default.master", "custom.master"));
        Assert.Contains("MasterUrl property updated for web Ann and set to custom.master", Log());
    }

    [Fact]
    public void DeactivationPutsDefaultMasterBack() =>
        Assert.Equal("/ann/default.master", Run("SPSPERS", "/ann/custom.master", "custom.master", false));

    [Fact]
    public void OtherTemplateOrEmptyNameChangesNothing()
    {
        Assert.Equal("/ann/default.master", Run("STS", "/ann/default.master", "custom.master"));
        Assert.Equal("/ann/default.master", Run("SPSPERS", "/ann/default.master", ""));
    }

    [Fact]
    public void MissingMasterNameIsLoggedNotThrown()
    {
        Assert.Equal("/ann/default.master", Run("SPSPERS", "/ann/default.master", null));
        Assert.Contains("Error in handler", Log());
    }
}
