/*
 * Loads game assets from downloaded asset bundles and from built-in Resources, and hands out
 * pooled instances of them. AssetBundleData first downloads a patch list, which creates one info
 * entry per bundle name. CheckCacheAllAssetBundle then marks which bundles are already cached,
 * GetNeedUpdateFileSize sums the uncached sizes, and LoadAssetBundle fetches each listed bundle in
 * order and fills its entry. The outer Resource finds prefabs by lowercased path inside the loaded
 * bundles and keeps one Item pool per name; Release sends an instance back through the ObjectID it
 * carries. Both coroutines run on GameManager.Inst and report back only through flags and error
 * fields that callers poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Table;
using System.IO;
using UnityEngine.Networking;

namespace App.Manager
{
    public class Resource
	{
        /// <summary>
        /// Per-bundle state keyed by bundle name in assetbundleData. It starts with only the size
        /// from the patch list, LoadAssetBundle fills the rest, and CheckCacheAllAssetBundle sets
        /// isCached.
        /// </summary>
        private class AssetBundleInfo
        {
            public AssetBundle assetbundle;
            public uint crc;
            public Hash128 hash;
            public int version;
            public string name;
            public string type;
            public bool isLoaded = false;
            public bool isCached = false;
            public string filePath;
            /// <summary>
            /// Treated as bytes: GetNeedUpdateFileSize divides the sum by 1024 twice to report
            /// megabytes.
            /// </summary>
            public double filesize;

            public AssetBundleInfo(long size)
            {
                assetbundle = null;
                crc = 0;
                // The hash stays the value parsed from "0" until LoadAssetBundle writes the
                // patch-list hash.
                hash = Hash128.Parse("0");
                version = 1;
                name = string.Empty;
                isLoaded = false;
                isCached = false;
                filesize = size;
            }

            public AssetBundleInfo(AssetBundleInfo bundleinfo)
            {
                // The AssetBundle is a reference type, so the copy shares the same loaded bundle
                // object.
                assetbundle = bundleinfo.assetbundle;
                crc = bundleinfo.crc;
                hash = bundleinfo.hash;
                version = bundleinfo.version;
                name = bundleinfo.name;
                isLoaded = bundleinfo.isLoaded;
                isCached = bundleinfo.isCached;
                filesize = bundleinfo.filesize;
            }
        }

        public class AssetBundleData
        {
            /// <summary>
            /// Stored as an int in downloadErrorCode: SUCCESS is 0, NETWORK_ERROR is 1 and
            /// DATA_ERROR is 2.
            /// </summary>
            private enum ERRORCODE
            {
                SUCCESS = 0,
                NETWORK_ERROR,
                DATA_ERROR,
                END
            }

            /// <summary>
            /// These three classes mirror the JSON layout for JsonUtility, which matches fields by
            /// name, so the field names must stay exactly as they are written in the JSON, spelling
            /// included.
            /// </summary>
            [System.Serializable]
            public class AnimationData
            {
                public string prefabName;
                public List<AnimationClipData> AnimaitionClipData = new List<AnimationClipData>();
            }

            [System.Serializable]
            public class AnimationClipData
            {
                public string AnimaitionState;
                public List<string> AnimaitionClipPath = new List<string>();
            }

            [System.Serializable]
            public class AnimationDatas
            {
                public List<AnimationData> AnimationDataList = new List<AnimationData>();
            }

            /// <summary>
            /// Set only after the patch list downloads without an HTTP or network error; callers
            /// poll it through getIsLoadComepetePatchFile.
            /// </summary>
            private bool isLoadCompeletePatchFile = false;
            private int downloadErrorCode = 0;
            /// <summary>
            /// Written by GetNeedUpdateFileSize and used as the divisor in GetPercentLoadBundle;
            /// zero makes the percentage report 0.
            /// </summary>
            private double remainFileSize = 0.0f;
            Dictionary<string, AssetBundleInfo> assetbundleData = new Dictionary<string, AssetBundleInfo>();
            public Dictionary<string, AnimationData> AnimationDatasDic = new Dictionary<string, AnimationData>();
            string errorMessage = string.Empty;

            RuntimePlatform platform = Application.platform;
            string platformPath;
            string filePath = string.Empty;
            string fildDownloadPath;
            /// <summary>
            /// For example, Version 1, Bundle 2 and Build 3 give "1.2.3", which becomes the folder
            /// name of the patch list URL.
            /// </summary>
            string version = string.Format("{0}.{1}.{2}", Const.Version, Const.Bundle, Const.Build);

            [System.Serializable]
            public class PatchResult
            {
                public string bundleName = string.Empty;
                public string bundleType = string.Empty;
                public string hash = string.Empty;
                public int version = 0;
                public uint crc = 0;
                public long size = 0;
                public List<string> includeFiles = new List<string>();
            }

            [System.Serializable]
            public class PatchResultData
            {
                public List<PatchResult> patchResultList = new List<PatchResult>();
            }

            public PatchResultData patchResultData = new PatchResultData();

            /// <summary>
            /// Starts on the live path; one of the review setters can change it before the patch
            /// list is requested.
            /// </summary>
            public AssetBundleData()
            {
                Set();
            }

            /// <summary>
            /// Rebuilds AnimationDatasDic from a built-in JSON text asset. If the asset is missing,
            /// the empty list leaves the dictionary empty. A repeated prefabName makes Add throw
            /// partway through.
            /// </summary>
            public void LoadAnimationData()
            {
                AnimationDatasDic.Clear();
                AnimationDatas animationDatas = new AnimationDatas();
                
                TextAsset jsonFile = Resources.Load("InitData/AnimationData", typeof(TextAsset)) as TextAsset;
                if (jsonFile != null)
                {
                    animationDatas = JsonUtility.FromJson<AnimationDatas>(jsonFile.text);
                }
                for(int i = 0; i < animationDatas.AnimationDataList.Count; i++)
                {
                    AnimationDatasDic.Add(animationDatas.AnimationDataList[i].prefabName, animationDatas.AnimationDataList[i]);
                }
            }

            // 에셋번들 서버 주소 (플레이어가 바꿀 수 있다)
            public static string BaseURL = "https://cdn.example/asset/";

            /// <summary>
            /// Builds the download root as BaseURL + "live/" + "AOS/"; the platform folder is fixed
            /// here and does not follow the platform field.
            /// </summary>
            public void Set()
			{
                // 라이브
                filePath = BaseURL + "live/";
                platformPath = "AOS/";
                fildDownloadPath = filePath + platformPath;
            }

            /// <summary>
            /// Keeps the platformPath set by Set, which the constructor has already run. It only
            /// affects requests that start after this call.
            /// </summary>
            public void SetIosReviewPath()
            {
                filePath = BaseURL + "ios_review/";
                fildDownloadPath = filePath + platformPath;
            }

            public void SetOnestoreReviewPath()
            {
                filePath = BaseURL + "onestore_review/";
                fildDownloadPath = filePath + platformPath;
            }

            /// <summary>
            /// Starts the download and returns at once; the result shows up later in the completion
            /// flag, the error code and the error message.
            /// </summary>
            public void LoadPatchResultData()
            {
                GameManager.Inst.StartCoroutine(DownloadPatchResultData());
            }

            // 패치정보 다운로드
            IEnumerator DownloadPatchResultData()
            {
                // For example, with version "1.2.3" this requests BaseURL +
                // "live/AOS/1.2.3/PatchResultList.json".
                UnityWebRequest request = UnityWebRequest.Get(fildDownloadPath + version + "/PatchResultList.json");
                yield return request.SendWebRequest();

                // On failure the completion flag stays false and no entries are created, so
                // pollers must also check the error code.
                if (request.isHttpError || request.isNetworkError)
                {
                    downloadErrorCode = (int)ERRORCODE.NETWORK_ERROR;
                    if(request.error != null)
                    {
                        errorMessage = request.error;
                    }

                    yield break;
                }

                // No yield follows, so the parsing below finishes in the same step, before any
                // poller can act on the flag.
                if(request.isDone)
                {
                    isLoadCompeletePatchFile = true;
                }

                string json = request.downloadHandler.text;

                // The parsed object replaces the old list completely; bundles missing from the new
                // list keep their entries in assetbundleData.
                patchResultData.patchResultList.Clear();
                patchResultData = JsonUtility.FromJson<PatchResultData>(json);

                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    // Entries that are already loaded survive a repeated patch download. Every
                    // other bundle gets a fresh entry holding the new size and isCached false.
                    if (assetbundleData.ContainsKey(bundleKey))
                    {
                        if (assetbundleData[bundleKey].isLoaded)
                            continue;
                    }

                    AssetBundleInfo bundleinfo = new AssetBundleInfo(patchResultData.patchResultList[i].size);
                    assetbundleData[bundleKey] = bundleinfo;
                }
            }

            public bool getIsLoadComepetePatchFile()
            {
                return isLoadCompeletePatchFile;
            }

            public int getdownloadErrorCode()
            {
                return downloadErrorCode;
            }

            public string getdownloadErrorMessage()
            {
                return errorMessage;
            }

            /// <summary>
            /// Needs the patch list first, because it walks patchResultList; progress is polled
            /// with CheckLoadAllAssetBundle and GetPercentLoadBundle.
            /// </summary>
            public void LoadAllAssetBundle()
            {
                GameManager.Inst.StartCoroutine(LoadAssetBundle());
            }

            // 에셋번들 로드 완료 체크
            public bool CheckLoadAllAssetBundle()
            {
                // True only when every listed bundle has an entry marked loaded; an empty patch
                // list gives true.
                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    if (!assetbundleData.ContainsKey(bundleKey))
                        return false;

                    if (!assetbundleData[bundleKey].isLoaded)
                        return false;
                }

                return true;
            }

            // 캐쉬 체크
            public bool CheckCacheAllAssetBundle()
            {
                // Uses the bundle name as the cache key with the patch-list hash. A mismatch marks
                // the entry uncached and removes all cached versions of that name, so the next
                // load downloads it again. Returns false if any listed bundle is not cached. A
                // bundle without an entry is still checked but not marked.
                bool isCheck = true;
                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    // 해쉬값이 서버에서 가져온 값과 다르면 로드 체크에서 제외
                    if (!Caching.IsVersionCached(patchResultData.patchResultList[i].bundleName, Hash128.Parse(patchResultData.patchResultList[i].hash)))
                    {
                        isCheck = false;
                        if (assetbundleData.ContainsKey(bundleKey))
                        {
                            assetbundleData[bundleKey].isCached = false;
                            Caching.ClearAllCachedVersions(patchResultData.patchResultList[i].bundleName);
                        }
                    }
                    else
                    {
                        if (assetbundleData.ContainsKey(bundleKey))
                            assetbundleData[bundleKey].isCached = true;
                    }
                }

                return isCheck;
            }

            // 에셋번들 로드
            IEnumerator LoadAssetBundle()
            {
                // Loads bundles one after another in list order, waiting for each request before
                // starting the next. For example, bundle "ui" at version 3 is fetched from
                // fildDownloadPath + "ui_bundle/3/ui".
                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundlePath = fildDownloadPath + patchResultData.patchResultList[i].bundleName + "_bundle/"
                        + patchResultData.patchResultList[i].version.ToString() + "/" + patchResultData.patchResultList[i].bundleName;

                    // GetAssetBundle with a hash goes through the Unity cache, which cannot be
                    // used until Caching.ready is true.
                    while (!Caching.ready)
                        yield return null;

                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    // Bundles already loaded are skipped, so calling this again only fetches the
                    // ones still missing.
                    if (assetbundleData.ContainsKey(bundleKey))
                    {
                        if (assetbundleData[bundleKey].isLoaded)
                            continue;
                    }

                    Hash128 hash = Hash128.Parse(patchResultData.patchResultList[i].hash);
                    uint crc = patchResultData.patchResultList[i].crc;

                    // With a hash and a crc, Unity serves a cached copy of that hash version if
                    // one exists; otherwise it downloads the bundle and checks it against the crc.
                    UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(bundlePath, hash, crc);
                    yield return request.SendWebRequest();
                    // Any failure ends the whole coroutine, so the bundles that come after it in
                    // the list are not attempted until LoadAllAssetBundle is called again.
                    if (request.isHttpError || request.isNetworkError)
                    {
                        downloadErrorCode = (int)ERRORCODE.NETWORK_ERROR;
                        if(request.error != null)
                        {
                            errorMessage = request.error + "request.responseCode : " + request.responseCode;
                        }
                        
                        yield break;
                    }

                    // Any other error the request reports also ends the loop, and records only the
                    // message.
                    if (request.error != null)
                    {
                        errorMessage = request.error + "request.responseCode : " + request.responseCode;
                        yield break;
                    }

                    // A null bundle is reported as a data error, and the whole Unity cache is
                    // cleared before the loop stops.
                    AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(request);
                    if (assetBundle == null)
                    {
                        downloadErrorCode = (int)ERRORCODE.DATA_ERROR;
                        errorMessage = "data error : Check device remaining capacity";
                        Caching.ClearCache();
                        yield break;
                    }

                    // Only bundles that DownloadPatchResultData gave an entry are recorded;
                    // CheckLoadAllAssetBundle relies on isLoaded set here.
                    if (assetbundleData.ContainsKey(bundleKey))
                    {
                        assetbundleData[bundleKey].assetbundle = assetBundle;
                        assetbundleData[bundleKey].crc = patchResultData.patchResultList[i].crc;
                        assetbundleData[bundleKey].hash = hash;
                        assetbundleData[bundleKey].name = bundleKey;
                        assetbundleData[bundleKey].type = patchResultData.patchResultList[i].bundleType;
                        assetbundleData[bundleKey].version = patchResultData.patchResultList[i].version;
                        assetbundleData[bundleKey].isLoaded = true;
                        assetbundleData[bundleKey].filePath = bundlePath;
                        assetbundleData[bundleKey].filesize = patchResultData.patchResultList[i].size;
                    }
                }
            }

            // 어셋번들에서 로드
            public UnityEngine.Object LoadAsset(string name, string type = null)
            {
                // Scans bundles in dictionary order and their assets in order, and returns the
                // first match. The optional type limits the search to bundles whose patch-list
                // bundleType is equal to it.
                foreach (string bundleKey in assetbundleData.Keys)
                {
                    if (assetbundleData[bundleKey].assetbundle == null)
                        continue;

                    if (!string.IsNullOrEmpty(type))
                    {
                        if (!assetbundleData[bundleKey].type.Equals(type))
                            continue;
                    }

                    string[] allAssetName = assetbundleData[bundleKey].assetbundle.GetAllAssetNames();
                    for (int i = 0; i < allAssetName.Length; i++)
                    {
                        // Drops everything from the first '.' on, e.g. "assets/editor default
                        // resources/ui/button.prefab" becomes "assets/editor default
                        // resources/ui/button". An asset name with no '.' makes Substring throw.
                        // Unity returns these names in lowercase and the match is case-sensitive,
                        // which is why callers lowercase the name.
                        string assetName = allAssetName[i].Substring(0, allAssetName[i].IndexOf("."));
                        if (name.Equals(assetName))
                        {
                            return assetbundleData[bundleKey].assetbundle.LoadAsset(allAssetName[i]);
                        }
                    }
                }

                return null;
            }

            // 에셋번들에서 로드
            public AssetBundle FindAssetBundle(string name)
            {
                // Uses the same name matching as LoadAsset but returns the bundle itself. It
                // returns null as soon as it meets an entry with no loaded AssetBundle, instead of
                // skipping that entry.
                foreach (string bundleKey in assetbundleData.Keys)
                {
                    if (assetbundleData[bundleKey].assetbundle == null)
                        return null;

                    string[] allAssetName = assetbundleData[bundleKey].assetbundle.GetAllAssetNames();
                    for (int i = 0; i < allAssetName.Length; i++)
                    {
                        string assetName = allAssetName[i].Substring(0, allAssetName[i].IndexOf("."));
                        if (name.Equals(assetName))
                        {
                            return assetbundleData[bundleKey].assetbundle;
                        }
                    }
                }

                return null;
            }

            // AnimationClip로드
            public List<AnimationClip> LoadAnimationClip(GameObject obj, string enAnimationState)
            {
                // Looks the clips up by the GameObject's name. Returns null when the prefab or the
                // state is unknown, and a list, possibly empty, when the state is found.
                if (AnimationDatasDic.ContainsKey(obj.name))
                {
                    AnimationClipData animaitionClipData = AnimationDatasDic[obj.name].AnimaitionClipData.Find(x => x.AnimaitionState == enAnimationState);
                    if (animaitionClipData == null)
                        return null;
                    List<string> AnimaitionClipPath = animaitionClipData.AnimaitionClipPath;
                    List<AnimationClip> clips = new List<AnimationClip>();

                    for (int i = 0; i < AnimaitionClipPath.Count; i++)
                    {
                        // The bundle lookup uses the path without its extension, e.g.
                        // "Anim/Run.anim" becomes "anim/run". The clip itself is then loaded by
                        // its full lowercased path.
                        string bundleName = AnimaitionClipPath[i].Remove(AnimaitionClipPath[i].IndexOf("."));

                        AssetBundle bundle = FindAssetBundle(bundleName.ToLower());

                        if (bundle != null)
                        {
                            AnimationClip clip = bundle.LoadAsset(AnimaitionClipPath[i].ToLower()) as AnimationClip;
                            if (clip != null)
                            {
                                clips.Add(clip);
                            }
                        }
                    }

                    return clips;
                }
                return null;
            }

            public float GetPercentLoadBundle()
            {
                // Zero until GetNeedUpdateFileSize has found something to download, which also
                // avoids dividing by zero.
                if (remainFileSize == 0) return 0f;

                double downloadedSize = 0.0f;

                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    if (assetbundleData.ContainsKey(bundleKey))
                    {
                        // Counts only bundles that had to be downloaded. For example, if 100 of
                        // 400 uncached bytes are loaded, the result is 25.
                        if (!assetbundleData[bundleKey].isCached && assetbundleData[bundleKey].isLoaded)
                        {
                            downloadedSize += assetbundleData[bundleKey].filesize;
                        }
                    }
                }

                float PercentLoadBundle = (float)(downloadedSize / remainFileSize) * 100.0f;

                return PercentLoadBundle;
            }


            //캐쉬가 없는 번들만 남은 용량을 반환
            public double GetNeedUpdateFileSize()
            {
                // Recomputed from scratch on each call from the isCached flags, so
                // CheckCacheAllAssetBundle should run first. For example, 3145728 uncached bytes
                // return 3.0 megabytes.
                remainFileSize = 0.0f;

                for (int i = 0; i < patchResultData.patchResultList.Count; i++)
                {
                    string bundleKey = patchResultData.patchResultList[i].bundleName;

                    if (assetbundleData.ContainsKey(bundleKey))
                    {
                        if (!assetbundleData[bundleKey].isCached)
                        {
                            remainFileSize += assetbundleData[bundleKey].filesize;
                        }
                    }
                }

                double NeedUpdateMegaBytesFileSize = (double)(remainFileSize  * 1.0f / 1024f / 1024f);

                return NeedUpdateMegaBytesFileSize;
            }
        }

        /// <summary>
        /// Pool of instances for one prefab. Idle instances sit inactive in available under the
        /// pool object; handed-out pooled instances are tracked in inUse.
        /// </summary>
        public class Item
		{
            protected string name;
			protected string postfix;
			protected GameObject prefab;
			protected List<GameObject> available;
            protected List<GameObject> inUse;
			protected GameObject pool;

            /// <summary>
            /// The pool object takes the full name. postfix is its last '/' segment, e.g.
            /// "effect/eff_ui_touch_01" gives "eff_ui_touch_01". Exceptions are logged rather than
            /// rethrown, so an Item can be left partly set up.
            /// </summary>
            public Item(string name, GameObject prefab, GameObject parent)
            {
                try
                {
                    this.name = name;
                    this.prefab = prefab;
                    available = new List<GameObject>();
                    inUse = new List<GameObject>();

                    pool = new GameObject(name);
                    // The bool cast uses Unity's object check, which is false for null or
                    // destroyed objects.
                    if ((bool)parent)
                        pool.transform.SetParent(parent.transform);

                    string[] names = name.Split('/');
                    postfix = names[names.Length - 1];
                }
                catch (Exception e)
                {
                    AppLogger.Warn("Resource.Item. name:{0}", name);
                    AppLogger.OnException(e, false);
                }
            }

            public string Name
            {
                get { return name; }
            }

            public GameObject Prefab
            {
                get { return prefab; }
            }

            public int Count
            {
                get { lock (this) { return available.Count; } }
            }

            /// <summary>
            /// Reuses the first idle instance when one exists. Otherwise it creates a new one, and
            /// only pooled requests get an ObjectID and a place in inUse.
            /// </summary>
            public GameObject Get(bool bPooled)
            {
                try
                {
                    lock (this)
                    {
                        if (available.Count != 0)
                        {
                            try
                            {
                                GameObject go = available[0];
                                go.SetActive(true);
                                inUse.Add(go);

                                ObjectID id = go.GetComponent<ObjectID>();
                                if (id != null)
                                    id.AccessTime = Global.Utils.Secs();

                                available.RemoveAt(0);

                                // Handed-out instances move under the scene's GoLocal when it
                                // exists, and under the pool object otherwise or if that fails.
                                if (Global.Manager.Scene.GoLocal != null)
                                {
                                    try
                                    {
                                        go.transform.parent = Global.Manager.Scene.GoLocal.transform;
                                    }
                                    catch (Exception e)
                                    {
                                        DebugX.LogWarning(e);
                                        if ((bool)pool)
                                        {
                                            go.transform.parent = pool.transform;
                                        }
                                    }
                                }
                                else if ((bool)pool)
                                {
                                    go.transform.parent = pool.transform;
                                }

                                EFXAttachment FX = go.GetComponent<EFXAttachment>();
                                if (FX != null)
                                {
                                    FX.OnInitialize();
                                }

                                return go;
                            }
                            catch (Exception ex)
                            {
                                // Removes the instance that failed and retries. Each retry
                                // shortens available by one, so the recursion ends when a good
                                // instance turns up or a new one is created. The lock can be taken
                                // again by the same thread.
                                if (available.Count > 0)
                                {
                                    DebugX.LogWarning(string.Format("Resource.Item.Get. Name:{0}. Obj:{1}, ex:{2}", name, available[0], ex.Message));
                                    available.RemoveAt(0);
                                }
                                else
                                {
                                    DebugX.LogError(ex);
                                }
                                return Get(bPooled);
                            }
                        }
                        else
                        {
                            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                            if (bPooled)
                            {
                                ObjectID id = go.AddComponent<ObjectID>();
                                id.Name = name;
                                id.AccessTime = Global.Utils.Secs();
                                inUse.Add(go);
                            }
                            // Naming the instance after postfix keeps the "(Clone)" suffix off it.
                            go.name = postfix;
                            return go;
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugX.LogWarning(string.Format("Resource.Item.Add. Name:{0}. ex:{1}", name, e.Message));
                    // Logs with the item name and passes the exception on to the caller.
                    throw e;
                }
            }

            /// <summary>
            /// Without bTerminated, the instance is deactivated and put at the front of available,
            /// so the next Get reuses the most recently freed one; the IndexOf check stops a double
            /// free from adding it twice. With bTerminated, it is destroyed.
            /// </summary>
            public void Free(GameObject po, bool bTerminated)
            {
                try
                {
                    lock (this)
                    {
                        inUse.Remove(po);
                        if (!bTerminated)
                        {
                            if (available.IndexOf(po) < 0)
                            {
                                po.SetActive(false);
                                available.Insert(0, po);
                                po.transform.parent = pool.transform;
                            }
                        }
                        else
                        {
                            available.Remove(po);
                            UnityEngine.Object.Destroy(po);
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugX.LogWarning(string.Format("Resource.Item.Free. Name:{0}. ex:{1}", name, e.Message));
                    throw e;
                }
            }

            public void PrintInfo()
            {
            }
        }

        /// <summary>
        /// Tag added to pooled instances. Name is the prefabs key that Release uses to find the
        /// owning Item; AccessTime is set from Global.Utils.Secs whenever the instance is handed
        /// out.
        /// </summary>
        public class ObjectID : MonoBehaviour
        {
            public string Name = null;
            protected static long _uuid = 1;
            protected readonly long uuid;
            public ObjectID()
            {
                // Each construction takes the next value of the shared static counter, starting at
                // 1.
                uuid = _uuid++;
            }
            public long UUID
            {
                get
                {
                    return uuid;
                }
            }

            public long AccessTime { get; set; }
        }

        /// <summary>
        /// Matches the JSON that LoadPreLoadPatchJsonFile reads, one text field per language.
        /// </summary>
        [Serializable]
        public class PreLoadString
        {
            public string name;
            public string ko_string;
            public string en_string;
            public string jp_string;
            public string cs_string;
            public string ct_string;
        }

        [Serializable]
        public class PreLoadStringData
        {
            public List<PreLoadString> PreLoadStringList = new List<PreLoadString>();
        }

        /// <summary>
        /// Keyed by the name the loaders pass in, lowercased for the bundle loaders; it is the lock
        /// object for loading and Release.
        /// </summary>
        protected Dictionary<string, Item> prefabs;

        public GameObject goBase140Font = null;
        public GameObject goBase160Font = null;
        public GameObject goBase170Font = null;
        private GameObject effObj = null;
        public AssetBundleData assetbundle = null;
        public bool bLoad = true;

        /// <summary>
        /// Keys join a size prefix from __strDefault with a language code from _TempLenguage, e.g.
        /// "str160_" + "JP" gives "str160_JP".
        /// </summary>
        public Dictionary<string, string> dictFont = new Dictionary<string, string>();
        public string[] __strDefault = { "str140_", "str160_", "str170_" };
        public string[] _TempLenguage = { "KO", "JP", "CS", "CT", "EN" };

        protected Dictionary<int, AudioClip> audioMap = new Dictionary<int, AudioClip>();
        protected Dictionary<string, AudioClip> audioMap2 = new Dictionary<string, AudioClip>();

        public Dictionary<string, PreLoadString> PreLoadStringDic = new Dictionary<string, PreLoadString>();

        public Resource()
        {
            prefabs = new Dictionary<string, Item>();
            // A new AssetBundleData starts on the live download path.
            if (assetbundle == null)
                assetbundle = new AssetBundleData();
        }

        public void Clear()
        {
            prefabs.Clear();
        }

        /// <summary>
        /// Each base font object is loaded only while its field is still null; the dictFont entries
        /// are rewritten on every call.
        /// </summary>
        public void InitFont()
        {
            if (goBase140Font == null)
                goBase140Font = Resources.Load("Atlas/Common/NewTheJunggt140Font") as GameObject;

            if (goBase160Font == null)
                goBase160Font = Resources.Load("Atlas/Common/NewTheJunggt160Font") as GameObject;

            if (goBase170Font == null)
                goBase170Font = Resources.Load("Atlas/Common/NewTheJunggt170Font") as GameObject;
            {
                dictFont["str140_KO"] = "THEjunggt140.otf";
                dictFont["str160_KO"] = "THEjunggt160.otf";
                dictFont["str170_KO"] = "THEjunggt170.otf";
            }
            
            {
                dictFont["str140_JP"] = "UDTypos510H.ttf";
                dictFont["str160_JP"] = "UDTypos512H.ttf";
                dictFont["str170_JP"] = "UDTypos515H.ttf";
            }

            {
                dictFont["str140_CS"] = "NotoSansCJKsc-DemiLight.otf";
                dictFont["str160_CS"] = "NotoSansCJKsc-Medium.otf";
                dictFont["str170_CS"] = "NotoSansCJKsc-Bold.otf";
            }

            {
                dictFont["str140_CT"] = "NotoSansCJKsc-DemiLight.otf";
                dictFont["str160_CT"] = "NotoSansCJKsc-Medium.otf";
                dictFont["str170_CT"] = "NotoSansCJKsc-Bold.otf";
            }

            {
                dictFont["str140_EN"] = "THEjunggt140.otf";
                dictFont["str160_EN"] = "THEjunggt160.otf";
                dictFont["str170_EN"] = "THEjunggt170.otf";
            }

        }

        /// <summary>
        /// All the bundle loaders lowercase the name and differ only in the parent of a new pool.
        /// That parent is used only when the first request creates the Item, so later calls for the
        /// same name reuse the first pool whatever loader they come through.
        /// </summary>
        public GameObject LoadResourceOrg(string name, bool bPooled = true)
        {
            return LoadBundleResource(name.ToLower(), bPooled, GameManager.Inst.GoOrgPool.gameObject);
        }

        public GameObject LoadResource(string name, bool bPooled = true)
        {

            return LoadBundleResource(name.ToLower(), bPooled, GameManager.Inst.GoPool.gameObject);            
        }

        public GameObject LoadResourceChar(string name, bool bPooled = true)
        {
            return LoadBundleResource(name.ToLower(), bPooled, GameManager.Inst.GoCharPool.gameObject);
        }

        public GameObject LoadPoolResource(string name, bool bPooled = true)
        {
            return LoadBundleResource(name.ToLower(), bPooled, GameManager.Inst.GoPool.gameObject);         
        }

        public GameObject LoadUiResource(string name, bool bPooled = true)
        {
            return LoadBundleResource(name.ToLower(), bPooled, Global.Manager.Scene.UiPool);
        }

        public GameObject LoadMapResource(string name, EMapStyle _eStyle, bool bPooled = true)
        {
            return LoadBundleResource(name.ToLower(), bPooled, GameManager.Inst.DictPoolMap[_eStyle].gameObject);
        }

        /// <summary>
        /// Loads from built-in Resources rather than bundles, and keeps the name's case.
        /// </summary>
        public GameObject LoadDefaultResource(string name, bool bPooled = true)
        {
            return LoadResource(name, bPooled, Global.Manager.Scene.UiPool);
        }

        /// <summary>
        /// Throws when the prefab is missing. Because it shares prefabs with LoadBundleResource, a
        /// name already pooled from either source is served from that Item.
        /// </summary>
        protected GameObject LoadResource(string name, bool bPooled, GameObject parent)
        {
            lock (prefabs)
            {
                if (!prefabs.ContainsKey(name))
                {
                    GameObject go = Resources.Load(name) as GameObject;
                    if(go == null)
                        throw new Exception(string.Format("__not_found_prefab:{0}", name));
                    prefabs[name] = new Item(name, go, parent);
                }
                return prefabs[name].Get(bPooled);
            }
        }

        // 패치 후 번들데이터에서 로드
        protected GameObject LoadBundleResource(string name, bool bPooled, GameObject parent)
        {
            GameObject go = null;
            lock (prefabs)
            {
                if (!prefabs.ContainsKey(name))
                {
                    // For example, "ui/popup" is looked up as "assets/editor default
                    // resources/ui/popup", matched against bundle asset names without their
                    // extensions.
                    string strAssetBundlePath = "assets/editor default resources/" + name;
                    go = assetbundle.LoadAsset(strAssetBundlePath) as GameObject;
                    if (go == null)
                        throw new Exception(string.Format("__not_found_prefab:{0}", name));

                    prefabs[name] = new Item(name, go, parent);
                }

                return prefabs[name].Get(bPooled);
            }
        }

        public AudioClip LoadAudioClip(int idx)
        {
            // The result is cached even when it is null, so a clip that is not found is not
            // searched again until ClearAudioMap.
            if (!audioMap.ContainsKey(idx))
            {
                if (!Singleton<Table.Manager>.Inst.Data.pSound.Items.ContainsKey(idx))
                {
                    return null;
                }

                Table.Sheet.Sound.Item item = Singleton<Table.Manager>.Inst.Data.pSound.Items[idx];

                string path = string.Empty;
                // Clips with Nation 1 get a language folder: "KR/" for Korean and "EN/" for every
                // other language.
                if (item.Nation == 1)
                {
                    path = Global.Info.Language == "KO" ? "KR/" : "EN/";
                }

                string strAssetBundlePath = "assets/editor default resources/" + item.Path + path + item.Resource;

                audioMap[idx] = assetbundle.LoadAsset(strAssetBundlePath.ToLower(), "sound_bundle") as AudioClip;
            }

            return audioMap[idx];
        }

        public AudioClip LoadAudioClip(string name)
        {
            if (!audioMap2.ContainsKey(name))
            {
                string strAssetBundlePath = "assets/editor default resources/" + name;
                // Same caching as the index overload, with the name used as given for the key and
                // lowercased for the lookup.
                audioMap2[name] = assetbundle.LoadAsset(strAssetBundlePath.ToLower(), "sound_bundle") as AudioClip;
            }
            return audioMap2[name];
        }

        public void ClearAudioMap()
        {
            audioMap.Clear();
            audioMap2.Clear();
        }

        /// <summary>
        /// Creates the touch effect on the first call and reuses that one object after that. Each
        /// call moves it to the pointer's world position and restarts the ParticleSystem on every
        /// child, so each child needs one.
        /// </summary>
        public void LoadParticleSystem()
        {
            if (effObj == null)
            {
                effObj = Global.Manager.Resource.LoadDefaultResource("Effect/eff_UI_touch_01");
            }

            Vector3 mouseVec = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            effObj.transform.position = mouseVec;

            for (int i = 0, max = effObj.transform.childCount; i < max; i++)
            {
                effObj.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
            }
        }

        public bool Release(GameObject go, bool bTerminated = false)
        {
            try
            {
                lock (prefabs)
                {
                    ObjectID id = go.GetComponent<ObjectID>();
                    // An object with no usable tag is searched through its children instead. The
                    // result is true if any descendant was released.
                    if (id == null || id.Name == null)
                    {
                        if (go.transform.childCount == 0)
                        {
                            return false;
                        }
                        else
                        {
                            bool flag = false;
                            // Children are visited from last to first because Free moves a
                            // released child under its pool, which removes it from this transform
                            // and would shift forward indices.
                            for (int i = go.transform.childCount - 1; i >= 0; i--)
                            {
                                bool ret = Release(go.transform.GetChild(i).gameObject, bTerminated);
                                if (ret)
                                {
                                    flag = true;
                                }
                            }
                            return flag;
                        }
                    }

                    // A tagged object whose Item was dropped by Clear is not freed and reports
                    // false.
                    if (!prefabs.ContainsKey(id.Name))
                    {
                        return false;
                    }

                    prefabs[id.Name].Free(go, bTerminated);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugX.LogWarning(ex.Message);
                return false;
            }
        }

        public void PrintInfo()
        {
            foreach (KeyValuePair<string, Item> pair in prefabs)
            {
                pair.Value.PrintInfo();
            }
        }

        /// <summary>
        /// Rebuilds PreLoadStringDic from a built-in JSON text asset. A missing asset leaves the
        /// dictionary empty, and a repeated name makes Add throw.
        /// </summary>
        public void LoadPreLoadPatchJsonFile()
        {
            PreLoadStringDic.Clear();
            PreLoadStringData preLoadStringData = new PreLoadStringData();
            preLoadStringData.PreLoadStringList.Clear();

            TextAsset jsonFile = Resources.Load("preLoadStringData", typeof(TextAsset)) as TextAsset;

            if (jsonFile != null)
            {
                preLoadStringData = JsonUtility.FromJson<PreLoadStringData>(jsonFile.text);
            }

            for (int i = 0; i < preLoadStringData.PreLoadStringList.Count; i++)
            {
                PreLoadStringDic.Add(preLoadStringData.PreLoadStringList[i].name, preLoadStringData.PreLoadStringList[i]);
            }
        }
    }
}
