/*
 * Loads every content bundle found under StreamingAssets/AssetBundles/<platform> once at startup
 * and indexes its assets for lookup by id. InitializeSingleton makes the object persistent,
 * creates the folder if needed and starts LoadAssetBundles. LoadAssetBundles reads the bundles one
 * at a time, filling dlcConversations with XML text and dlcAudioClips with audio clips. Both
 * dictionaries are keyed by the asset's file name without folder or extension.
 */
using AssetBundles;
using Assets.Scripts.General;
using Call911.General;
using System.Collections;
using System.IO;
using UnityEngine;

public class AssetDLCManager : Singleton<AssetDLCManager>
{
    private string assetBundleDir;

    internal NiceDictionary<string, string> dlcConversations = new NiceDictionary<string, string>();
    internal NiceDictionary<string, AudioClip> dlcAudioClips = new NiceDictionary<string, AudioClip>();

    protected override void InitializeSingleton()
    {
        DontDestroyOnLoad(gameObject);

        assetBundleDir = Path.Combine(Application.streamingAssetsPath, Path.Combine("AssetBundles", Utility.GetPlatformName()));

        if (!Directory.Exists(assetBundleDir))
        {
            Directory.CreateDirectory(assetBundleDir);
        }

        StartCoroutine(LoadAssetBundles());
    }
    
    private IEnumerator LoadAssetBundles()
    {
        string[] assetBundlesPaths = Directory.GetFiles(assetBundleDir);

        for (int i = 0; i < assetBundlesPaths.Length; i++)
        {
            // Skips the platform manifest bundle, which carries the platform folder's name, and
            // the .meta and .manifest side files.
            if (Path.GetFileNameWithoutExtension(assetBundlesPaths[i]) != Utility.GetPlatformName()
                && Path.GetExtension(assetBundlesPaths[i]) != ".meta"
                && Path.GetExtension(assetBundlesPaths[i]) != ".manifest")
            {
                // The URL is built from the file name with its extension removed.
                WWW www = new WWW("file:///" + Path.Combine(assetBundleDir, Path.GetFileNameWithoutExtension(assetBundlesPaths[i])));

                while (!www.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    AssetBundle assetBundle = www.assetBundle;

                    // Each asset is loaded by its own name, so the order of the names does not matter.
                    string[] assetsPaths = assetBundle.GetAllAssetNames();

                    for(int j = 0; j < assetsPaths.Length; j++)
                    {
                        var id = Path.GetFileNameWithoutExtension(assetsPaths[j]);

                        // Only .xml, .mp3 and .ogg assets are indexed; any other asset in the
                        // bundle is ignored.
                        if (Path.GetExtension(assetsPaths[j]) == ".xml")
                        {
                            dlcConversations.Add(id, assetBundle.LoadAsset<TextAsset>(assetsPaths[j]).text);

                            Debug.Log("ADDED DLC CONVERSATION id: " + id);
                        }
                        else if(Path.GetExtension(assetsPaths[j]) == ".mp3" || Path.GetExtension(assetsPaths[j]) == ".ogg")
                        {
                            dlcAudioClips.Add(id, assetBundle.LoadAsset<AudioClip>(assetsPaths[j]));
                        }
                    }
                }
                else
                {
                    // A bundle that fails to load is logged and skipped, and the loop goes on with
                    // the next file.
                    Debug.LogError(www.error);
                }
                www.Dispose();
            }
        }
    }
}
