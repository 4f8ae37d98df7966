/*
 * Keeps a set of saved star layouts, each a list of star names, positions and rotations under a
 * random label, and lets a UI panel pick, regenerate, add and delete them. On the first Start,
 * each file in the cache folder becomes one entry in two static lists that stay in step by index:
 * the dropdown options and the Cache objects. Select then rebuilds the scene's stars from the
 * chosen entry through CreateOnCache. Generating respawns stars through StarsGenerate and
 * snapshots them into the current slot with CreateNewCache. SaveAllCache writes new or regenerated
 * entries as binary files in the layout ReadCache reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.IO;
using System;

public class StarsGenerateControl : MonoBehaviour
{
    /// <summary>
    /// Shows the slider's count followed by " %", updated by the slider listener.
    /// </summary>
    public Text outInfo;
    public Slider inpMaxSizeCount;
    public Dropdown inpGUID;
    public Button buttonGenerate;
    public Button buttonAddGUID;
    public Button buttonDeleteGUID;

    const int maxCount = 1000;
    /// <summary>
    /// Number of stars GenerateSpawn asks for; the slider listener keeps it equal to the slider
    /// value.
    /// </summary>
    public int count = 50;
    /// <summary>
    /// Relative folder; file paths are built as PathCache + '/' + name.
    /// </summary>
    public static string PathCache = "GameCache";
    /// <summary>
    /// Holds the file name only, without the folder, so Select can compare it with Path.GetFileName
    /// of each entry.
    /// </summary>
    public static string selectFileCache;
    public static string selectGUID;
    /// <summary>
    /// Indexes guidList and Caches alike; both are added to and removed from together, so index i
    /// names the same layout in each.
    /// </summary>
    public static int currentIndex = 0;
    /// <summary>
    /// Written as chars at the start of each file; with the writer's default UTF-8 these five
    /// letters take five bytes, so Tag.Length is also the byte offset of the count field.
    /// </summary>
    public const string Tag = "CACHE";

    static List<Dropdown.OptionData> guidList;
    StarsGenerate starGenerate;

    public struct CacheInfo
    {
        public string cacheObjectName;
        public Vector3 cachePoint;
        public Quaternion cacheRotation;

        public CacheInfo(string objName, Vector3 point, Quaternion rotation)
        {
            cacheObjectName = objName;
            cachePoint = point;
            cacheRotation = rotation;
        }
    }

    public class Cache
    {
        /// <summary>
        /// Set only on entries made by GenerateSpawn; SaveAllCache rewrites an existing file only
        /// when this is true.
        /// </summary>
        public bool isChangedField;
        public string cacheFileNamePath;
        public string cacheGUID;
        public CacheInfo[] cacheData;

        public Cache(string FileName, string guid, CacheInfo[] caches)
        {
            cacheFileNamePath = FileName;
            cacheGUID = guid;
            cacheData = caches;
            isChangedField = false;
        }
    }

    static List<Cache> Caches;
    public static StarsGenerateControl currentStarsControl;

    private void Awake()
    {
        currentStarsControl = this;

        buttonGenerate.onClick.AddListener(GenerateSpawn);
        buttonAddGUID.onClick.AddListener(() => { AddNewGuid(); });
        buttonDeleteGUID.onClick.AddListener(DeleteGuid);
        // Converts the float slider value to a whole count and mirrors it in the label.
        inpMaxSizeCount.onValueChanged.AddListener(delegate (float value) {
            count = Convert.ToInt32(value);
            outInfo.text = count.ToString() + " %";
        });
        inpGUID.onValueChanged.AddListener(SelectGuidOfIndex);
        inpMaxSizeCount.maxValue = maxCount;
        inpMaxSizeCount.wholeNumbers = true;
    }

    private void Start()
    {
        if (!Directory.Exists(PathCache))
        {
            Directory.CreateDirectory(PathCache);
        }

        // Needs StarsGenerate.currentStarSpawner to be assigned before this Start runs.
        starGenerate = StarsGenerate.currentStarSpawner;
        // Assigning the value fires the slider listener, so count and the label follow the current
        // number of stars.
        inpMaxSizeCount.value = starGenerate.stars.Count;

        // guidList and Caches are static, so files are loaded only on the first Start in the
        // process, or again once every layout is deleted. Later panels reuse the lists in memory.
        if (guidList == null || guidList.Count == 0)
        {
            guidList = new List<Dropdown.OptionData>();
            Caches = new List<Cache>();

            var files = Directory.GetFiles(PathCache);
            var count = files.Length;
            if (count == 0)
            {
                AddNewGuid();
            }
            else
            {
                var i = 0;
                // Dropdown indexes follow the order Directory.GetFiles returns.
                foreach (var file in files)
                {
                    var cache = ReadCache(file);
                    if (cache == null) File.Delete(file);
                    AddNewGuid(cache);
                    i++;
                }

                // If the remembered file is gone, the dropdown goes back to the first entry.
                if (!File.Exists(PathCache + '/' + selectFileCache))
                {
                    inpGUID.value = 0;
                }
            }
        }
        // Gives this panel's dropdown the shared static list, so a new panel shows layouts loaded
        // earlier.
        UpdateListGUID();
        Select();
    }

    // Update is called once per frame
    void Update()
    {
        // When the generator's count falls below 1, a fresh layout is generated into the current
        // slot.
        if (starGenerate.count < 1)
        {
            GenerateSpawn();
        }
    }

    void UpdateListGUID()
    {
        inpGUID.options = guidList;
    }

    /// <summary>
    /// Dropdown listener: records the choice in the statics, moves the slider through SetCount and
    /// rebuilds the stars from the stored layout.
    /// </summary>
    void SelectGuidOfIndex(int index)
    {
        var cache = Caches[index];
        StarsGenerateControl.selectGUID = cache.cacheGUID;
        StarsGenerateControl.selectFileCache = Path.GetFileName(cache.cacheFileNamePath);
        SetCount(cache.cacheData.Length);
        CreateOnCache(cache, starGenerate);
        currentIndex = index;
    }

    /// <summary>
    /// With no argument, snapshots the current stars into a new layout. The loop always runs once
    /// because the name starts empty, then retries random names until one is not an existing file.
    /// </summary>
    void AddNewGuid(Cache currentAddCache = null)
    {
        if (currentAddCache == null)
        {
            var newFileCache = string.Empty;
            while (newFileCache == string.Empty || File.Exists(newFileCache))
            {
                newFileCache = PathCache + '/' + GenerateCacheFileName();
            }
            currentAddCache = CreateNewCache(newFileCache, starGenerate);
        }

        guidList.Add(new Dropdown.OptionData(currentAddCache.cacheGUID));
        Caches.Add(currentAddCache);
        UpdateListGUID();
    }

    /// <summary>
    /// Removes the current entry from both lists and deletes its file. The index then steps back
    /// one, and index 0 stays at 0. For example, deleting index 2 of 4 leaves index 1 current.
    /// </summary>
    void DeleteGuid()
    {
        if (inpGUID.options.Count == 0) return;

        guidList.RemoveAt(currentIndex);
        var cacheDelete = Caches[currentIndex];

        if (File.Exists(cacheDelete.cacheFileNamePath))
        {
            File.Delete(cacheDelete.cacheFileNamePath);
        }

        Caches.RemoveAt(currentIndex);

        if (currentIndex > 0)
        {
            currentIndex--;
        }
        else
        {
            currentIndex = 0;
        }

        UpdateListGUID();
        // The dropdown follows the new current layout; a change of value shows it through the
        // listener, so only an unchanged value shows it here.
        if (inpGUID.value != currentIndex) inpGUID.value = currentIndex;
        else if (Caches.Count > 0) SelectGuidOfIndex(currentIndex);
    }

    /// <summary>
    /// Respawns count stars, then replaces the current slot with a snapshot that keeps the old file
    /// path. The snapshot stays only in memory until SaveAllCache writes it.
    /// </summary>
    void GenerateSpawn()
    {
        if (inpGUID.options.Count == 0) return;

        starGenerate.count = count;
        starGenerate.ReSpawn();

        var oldData = Caches[currentIndex];
        var cacheGenerate = CreateNewCache(oldData.cacheFileNamePath, starGenerate);
        cacheGenerate.isChangedField = true;
        // CreateNewCache makes a fresh label, so the old one is copied back to keep the dropdown
        // text and selectGUID matching this slot.
        cacheGenerate.cacheGUID = oldData.cacheGUID;

        Caches[currentIndex] = cacheGenerate;

        GC.SuppressFinalize(oldData);
        GC.Collect();
    }

    /// <summary>
    /// Picks the first entry whose label equals selectGUID or whose file name equals
    /// selectFileCache, otherwise entry 0. Caches must not be empty; Start adds one entry when the
    /// folder holds no files.
    /// </summary>
    void Select()
    {
        var selected = false;
        for (var i = 0; i < Caches.Count; i++)
        {
            var cache = Caches[i];
            if (cache.cacheGUID == selectGUID || selectFileCache == Path.GetFileName(cache.cacheFileNamePath))
            {
                inpGUID.value = i;
                SetCount(cache.cacheData.Length);
                CreateOnCache(cache, starGenerate);
                selected = true;
                break;
            }
        }

        if (!selected)
        {
            var cache = Caches[0];
            StarsGenerateControl.selectGUID = cache.cacheGUID;
            StarsGenerateControl.selectFileCache = Path.GetFileName(cache.cacheFileNamePath);
            inpGUID.value = 0;
            currentIndex = 0;

            SetCount(cache.cacheData.Length);
            CreateOnCache(cache, starGenerate);
        }
    }

    public void SetCount(int count)
    {
        inpMaxSizeCount.value = count;
    }


    #region SAVE_GENERATE

    /// <summary>
    /// Reads the tag chars, an Int32 count and a length-prefixed label. Each record then has a name
    /// string, three floats for position and four for rotation (x, y, z, w). Returns null outside
    /// the main menu scene or when the file is missing.
    /// </summary>
    public static Cache ReadCache(string fileCacheLoad)
    {
        if (!Variable.isSceneMainMenu) return null;

        if (!File.Exists(fileCacheLoad)) return null;
        Cache cache = null;

        var count = 0;
        using (var file = new BinaryReader(File.OpenRead(fileCacheLoad)))
        {
            try
            {
                // The tag is skipped, not checked. Any read failure returns null, and Start then
                // deletes the file and makes a fresh layout in its place.
                file.ReadChars(Tag.Length);
                count = file.ReadInt32();
                var guid = file.ReadString();

                // A negative count makes the array allocation throw, which lands in the catch and
                // yields null.
                var caches = new CacheInfo[count];
                for (var i = 0; i < count && i < count; i++)
                {
                    var name = file.ReadString();
                    var point = InternalFunction.SetVector(file.ReadSingle(), file.ReadSingle(), file.ReadSingle());
                    var rotation = new Quaternion(file.ReadSingle(), file.ReadSingle(), file.ReadSingle(), file.ReadSingle());
                    caches[i] = new CacheInfo(name, point, rotation);
                }
                cache = new Cache(fileCacheLoad, guid, caches);
                file.Close();
            }
            catch
            {
                count = -1;
                return null;
            }
        }
        return cache;
    }

    /// <summary>
    /// Writes the same layout ReadCache expects; File.Create replaces any existing file.
    /// </summary>
    public static void WriteCache(string FileName, Cache cache)
    {
        if (!Variable.isSceneMainMenu) return;
        if (string.IsNullOrEmpty(FileName)) return;

        using (BinaryWriter writer = new BinaryWriter(File.Create(FileName)))
        {
            writer.Write(Tag.ToCharArray());
            writer.Write(cache.cacheData.Length);
            writer.Write(cache.cacheGUID);
            var countSave = 0;

            foreach (var info in cache.cacheData)
            {
                try
                {
                    writer.Write(info.cacheObjectName);
                    writer.Write(info.cachePoint.x);
                    writer.Write(info.cachePoint.y);
                    writer.Write(info.cachePoint.z);
                    writer.Write(info.cacheRotation.x);
                    writer.Write(info.cacheRotation.y);
                    writer.Write(info.cacheRotation.z);
                    writer.Write(info.cacheRotation.w);
                    countSave++;
                }
                catch
                {
                    print("ERROR");
                }
            }
            // The count is written up front as the array length. If some records failed, the
            // writer seeks back to the count field and writes the number actually saved. For
            // example, 50 records with 2 failures store 48.
            writer.Seek(Tag.Length, SeekOrigin.Begin);
            if (countSave != cache.cacheData.Length)
            {
                writer.Write(countSave);
            }
            writer.Close();
        }
    }

    #endregion

    #region GUID_GENERATE

    /// <summary>
    /// Gives names from cache_0 to cache_9999 with no extension.
    /// </summary>
    public static string GenerateCacheFileName()
    {
        return "cache_" + UnityEngine.Random.Range(0, 10000);
    }

    /// <summary>
    /// Builds a label of count characters inside braces. Each character is chosen with even odds as
    /// a capital A–Z (codes 65–90, since the upper bound of the int Range is exclusive) or a digit
    /// 0–9. With count 3, a result could look like "{K4Z}".
    /// </summary>
    public static string GenerateGUID(int count = 10)
    {
        var guid = "{";
        //0 = char, 1 = number;
        var currentType = UnityEngine.Random.Range(0, 2);

        for (var i = 0; i < count; i++)
        {
            if (currentType == 0)
            {
                //Switch to character A-Z
                guid += (char)UnityEngine.Random.Range(65, 91);
                currentType = UnityEngine.Random.Range(0, 2);
            }
            else
            {
                //just generate integer
                guid += UnityEngine.Random.Range(0, 10).ToString();
                currentType = UnityEngine.Random.Range(0, 2);
            }
        }
        guid += "}";
        return guid;
    }

    #endregion

    /// <summary>
    /// Clears the generator's stars, then makes one star per record under starParent with the
    /// stored position, rotation and name, and links any Star component back to the generator. The
    /// prefab is drawn at random and is not stored, so reloading can pick different prefabs. An
    /// empty layout returns with the scene cleared and count unchanged.
    /// </summary>
    public static void CreateOnCache(Cache cache, StarsGenerate generator)
    {
        generator.DestroyAllStar();
        int countCache = cache.cacheData.Length;
        if (countCache <= 0 || cache == null) return;

        generator.count = countCache;
        for (var i = 0; i < countCache; i++)
        {
            GameObject starNew = Instantiate(generator.StarsPrefabs[UnityEngine.Random.Range(0,generator.StarsPrefabs.Length)], generator.starParent.transform);
            var objCache = cache.cacheData[i];
            starNew.transform.position = objCache.cachePoint;
            starNew.transform.rotation = objCache.cacheRotation;
            starNew.name = objCache.cacheObjectName;
            var starComponent = starNew.GetComponent<Star>();
            if (starComponent)
            {
                starComponent.spawner = generator;
            }
            generator.stars.Add(starNew);
        }
    }

    /// <summary>
    /// Snapshots the first generator.count entries of generator.stars, so that list must hold at
    /// least that many. A destroyed star gets a random point, identity rotation and a fixed name in
    /// its place.
    /// </summary>
    static Cache CreateNewCache(string newFileCache, StarsGenerate generator)
    {

        var countCurrent = generator.count;

        CacheInfo[] cacheDatas = new CacheInfo[countCurrent];
        string[] cacheNames = new string[countCurrent];
        for (var i = 0; i < countCurrent; i++)
        {
            var starObject = generator.stars[i];

            if (!starObject)
            {
                cacheDatas[i] = new CacheInfo("Auto_GenerateMachine", StarsGenerate.GeneratePoint(), Quaternion.identity);
                continue;
            }
            cacheDatas[i] = new CacheInfo(starObject.name, starObject.transform.position, starObject.transform.rotation);
        }

        Cache cache = new Cache(newFileCache, GenerateGUID(), cacheDatas);
        return cache;
    }

    /// <summary>
    /// Writes entries with no file yet and entries marked changed; files loaded and left unchanged
    /// are skipped.
    /// </summary>
    public static void SaveAllCache()
    {
        if (Caches == null) return;
        foreach (var cache in Caches)
        {
            if (cache == null) continue;
            var Path = cache.cacheFileNamePath;

            if (File.Exists(Path))
            {
                if (!cache.isChangedField) continue;
            }

            WriteCache(cache.cacheFileNamePath, cache);
        }
    }
}
