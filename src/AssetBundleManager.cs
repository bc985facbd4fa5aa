/*
 * Keeps one persistent manager that downloads the content bundle from a remote service into
 * persistent storage and then loads it. downloadAssetBundle writes the response to the Bundles
 * folder and shows progress in the loader. It waits out lost connections through
 * internetConnectionErrorCoroutine and, on success, hands over to loadAssetBundles.
 * loadAssetBundles reads the local file, either through Unity's versioned cache with a CRC check
 * or directly, and keeps the result in assetBundle. Both coroutines stop waiting as soon as
 * AchievementManager reports an authentication error.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// The bundle is written and read under this one file name, whatever name is passed to
    /// downloadAssetBundle.
    /// </summary>
    public const string REQUIRED_BUNDLE_NAME = "calls";
    private const int REQUIRED_BUNDLE_VERSION = 1;

    /// <summary>
    /// Seconds internetConnectionErrorCoroutine waits for the network to come back before it shows
    /// the no-connection popup.
    /// </summary>
    private const float DOWNLOADING_TIMEOUT = 30f;
    /// <summary>
    /// Kilobytes for the buffer handed to the download handler: 85 * 1024 = 87,040 bytes.
    /// </summary>
    private const int MAX_BUNDLE_SIZE = 85;

    public static AssetBundleManager instance = null;

    internal AssetBundle assetBundle;
    internal AssetBundleManifest manifest = null;

    /// <summary>
    /// isOnLoad is true while loadAssetBundles runs, so a second call made meanwhile does nothing.
    /// isLoaded stays true after a success and blocks any later reload.
    /// </summary>
    internal bool isLoaded = false;
    internal bool isOnLoad = false;
    internal string assetBundleDir;

    private string localBundlesURL;

    public uint crcAndroid = 2952745572;
    public uint crcIos = 1956214817;
    /// <summary>
    /// Checksum actually passed to the cache check; Awake copies crcAndroid into it.
    /// </summary>
    private uint crc;

    private string serviceBundlesURL = "https://cdn.studio.example/911mobile/bundles/";

    private void Awake()
    {
        if (instance == null)
        {
            // The first instance becomes the shared one and survives scene loads. It then builds
            // the local folder path, a file URL to that folder and the platform folder of the
            // service URL.
            instance = this;
            DontDestroyOnLoad(instance);
            assetBundleDir = Application.persistentDataPath + "/Bundles";
            localBundlesURL = "file:///" + assetBundleDir;
            serviceBundlesURL = serviceBundlesURL + "android/";
            crc = crcAndroid;
        }
        else if (instance != this)
        {
            // A later copy removes only this component, leaving its GameObject in place.
            Destroy(this);
        }
    }

    public IEnumerator loadAssetBundles(bool isCrcCheckNeed = true)
    {
        // Runs only when the bundle file is on disk and nothing is loaded or loading; otherwise
        // the coroutine ends at once without touching the loader.
        if (File.Exists(assetBundleDir + "/" + REQUIRED_BUNDLE_NAME) && !isLoaded && !isOnLoad)
        {
            isOnLoad = true;

            NotificationHelper.displayLoader(LocalizationEditor.LEManager.Get("popup.loader.loading_content"));

            TipManager.instance.abortButton.gameObject.SetActive(false);
            TipManager.instance.abortButtonMobile.gameObject.SetActive(false);

            WWW www = null;

            if (isCrcCheckNeed)
            {
                www = WWW.LoadFromCacheOrDownload(localBundlesURL + "/" + REQUIRED_BUNDLE_NAME, REQUIRED_BUNDLE_VERSION, crc);
            }
            else
            {
                www = new WWW(localBundlesURL + "/" + REQUIRED_BUNDLE_NAME);
            }
             
            // Polls once per frame. An authentication error ends the wait even though the request
            // is unfinished, and the check below then treats it as a failure.
            while (!www.isDone &&
                !AchievementManager.instance.isAuthenticationError)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(www.error) &&
                www.assetBundle != null &&
                !AchievementManager.instance.isAuthenticationError)
            {
                assetBundle = www.assetBundle;
                isLoaded = true;

                Debug.Log("[Asset Bundle] on read: " + assetBundle.name);
            }
            else
            {
                isLoaded = false;

                Debug.Log("[Asset Bundle] error: " + www.error);
            }

            // The request is disposed on success and on failure alike, and isOnLoad is cleared so
            // a later call can run.
            www.Dispose();
            isOnLoad = false;
        }
    }

    public IEnumerator downloadAssetBundle(string name)
    {
        NotificationHelper.displayLoader(LocalizationEditor.LEManager.Get("popup.loader.please_wait"));

        TipManager.instance.abortButton.gameObject.SetActive(false);
        TipManager.instance.abortButtonMobile.gameObject.SetActive(false);

        if (!Directory.Exists(assetBundleDir))
        {
            Directory.CreateDirectory(assetBundleDir);
        }

        using (UnityWebRequest webRequest = new UnityWebRequest(serviceBundlesURL + name))
        {
            byte[] results = new byte[MAX_BUNDLE_SIZE * 1024];
            // The handler is given the REQUIRED_BUNDLE_NAME path that loadAssetBundles later
            // reads, whatever name was requested.
            webRequest.downloadHandler = new ToFileDownloadHandler(results, assetBundleDir + "/" + REQUIRED_BUNDLE_NAME);
            webRequest.Send();

            while (!webRequest.isDone &&
                !AchievementManager.instance.isAuthenticationError)
            {
                // An error reported during the transfer shows the error popup and ends the
                // coroutine without any load.
                if (!string.IsNullOrEmpty(webRequest.error))
                {
                    Debug.Log("Error while downloading game content: " + webRequest.error);

                    NotificationHelper.displayErrorPopup("popup.message.downloading_error");
                    yield break;
                }

                // While offline the loop pauses inside internetConnectionErrorCoroutine; if
                // NotificationHelper is in an error state afterwards, the download is abandoned.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return internetConnectionErrorCoroutine();

                    if (NotificationHelper.isError)
                        yield break;
                }

                // downloadProgress runs from 0 to 1, so 0.374 becomes 37 and replaces "{1}" in the
                // text. At 0 the please-wait text stays.
                int progress = (int)(webRequest.downloadProgress * 100);
                if (progress > 0)
                {
                    NotificationHelper.displayLoader(LocalizationEditor.LEManager.Get("popup.loader.downloading_content").Replace("{1}", progress.ToString()));
                }

                yield return null;
            }

            // After an authentication abort the partial file is deleted, so a later
            // loadAssetBundles will not find it.
            if (AchievementManager.instance.isAuthenticationError)
            {
                Debug.Log("Game content downloading has been aborted, caused by 'Authentication Error'.");

                if (File.Exists(assetBundleDir + "/" + REQUIRED_BUNDLE_NAME))
                {
                    File.Delete(assetBundleDir + "/" + REQUIRED_BUNDLE_NAME);
                }
            }
            else if (!string.IsNullOrEmpty(webRequest.error))
            {
                Debug.Log("Error after downloading game content: " + webRequest.error);

                NotificationHelper.displayErrorPopup("popup.message.downloading_error");
            }
            else
            {
                // Yielding the nested coroutine runs the load to its end, with the CRC check on,
                // before this coroutine finishes.
                yield return loadAssetBundles(true);
            }
        }
    }

    IEnumerator internetConnectionErrorCoroutine()
    {
        NotificationHelper.displayLoader(LocalizationEditor.LEManager.Get("popup.loader.internet_error"));

        #region noInternetConnection
        // Time.deltaTime is summed each frame, so the 30 second limit is counted in scaled game
        // time. If the connection returns earlier the coroutine ends quietly.
        float time = 0;
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (time >= DOWNLOADING_TIMEOUT)
            {
                NotificationHelper.displayErrorPopup("popup.message.no_connection");
                yield break;
            }

            time += Time.deltaTime;

            yield return null;
        }
        #endregion
    }
}
