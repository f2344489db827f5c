/*
 * PlayAds does nothing until ExpireTime has been called; after that it shows an ad when one is
 * ready and GlobalSettings.bShownAdd is false, and the result callback sets that flag so later
 * calls skip showing.
 */
using UnityEngine;
using UnityEngine.Advertisements;



public class AdsPlayer
{
    bool bDoneTimeout = false;
    string strInfo = string.Empty;
    int tries = 0;
    public AdsPlayer()
    {
    }

    public void PlayAds()
    {
        if (bDoneTimeout)
        {
            ShowOptions so = new ShowOptions();
            so.resultCallback = HandleShowResult;

            if (!GlobalSettings.bShownAdd)
                if (Advertisement.IsReady())
                {
                    GlobalSettings.WiteLog("Add showing," + strInfo);
                    Advertisement.Show(null, so);
                }
                else {
                    // The logged counter cycles 0 to 9, so the eleventh not-ready call logs 0
                    // again.
                    GlobalSettings.WiteLog((tries++ % 10) + " .. not ready," + strInfo);
                }

        }
    }

    public void ExpireTime()
    {
        bDoneTimeout = true;
    }

    void HandleShowResult(ShowResult result)
    {
        // Set for every result, whether the ad finished, was skipped or failed.
        GlobalSettings.bShownAdd = true;
    }
}
