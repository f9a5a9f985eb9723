/*
 * Swaps the master page of a personal site when this feature is switched on or off. Activation
 * replaces "default.master" in the web's MasterUrl with the feature's "MasterName" property, and
 * deactivation passes the same names reversed to restore it. Both paths go through
 * ReplaceMasterPage and report to the Windows event log through UpdateLog, catching and logging
 * any exception instead of rethrowing.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Diagnostics;

namespace Microsoft.IW
{
    public class MySiteCreate : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            try
            {
                string strMasterFromProperty = properties.Feature.Properties["MasterName"].Value;
                ReplaceMasterPage(strMasterFromProperty, "default.master", properties);
            }
            catch (Exception ex)
            {
                UpdateLog("Error in handler: " + ex.Message, EventLogEntryType.Error);
            }
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            try
            {
                UpdateLog("Deactiving Feature and resetting master url property.", EventLogEntryType.Information);
                string strMasterFromProperty = properties.Feature.Properties["MasterName"].Value;
                ReplaceMasterPage("default.master", strMasterFromProperty, properties);
            }
            catch (Exception ex)
            {
                UpdateLog("Error in handler: " + ex.Message, EventLogEntryType.Error);
            }
        }

        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }
                        
        //Handles replacing the master page
        private static void ReplaceMasterPage(string newMaster, string oldMaster, SPFeatureReceiverProperties properties)
        {
            // A blank name on either side leaves the site unchanged.
            if (!string.IsNullOrEmpty(newMaster) && !string.IsNullOrEmpty(oldMaster))
            {
                // The cast expects a web-scoped feature; any other parent throws
                // InvalidCastException, which the calling handler logs.
                SPWeb oSite = (SPWeb)properties.Feature.Parent;
                if (oSite.WebTemplate == "SPSPERS")
                {
                    if (oSite.MasterUrl.Contains(oldMaster))
                    {
                        // Every occurrence is replaced, e.g.
                        // "/_catalogs/masterpage/default.master" with "custom.master" becomes
                        // "/_catalogs/masterpage/custom.master".
                        oSite.MasterUrl = oSite.MasterUrl.Replace(oldMaster, newMaster);
                        // Without Update the new MasterUrl is not saved.
                        oSite.Update();
                        UpdateLog("MasterUrl property updated for web " + oSite.Title + " and set to " + newMaster, EventLogEntryType.Information);
                    }
                }
            }
        }


        private static void UpdateLog(string Message, EventLogEntryType msgType)
        {
            try
            {
                // Exceptions from writing are discarded, so logging cannot throw out of the
                // handlers' catch blocks.
                System.Diagnostics.EventLog.WriteEntry("My Site Created Handler", Message, msgType);
            }
            catch { }

        }

    }
}
