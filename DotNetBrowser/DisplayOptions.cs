/*
 * Decides whether the state client can reach a usable host, and tells the user why not through
 * message boxes. CheckHostConfiguration runs the full check on a new SydavanRoot each time. With
 * no remote client configuration only the local host counts and it must be Connected; otherwise
 * any Connected host will do. The first host in the list must then also have its management pack
 * enabled. CheckAvailability runs the same host test without the management pack step, keeping the
 * host collection for the life of the process and its answer for one second in the static fields
 * below.
 */
using System;
using System.Windows.Forms;

namespace DotNetBrowser
{
internal static class DisplayOptions
{
    /// <summary>
    /// Last answer of CheckAvailability; it starts false, so a failure on the very first call shows
    /// no prompt.
    /// </summary>
    static bool s_cachedResult = false;
    /// <summary>
    /// MinValue makes the first CheckAvailability call always run the full check.
    /// </summary>
    static DateTime s_cachedTime = DateTime.MinValue;
    /// <summary>
    /// Fetched once and then reused; it stays null while creating the root fails, so the fetch is
    /// tried again on the next call.
    /// </summary>
    static Sydavan.ClientMgt.IHostCollection s_cachedCollection = null;
    static TimeSpan s_cacheTime = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Chooses the host rule in CheckAvailability; it is set only when the collection is first
    /// fetched, so later calls keep that mode.
    /// </summary>
    static bool m_IsLocalStateClientEnabled = true;

    public static bool CheckHostConfiguration()
    {
        Sydavan.ClientMgt.SydavanRoot root = null;

        try
        {
            root = new Sydavan.ClientMgt.SydavanRoot();
            root.SetClientRetryParameters(1, 0);

        }

        catch
        {
            // Without a root no store can be queried, so the check fails here before any host is
            // looked at.
            MessageBox.Show(Strings.GetString25(),
                Strings.GetString11(),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        bool hostPropertyRes = false;

        Sydavan.ClientMgt.IStore store = root.LocalStore;
        Sydavan.ClientMgt.IHostCollection hosts = store.Hosts;
        hosts.Refresh();


        if (root.RemoteClientConfig == null)//未登记Remote State Service
        {
            // Only the first local host decides; a non-local Connected host does not count in this
            // mode.
            foreach (Sydavan.ClientMgt.IHost h in hosts)
            {
                if (h.IsLocal)
                {
                    if (h.Status == Sydavan.ClientMgt.HostStatus.Connected)
                    {
                        hostPropertyRes = true;
                    }
                    break;
                }
            }
            if (hostPropertyRes == false)
            {
                MessageBox.Show(Strings.GetString24(),
                    Strings.GetString11(),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        else//登记了Remote State Service
        {

            foreach (Sydavan.ClientMgt.IHost h in hosts)
            {
                if (h.Status == Sydavan.ClientMgt.HostStatus.Connected)
                {
                    hostPropertyRes = true;
                    break;
                }
            }
            if (hostPropertyRes == false)
            {
                MessageBox.Show(Strings.GetString27(),
                    Strings.GetString11(),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        // Only hosts[0] is tested for the management pack, whichever host passed the test above;
        // failing here turns the result false and shows an information box rather than a warning.
        if (hostPropertyRes && hosts.Count > 0)
        {
            Sydavan.ClientMgt.IHost host = hosts[0];
            host.Refresh();
            if (!host.ManagementPackEnabled)
            {
                hostPropertyRes = false;
                MessageBox.Show(Strings.GetString26(), Strings.GetString11(),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
        }
        return hostPropertyRes;

    }


    public static bool CheckAvailability(bool wantToDisplayPrompt)
    {

        // Within one second of the last computed answer, the cached result is returned with no
        // service call and no prompt.
        if (DateTime.Now - s_cachedTime < s_cacheTime)
            return s_cachedResult;
        bool result = true;

        string promptMessage = null;




        //去StateService获取IHostCollection
        if (s_cachedCollection == null)
        {
            try
            {
                Sydavan.ClientMgt.SydavanRoot root = new Sydavan.ClientMgt.SydavanRoot();
                root.SetClientRetryParameters(1, 0);
                if (root.RemoteClientConfig == null)
                    m_IsLocalStateClientEnabled = true;
                else
                    m_IsLocalStateClientEnabled = false;
                Sydavan.ClientMgt.IStore store = root.LocalStore;
                s_cachedCollection = store.Hosts;

            }
            catch
            {
                result = false;
                promptMessage = Strings.GetString25();
            }
        }

        // Each later step runs only while result is still true, so promptMessage keeps the text of
        // the first failure.
        if (result)
        {
            try
            {
                s_cachedCollection.Refresh();
            }
            catch
            {
                result = false;
                promptMessage = Strings.GetString25();
            }
        }

        if (result)
        {
            bool hostPropertyRes = false;

            //没有登记Remote IpDns Service
            if (m_IsLocalStateClientEnabled)
            {
                foreach (Sydavan.ClientMgt.IHost h in s_cachedCollection)
                {
                    if (h.IsLocal)
                    {
                        if (h.Status == Sydavan.ClientMgt.HostStatus.Connected)
                        {
                            hostPropertyRes = true;
                        }
                        break;
                    }
                }
                if (hostPropertyRes == false)
                {
                    promptMessage = Strings.GetString24();
                }

            }
            else//登记Remote IpDns Service
            {
                foreach (Sydavan.ClientMgt.IHost h in s_cachedCollection)
                {
                    if (h.Status == Sydavan.ClientMgt.HostStatus.Connected)
                    {
                        hostPropertyRes = true;
                        break;
                    }
                }
                if (hostPropertyRes == false)
                {
                    promptMessage = Strings.GetString27();
                }
            }
            // A Connected host found under the mode's rule is the answer; unlike
            // CheckHostConfiguration, no management pack test follows.
            result = hostPropertyRes;

        }



        if (!result)
        {
            // The prompt appears only when the answer turns from true to false, so repeated
            // failures warn once until a success comes in between.
            if (s_cachedResult && wantToDisplayPrompt)
            {
                if (promptMessage != null)
                    MessageBox.Show(promptMessage, Strings.GetString11(),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        // Failures are cached too, so a failing check is not repeated within the next second.
        s_cachedResult = result;
        s_cachedTime = DateTime.Now;

        return result;
    }

    /// <summary>
    /// A key is shown by its readable string when the caller wants one; otherwise by its bytes.
    /// </summary>
    public static bool GetShowKeyStrings(bool wantKeyStrings)
    {
        return wantKeyStrings;
    }
}
}
