/*
 * Holds a text-format parser, the binary save and load of a running game, and shared helpers.
 * GARLALORFormat reads a file of '#Tag' sections into tag/value arrays that its indexer looks up.
 * GameSave writes the player, spawner settings, power-up timers, every live item and the music
 * position in a fixed order and reads them back in that same order, so a field added on one side
 * must be added at the same place on the other. InternalFunction supplies struct builders, binary
 * vector I/O, screen-edge and mouse-ray tests, and a Windows message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;


namespace SyteTix.GARLALOR
{
    /// <summary>
    /// Parsed form of a line-based text file in which '#Name' starts a section and the lines after
    /// it are its values. The whole file is read in the constructor and kept as a list in file
    /// order.
    /// </summary>
    public class GARLALORFormat
    {
        private List<GARLALORData> data;

        #region Data Data
        public class GARLALORData
        {
            public string tag;
            public string[] Strings;
        }
        #endregion

        #region Exception
        /// <summary>
        /// Thrown by the indexer when no section has the requested tag.
        /// </summary>
        [Serializable]
        public class FBIFormatKeyNotFoundException : Exception
        {
            // Methods:    
            public FBIFormatKeyNotFoundException() { }
            public FBIFormatKeyNotFoundException(string message) : base(message) { }
            public FBIFormatKeyNotFoundException(string message, Exception inner) : base(message, inner) { }
            protected FBIFormatKeyNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        }
        #endregion

        /// <summary>
        /// Parses character by character with canTag as the mode: -1 before the first '#', 0 while
        /// reading a tag name, 1 while reading values. Each '#' closes the previous section and
        /// stores its name with the values gathered so far. For example, the lines '#Colors', '&gt;
        /// dark red' and 'blue' give tag Colors with values 'darkred' and 'blue', since spaces and
        /// '&gt;' are dropped inside a value.
        /// </summary>
        public GARLALORFormat(string FileName)
        {
            // The whole file is read at once, so a missing or unreadable file makes
            // File.ReadAllLines throw out of the constructor.
            var fileString = File.ReadAllLines(FileName);
            data = new List<GARLALORData>();
            string fTag = string.Empty; //#Tag.
            var listStrings = new List<string>();
            int canTag = -1; //0.Tag | 1.Results

            foreach (var _string in fileString)
            {
                // ReadAllLines strips line breaks, so the appended '|' marks the end of the line.
                // It closes a tag name or stores the value collected on the line.
                var forString = _string + "|"; //Add end tags.
                bool results = false;
                string stringTag = string.Empty;
                foreach (var fChar in forString)
                {

                    // '!' discards the rest of the line. Because the closing '|' is then never
                    // reached, a value line holding '!' adds no value at all.
                    if (fChar == '!') break;

                    if (fChar == '#')
                    {
                        // A '#' anywhere on a line starts a new tag, and any value text before it
                        // on that same line is not stored.
                        canTag = 0;
                        if (!string.IsNullOrEmpty(fTag))
                        {
                            var newData = new GARLALORData { tag = fTag, Strings = listStrings.ToArray() };
                            listStrings.Clear();
                            fTag = string.Empty;
                            data.Add(newData);
                        }
                    }

                    // Characters before the first '#' match neither case while canTag is still -1,
                    // so leading text in the file is ignored.
                    switch (canTag)
                    {
                        case 0: //Name Tag.
                            // The end of the line ends the tag name too; values start on the next line.
                            if (fChar == '|') { canTag = 1; continue; }
                            if (fChar != '#')
                            {
                                // A space or bracket ends the name, and results then skips only
                                // the rest of this line. So text such as ' [x]' after '#Size' is
                                // ignored and values begin on the next line.
                                if (fChar == ' ' || fChar == '[' || fChar == ']') { canTag = 1; results = true; continue; }
                                else fTag += fChar;
                            }
                            continue;

                        case 1: //Results.
                            if (results) { continue; }
                            if (fChar == '>' || fChar == ' ' || fChar == 0) continue;
                            // An empty line becomes just '|' and falls to the else branch; its
                            // stringTag is dropped with the line, so it adds nothing.
                            if (forString.Length != 1 && fChar == '|')
                            {
                                listStrings.Add(stringTag);
                            }
                            else stringTag += fChar;
                            continue;
                    }
                }
            }

            // The last tag has no following '#' to close it, so it is stored after the last line,
            // whatever that line holds.
            if (!string.IsNullOrEmpty(fTag))
                data.Add(new GARLALORData { tag = fTag, Strings = listStrings.ToArray() });
        }

        /// <summary>
        /// Returns the values of the first section with this tag. HasTag runs first, so a missing
        /// tag throws FBIFormatKeyNotFoundException instead of giving null. A repeated tag keeps
        /// both entries, but only the first is reachable.
        /// </summary>
        public string[] this[string tag]
        {
            get
            {
                if (!HasTag(tag)) { throw new FBIFormatKeyNotFoundException(string.Format("GARLALOR: Format-> Tag:{0}. Not Found.", tag)); }
                for (int i = 0; i < data.Count; i++)
                {
                    var iData = data[i];
                    if (iData.tag == tag) return iData.Strings;
                }
                return null;
            }
        }

        /// <summary>
        /// Linear, case-sensitive comparison over all sections.
        /// </summary>
        public bool HasTag(string isTag)
        {
            foreach (var iData in data)
            {
                if (isTag == iData.tag) return true;
            }
            return false;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Static binary save and load of the current run at the path held in fileSave. The reader
    /// consumes fields strictly in the order SaveGameInFile writes them. BinaryReader has no field
    /// markers, so any mismatch shifts every later value.
    /// </summary>
    public class GameSave
    {

        public static string fileSave;
        /// <summary>
        /// Written as raw characters without a length prefix, so the reader skips exactly
        /// tag.Length characters.
        /// </summary>
        static string tag = "Saved";

        /// <summary>
        /// A missing file only logs and returns. Any exception while reading is logged and
        /// swallowed, and fields already assigned before the failure keep their loaded values.
        /// </summary>
        public static void LoadGameInFile(Player player, ItemGenerator objGen, PlayerScores playerScores)
        {
            if (!File.Exists(fileSave))
            {
                Debug.Log("Game save file not found!");
                return;
            }
            try
            {
                using (BinaryReader bin = new BinaryReader(File.OpenRead(fileSave)))
                {
                    // Skips the header characters and the length-prefixed sub-category string;
                    // their contents are not compared.
                    bin.ReadChars(tag.Length); bin.ReadString();
                    Variable.gameMode = (UIControlGameMode.GameMode)bin.ReadInt32(); //Read game mode [Infinity mode].
                    // The remaining-seconds value exists only for modes other than Infinity, matching
                    // the write side.
                    if (Variable.gameMode != UIControlGameMode.GameMode.gmInfinity)
                        PlayGameMode.mainPlayGameMode.SetGameModeParam(Variable.gameMode, bin.ReadInt32());

                    // The GameObject is renamed to the user name that SaveGameInFile stored.
                    player.name = bin.ReadString();
                    var currentHelath = bin.ReadSingle();
                    var currentCollectRed = bin.ReadInt32();
                    var currentCollectGreen = bin.ReadInt32();
                    var currentCollectBlue = bin.ReadInt32();
                    player.transform.position = InternalFunction.BinReadVector3(bin);
                    // A border of 0 tests the visible screen itself, so a saved position outside
                    // the view puts the player back at the origin.
                    if (InternalFunction.LeaveOfCamera(player.transform.position, 0f))
                        player.transform.position = Vector3.zero;
                    player.transform.rotation = InternalFunction.BinReadQuaternion(bin);
                    player.transform.localScale = InternalFunction.BinReadVector3(bin);
                    objGen.addSpeed = bin.ReadSingle();
                    objGen.diamondSpawnTime = bin.ReadSingle();
                    objGen.healthSpawnTime = bin.ReadSingle();
                    objGen.killEnemySpawnTime = bin.ReadSingle();
                    objGen.killSpawnTime = bin.ReadSingle();
                    objGen.killSkullSpawnTime = bin.ReadSingle();
                    objGen.killAsteroidSpawnTime = bin.ReadSingle();
                    objGen.bonusSpawnTime = bin.ReadSingle();
                    objGen.timeForSpeedAnyObject = bin.ReadSingle();
                    objGen.usingAddSpeed = bin.ReadBoolean();
                    objGen.currentAddedSpeed = bin.ReadSingle();
                    playerScores.usingIncrease = bin.ReadBoolean();
                    var currentTimeIncrease = bin.ReadSingle();
                    playerScores.usingMagnet = bin.ReadBoolean();
                    var currentTimeMagnet = bin.ReadSingle();
                    playerScores.usingSpeeding = bin.ReadBoolean();
                    var currentTimeSpeeding = bin.ReadSingle();
                    playerScores.usingDisableSkull = bin.ReadBoolean();
                    var currentTimeDisableHealth = bin.ReadSingle();

                    // Counts, health and the four power-up timers are applied in one call after
                    // all of them are read, because in the file their fields are interleaved with
                    // the spawner values.
                    playerScores.SetNewPlayerValue(currentCollectRed, currentCollectGreen, currentCollectBlue, currentHelath,
                                                    currentTimeIncrease, currentTimeMagnet, currentTimeSpeeding, currentTimeDisableHealth);

                    // Each '\n' the saver writes is one char in the stream and is consumed here as
                    // a separator.
                    bin.ReadChar(); //split
                    var ammountItem = bin.ReadInt32();
                    string path = "Prefabs/";
                    for (int i = 0; i < ammountItem; i++)
                    {
                        // prefabName selects the prefab under Resources/Prefabs, and the new
                        // object is parented to the spawner's container. The stored GameObject
                        // name then replaces the '(Clone)' name that Instantiate gives.
                        var newObject = MonoBehaviour.Instantiate(Resources.Load<GameObject>(path + bin.ReadString()), objGen.spawnerParent.transform);

                        var newObjScript = newObject.GetComponent<Item>();
                        newObject.name = bin.ReadString();
                        newObjScript.speed = bin.ReadSingle();
                        newObjScript.rotate = bin.ReadBoolean();
                        newObjScript.maxRotation = bin.ReadSingle();
                        newObjScript.ammount = bin.ReadInt32();
                        newObject.transform.position = InternalFunction.BinReadVector3(bin);
                        newObject.transform.rotation = InternalFunction.BinReadQuaternion(bin);
                        newObject.transform.localScale = InternalFunction.BinReadVector3(bin);

                        bool isEngine = bin.ReadBoolean();
                        // The engine's scale and rotation are read only when the saved flag is
                        // true and the new object has a ModelRotate child.
                        if (isEngine && newObjScript.GetModelRotate)
                        {
                            var transEngine = newObjScript.GetModelRotate.transform;
                            transEngine.localScale = InternalFunction.BinReadVector3(bin);
                            transEngine.rotation = InternalFunction.BinReadQuaternion(bin);
                        }
                        bin.ReadChar(); //split
                    }

                    // This block exists only when a music player existed at save time; the saved
                    // playback time is applied to the current AudioSource.
                    if (bin.ReadBoolean())
                    {
                        var soundPlayer = MusicPlayer.mainMusicPlayer.soundOut;
                        soundPlayer.time = bin.ReadSingle();
                        var soundClip = bin.ReadString();
                    }

                    bin.Close();
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Overwrites fileSave, creating its folder first if it does not exist. The name written is
        /// the operating-system user name, and unlike loading, no exception is caught here.
        /// </summary>
        public static void SaveGameInFile(Player player, Item[] items, ItemGenerator objGen, PlayerScores playerScores)
        {
            string path = Path.GetDirectoryName(fileSave);
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            using (BinaryWriter bin = new BinaryWriter(File.Create(fileSave)))
            {
                // Raw header characters followed by a length-prefixed string, matching the two
                // skips at the start of LoadGameInFile.
                bin.Write(tag.ToCharArray()); //Write header save file.
                bin.Write("LEVELS"); //Sub Category.
                bin.Write((int)Variable.gameMode);
                if (Variable.gameMode != UIControlGameMode.GameMode.gmInfinity)
                    bin.Write(PlayGameMode.mainPlayGameMode.remainedSecond);
                bin.Write(Environment.UserName); //Player name.
                bin.Write(playerScores.healthPoint);
                bin.Write(playerScores.collectRed);
                bin.Write(playerScores.collectGreen);
                bin.Write(playerScores.collectBlue);
                InternalFunction.BinWriteVector3(bin, player.transform.position);
                InternalFunction.BinWriteQuaternion(bin, player.transform.rotation);
                InternalFunction.BinWriteVector3(bin, player.transform.localScale);
                bin.Write(objGen.addSpeed);
                bin.Write(objGen.diamondSpawnTime);
                bin.Write(objGen.healthSpawnTime);
                bin.Write(objGen.killEnemySpawnTime);
                bin.Write(objGen.killSpawnTime);
                bin.Write(objGen.killSkullSpawnTime);
                bin.Write(objGen.killAsteroidSpawnTime);
                bin.Write(objGen.bonusSpawnTime);
                bin.Write(objGen.timeForSpeedAnyObject);
                bin.Write(objGen.usingAddSpeed);
                bin.Write(objGen.currentAddedSpeed);
                bin.Write(playerScores.usingIncrease);
                bin.Write(playerScores.timeIncrease);
                bin.Write(playerScores.usingMagnet);
                bin.Write(playerScores.timeMagnet);
                bin.Write(playerScores.usingSpeeding);
                bin.Write(playerScores.timeSpeeding);
                bin.Write(playerScores.usingDisableSkull);
                bin.Write(playerScores.timeDisableSkull);
                bin.Write('\n');
                bin.Write(items.Length);
                foreach (var item in items)
                {
                    bin.Write(item.prefabName);
                    bin.Write(item.name);
                    bin.Write(item.speed);
                    bin.Write(item.rotate);
                    bin.Write(item.maxRotation);
                    bin.Write(item.ammount);
                    InternalFunction.BinWriteVector3(bin, item.transform.position);
                    InternalFunction.BinWriteQuaternion(bin, item.transform.rotation);
                    InternalFunction.BinWriteVector3(bin, item.transform.localScale);

                    // Unity's implicit bool conversion: true when a ModelRotate child exists. It
                    // decides whether the engine scale and rotation follow.
                    bool engine = item.GetModelRotate;
                    bin.Write(engine);
                    if (engine)
                    {
                        var getEngine2 = item.GetModelRotate.transform;
                        InternalFunction.BinWriteVector3(bin, getEngine2.localScale);
                        InternalFunction.BinWriteQuaternion(bin, getEngine2.rotation);
                    }
                    bin.Write('\n');
                }

                // False when there is no music player, and the flag tells the loader whether the
                // time and clip name follow.
                bool MP = MusicPlayer.mainMusicPlayer;
                bin.Write(MP);
                if (MP)
                {
                    AudioSource soundplayer = MusicPlayer.mainMusicPlayer.soundOut;
                    bin.Write(soundplayer.time);
                    bin.Write(soundplayer.clip.name);
                }

                bin.Close();
            }
        }
    }

    public static class MessBoxBttns
    {
        public const int OK = 0x00000000; //MB_OK
    }

    /// <summary>
    /// Static helpers shared by gameplay scripts: component-wise transform edits, struct builders,
    /// screen and mouse queries, binary vector I/O and value conversion.
    /// </summary>
    public static class InternalFunction
    {
        #region CONST / ENUM ETC.

        /// <summary>
        /// Selects the component for the Change*InValue methods. W has an effect only on rotation;
        /// position and scale leave all components unchanged for it.
        /// </summary>
        public enum ValueType { X, Y, Z, W }

        #endregion

        #region ENGINE DLL

        /// <summary>
        /// Calls the Windows user32 ANSI MessageBox, so it works only on Windows. A handle of 0
        /// gives the box no owner window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBoxA")]
        private static extern int MessageBoxA(int handle, string text, string caption, int type = 0x00000000 | 0x00000010);

        #endregion

        #region MESSAGE SHOW

        public static void ShowMessage(string text, string caption, int type = 0x00000000 | 0x00000010)
        {
            MessageBoxA(0, text, caption, type);
        }

        #endregion

        #region FUNCTIONS PROCESS

        /// <summary>
        /// Scratch structs reused by SetVector, SetQuaternion and SetRect. All three are value
        /// types, so each return gives the caller its own copy, and later calls do not change
        /// earlier results.
        /// </summary>
        static Vector3 temp_point; //save heap.
        static Quaternion temp_rotation;
        static Rect temp_rect;

        public static Vector3 RectToVector3(Rect arg) // rect vector3
        {
            return SetVector(arg.x, arg.y, 0f);
        }

        /// <summary>
        /// Copies the position, edits one component and writes it back, because Transform.position
        /// returns a copy.
        /// </summary>
        public static void ChangePositionInValue(Transform objectIs, ValueType valueType, float value)
        {
            var setValue = objectIs.position;
            if (valueType == ValueType.X) setValue.x = value;
            else if (valueType == ValueType.Y) setValue.y = value;
            else if (valueType == ValueType.Z) setValue.z = value;
            objectIs.position = setValue;
        }

        public static void ChangeScaleInValue(Transform objectIs, ValueType valueType, float value)
        {
            var setValue = objectIs.localScale;
            if (valueType == ValueType.X) setValue.x = value;
            else if (valueType == ValueType.Y) setValue.y = value;
            else if (valueType == ValueType.Z) setValue.z = value;
            objectIs.localScale = setValue;
        }

        public static void ChangeRotationInValue(Transform objectIs, ValueType valueType, float value)
        {
            var setValue = objectIs.rotation;
            // These are raw quaternion components, not Euler angles. Setting X to 0.5 leaves Y, Z
            // and W as they were, which yields a different, generally non-unit quaternion.
            if (valueType == ValueType.X) setValue.x = value;
            else if (valueType == ValueType.Y) setValue.y = value;
            else if (valueType == ValueType.Z) setValue.z = value;
            else if (valueType == ValueType.W) setValue.w = value;
            objectIs.rotation = setValue;
        }

        //Get raw mouse position.
        public static Rect mousePosition
        {
            get
            {
                // Clamps the pointer to the screen: on a 1920-wide screen, x -20 becomes 0 and x
                // 2000 becomes 1920. The Rect carries the position in x and y and the screen size
                // in width and height.
                float resultX = Input.mousePosition.x;
                float resultY = Input.mousePosition.y;
                if (resultX < 0f) resultX = 0f;
                else if (resultX > Screen.width) resultX = Screen.width;

                if (resultY < 0f) resultY = 0f;
                else if (resultY > Screen.height) resultY = Screen.height;
                var resultRect = SetRect(resultX, resultY, Screen.width, Screen.height);
                return resultRect;
            }
        }

        public static Vector3 SetVector(float x, float y, float z = 0f)
        {
            temp_point.x = x;
            temp_point.y = y;
            temp_point.z = z;
            return temp_point;
        }

        public static Quaternion SetQuaternion(float x = 0, float y = 0, float z = 0, float w = 1)
        {
            temp_rotation.x = x;
            temp_rotation.y = y;
            temp_rotation.z = z;
            temp_rotation.w = w;
            return temp_rotation;
        }

        public static Rect SetRect(float x = 0f, float y = 0f, float width = 0f, float height = 0f)
        {
            temp_rect.x = x;
            temp_rect.y = y;
            temp_rect.width = width;
            temp_rect.height = height;
            return temp_rect;
        }

        public static Sprite Texture2DToSprite(this Texture2D texture)
        {
            // The rect covers the whole texture, and the pivot is its centre (0.5, 0.5).
            return Sprite.Create(texture, SetRect(0f, 0f, texture.width, texture.height), Vector2.one / 2f);
        }

        /// <summary>
        /// Returns true when the point lies outside the screen grown by border pixels on every
        /// side, with the corners converted by ScreenToWorldPoint at z 0. With a 1920x1080 screen
        /// and the default 300, the test area runs from screen (-300, -300) to (2220, 1380).
        /// </summary>
        public static bool LeaveOfCamera(Vector3 objectPremitive, float border = 300f)
        {
            var cam = Camera.main;
            var objPoint = objectPremitive;
            var maxPoint = cam.ScreenToWorldPoint(SetVector(Screen.width + border, Screen.height + border, 0f));
            var minPoint = cam.ScreenToWorldPoint(SetVector(-border, -border, 0f));
            var rightPoint = maxPoint.x;
            var upPoint = maxPoint.y;

            var leftPoint = minPoint.x;
            var bottomPoint = minPoint.y;

            if (objPoint.x > rightPoint || objPoint.y > upPoint || objPoint.x < leftPoint || objPoint.y < bottomPoint) return true;
            return false;
        }

        public static GameObject SelectObjectOfCamera()
        {
            GameObject result = null;
            // Casts a 3D physics ray from the main camera through the clamped mouse position and
            // returns null when no collider is hit.
            Ray ray = Camera.main.ScreenPointToRay(RectToVector3(mousePosition));
            RaycastHit hitRay;
            if (Physics.Raycast(ray, out hitRay)) result = hitRay.transform.gameObject;
            return result;
        }

        public static Vector3 SelectRayPointOfCamera()
        {
            Vector3 result = default(Vector3);
            Ray ray = Camera.main.ScreenPointToRay(RectToVector3(mousePosition));
            RaycastHit hitRay;
            // A miss returns Vector3.zero, which looks the same as a hit at the world origin.
            if (Physics.Raycast(ray, out hitRay)) result = hitRay.point;
            return result;
        }

        public static void BinWriteVector3(BinaryWriter bin, Vector3 write)
        {
            bin.Write(write.x);
            bin.Write(write.y);
            bin.Write(write.z);
        }

        public static Vector3 BinReadVector3(BinaryReader bin)
        {
            // C# evaluates arguments left to right, so the reads consume x, y and z in the order
            // BinWriteVector3 writes them.
            return SetVector(bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle());
        }

        public static void BinWriteQuaternion(BinaryWriter bin, Quaternion write)
        {
            bin.Write(write.x);
            bin.Write(write.y);
            bin.Write(write.z);
            bin.Write(write.w);
        }

        public static Quaternion BinReadQuaternion(BinaryReader bin)
        {
            // The same left-to-right evaluation reads x, y, z and w in BinWriteQuaternion's order.
            return SetQuaternion(bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle());
        }

        public static AudioClip LoadResourceAudio(string path)
        {
            return Resources.Load<AudioClip>(path);
        }

        public static T ConvertValue<T>(object source, Type convert) //Convert value for setup
        {
            // Converts with the invariant culture, so "1.5" parses as 1.5 under any system locale.
            // The boxed result is then unboxed to T, so T must be the exact type passed as
            // convert, e.g. ConvertValue<float>("1.5", typeof(float)).
            return (T)Convert.ChangeType(source, convert, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
