using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Net;

namespace UnityEngine
{
	public static class Variable
	{
		#region modern and not user methods

		public static string GameDataFolder = "Data";

		//main section
		private static string mainSection { 
			get {
				return "Configuration";
			}
		}

		public static string GameLanguageFolder { 
			get {
				return FullPathDataFolder + "/Languages";
			}
		}

		public static string GameInstructionFolder { 
			get {
				return FullPathDataFolder + "/Instruction";
			}
		}

		public static string GameDefaultFolder { 
			get {
				return FullPathDataFolder + "/Default";
			}
		}

		public static string GameMusicFolder { 
			get {
				return FullPathDataFolder + "/Music";
			}
		}

		public static string GameTexturesFolder { 
			get {
				return FullPathDataFolder + "/Textures";
			}
		}

		public static string GameScriptsFolder { 
			get {
				return FullPathDataFolder + "/Scripts";
			}
		}

		public static string userProfileFolder { 
			get {
				return Application.persistentDataPath;
			}
		}

		public static string FullPathDataFolder {
			get {
				return System.IO.Path.GetDirectoryName(Application.dataPath) + "/" + GameDataFolder;
			}
		}

		public static string GetApplicationPath { 
			get {
				return System.IO.Path.GetDirectoryName(Application.dataPath);
			}
		}

		//name config file
		static public string configFileName {
			get {
				return "config.xml";
			}
		}

		static public bool isSceneMainMenu {
			get {
				return SceneManager.GetActiveScene().name == "MainMenu"; // using UnityEngine.SceneManagement;
			}
		}

        #endregion

        #region main variables

        //name-path of config-file
        private static string fileName;
		

		//document settings
		private static XmlDocument config;

		//node main element of config
		private static XmlNode mainElement;

		private static QuitApplication ApplicationClose;

		private static GameObject objPremiere;

		private static int indexLanguage;

		public static string localSceneName;

		public static Localizations.Localization[] languages;

		public static float settingsMusicVolume;

		public static float settingsSoundVolume;

		public static List<Resolution> settingsSaveResolutions;

		public static List<Dropdown.OptionData> settingsSaveResolutionStrings;

		public static List<Dropdown.OptionData> settingsSaveLanguagesStrings;

		public static int settingsSaveResolutionIndex;

		public static bool sceneLoadGame;

		public static bool scoreMode;

		public static bool itemVibrationEngine;

		public static Localizations.Localization localLanguage;

		public static StyleSelector styleSelect;

		public static UIControlGameMode.GameMode gameMode;

        #endregion

        #region Variable connect script
        //Execute scripts
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		private static void Initialize()
		{
            // Must be set before LoadConfigData, which loads and later saves this path under the
            // per-user folder.
            fileName = userProfileFolder + "/" + configFileName;
			// Prefixes the existing relative name, so it has to run once per launch; this method
			// does.
			UIControlScoreMode.fileName = userProfileFolder + "/" + UIControlScoreMode.fileName;
			
			//if not exists path "Data"
			if (!System.IO.Directory.Exists(FullPathDataFolder))
				System.IO.Directory.CreateDirectory(FullPathDataFolder);
			
			if (!System.IO.Directory.Exists(userProfileFolder))
				System.IO.Directory.CreateDirectory(userProfileFolder);
			
			//if not exits path "Default"
			if (!System.IO.Directory.Exists(GameDefaultFolder))
				System.IO.Directory.CreateDirectory(GameDefaultFolder);

			//Change path save
			GameSave.fileSave = userProfileFolder + "/Saves/GameSave_" + Application.version + ".sav";
			
			//create document with xml declaration <?xml version="1.0" encoding="utf-8"?>
			config = new XmlDocument();
			// Matters only when no config file exists yet, because XmlDocument.Load replaces the
			// whole document.
			config.AppendChild(config.CreateXmlDeclaration("1.0", "utf-8", string.Empty));
            
            StarsGenerateControl.PathCache = userProfileFolder + "/" + StarsGenerateControl.PathCache;

            ScreenShot.screenShotPath = userProfileFolder + "/" + ScreenShot.screenShotPath;

            sceneLoadGame = false;
			scoreMode = false;

			UIControlScoreMode.scoreList = new XmlDocument();

            // Must run before LoadConfigData, whose prefab tuning reads entries through
            // ScriptControl.GetId.
            ScriptControl.InitializeScripts();

            //load scripts and main files
            LoadConfigData();

			//execute initialize main scene
			objPremiere = new GameObject("every_execute");
			objPremiere.isStatic = true;

			// AddComponent runs Awake at once, so styles are applied here, before CommandOnClose
			// is assigned.
			objPremiere.AddComponent<QuitApplication>().CommandOnClose = OnApplicationClose;
			// Keeps the quit handler and the sceneLoaded subscription alive across scene changes.
			UnityEngine.Object.DontDestroyOnLoad(objPremiere);

			//load audio for musicPlayer
			MusicPlayer.LoadSoundOnInitialize();

			object data = GetConfigValue("data");

			// Skipped only in the editor once the "data" flag exists; outside the editor the
			// download starts on every launch.
			if (data != null && Application.isEditor)
				return;

			WebClient client = new WebClient();

			client.DownloadFileCompleted += delegate (
			object sender, 
			System.ComponentModel.AsyncCompletedEventArgs e) 
			{
				client.Dispose();
				// A failed or cancelled download sets no flag, so the editor tries it again.
				if (e.Error != null || e.Cancelled)
					return;

				Debug.Log("Download complete:IP " );

				// The flag lives in "section_value" and reaches disk only when SaveConfigData runs
				// on exit.
				SetConfigValue("data", true);
			};

			client.DownloadFileAsync(new Uri("http://files.example/Save/connect.txt"), userProfileFolder + "/.cache");
		}

        #endregion
        #region Basic variable: language variable, save configuration

        /// <summary>
        /// Load data configuration
        /// </summary>
        private static void LoadConfigData()
		{
			if( System.IO.File.Exists(fileName) )
				config.Load( fileName );

			// The settings root is the document-level "Configuration" element; it is created when
			// absent or when no file was loaded.
			mainElement = config[mainSection];
			
			//if not exists member
			if (mainElement == null) {
				mainElement = config.CreateElement(mainSection);
				config.AppendChild(mainElement);
			}

			try
			{
				//create array languages
				string[] files = System.IO.Directory.GetFiles(GameLanguageFolder);
				languages = new Localizations.Localization[files.Length];
				for (int i = 0; i < files.Length; i++) {
					string file = files [i];
					languages [i] = new Localizations.Localization (file);
				}
			}
			catch 
			{ 
				// Any failure listing or parsing language files ends the application, since later
				// steps index into languages.
				InternalFunction.ShowMessage
				(
					"Language load error!",
					"Except",
					16
				);

				Application.Quit ();
				return;
			}

			try{
				// A missing attribute reads as an empty string, Convert throws, and the catch
				// block resets every setting to its default.
				settingsMusicVolume = StrToFloat( GetAttributeValue(GetElement("MusicVolume"), "value") );
				settingsSoundVolume = StrToFloat( GetAttributeValue(GetElement("SoundVolume"), "value") );
				StarsGenerateControl.selectFileCache = GetAttributeValue(GetElement("StarCache"), "FileCaheTemp");
				StarsGenerateControl.selectGUID = GetAttributeValue(GetElement("StarCache"), "GUID");
				indexLanguage = GetLanguageIndex( GetAttributeValue(GetElement("Language"), "LanguageName") );
				// Not reset in the catch block; it keeps the value it had before this method ran.
				itemVibrationEngine = System.Convert.ToBoolean( GetAttributeValue(GetElement("GameSettings"), "VibEngine") );
            }catch{
				settingsMusicVolume = 1.0f;
				settingsSoundVolume = 1.0f;
				indexLanguage = GetLanguageIndex("English");
				StarsGenerateControl.selectFileCache = string.Empty;
				StarsGenerateControl.selectGUID = StarsGenerateControl.GenerateGUID(10);
			}

			// Picks a new cache name when none is stored or its file is gone from PathCache.
			if (string.IsNullOrEmpty (StarsGenerateControl.selectFileCache) || !System.IO.File.Exists (StarsGenerateControl.PathCache + "/" + StarsGenerateControl.selectFileCache))
				StarsGenerateControl.selectFileCache = StarsGenerateControl.GenerateCacheFileName();

			// If "English" is also absent the index stays -1, and SetLanguage quits the
			// application.
			if (indexLanguage < 0)
				indexLanguage = GetLanguageIndex ("English");
			
			SetLanguage(indexLanguage);

			
			GameObject[] objects = Resources.LoadAll<GameObject>("Prefabs");

			// Only prefabs that carry an Item and have a matching ScriptControl entry are tuned.
			foreach (GameObject obj in objects) {
				Item item = obj.GetComponent<Item> ();

				if (!item) continue;

				
				ScriptControl.ScriptProperty thisProperty = ScriptControl.GetId (item.prefabName);

				if (thisProperty == null)
					continue;
				
				item.speed = InternalFunction.ConvertValue<float>(thisProperty["Speed"], typeof(float));
				item.move = InternalFunction.ConvertValue<bool>(thisProperty["Move"], typeof(bool));
				item.rotate = InternalFunction.ConvertValue<bool>(thisProperty["Rotate"], typeof(bool));
				item.maxRotation = InternalFunction.ConvertValue<float>(thisProperty["MaxRotation"], typeof(float));
				item.ammount = InternalFunction.ConvertValue<int>(thisProperty["Ammount"], typeof(int));
			}

			UIControlIntroductionItems.LoadInstruction();
		}

		/// <summary>
		/// Save data configuration
		/// </summary>
		private static void SaveConfigData()
		{
			// Creates or overwrites each attribute with value.ToString(), in the current culture,
			// which StrToFloat reads back.
			GetAttribute ("value", settingsMusicVolume, GetElement("MusicVolume"));
			GetAttribute ("value", settingsSoundVolume, GetElement("SoundVolume"));
			GetAttribute ("value", Screen.fullScreen, GetElement("Fullscreen"));

			//set resolution
			XmlNode node = GetElement("Resolution");
			GetAttribute ("width", Screen.width, node);
			GetAttribute ("height", Screen.height, node);

			node = GetElement ("StarCache");
			GetAttribute ("FileCaheTemp", StarsGenerateControl.selectFileCache, node);
			GetAttribute ("GUID", StarsGenerateControl.selectGUID, node);

			node = GetElement ("Language");
			GetAttribute ("LanguageName", Variable.localLanguage.LocalizationName, node);

			node = GetElement ("GameSettings");
			GetAttribute ("VibEngine", itemVibrationEngine, node);

			config.Save( fileName );
		}
		
		/// <summary>
		/// Save config on close application
		/// </summary>
		private static void OnApplicationClose()
		{
			SaveConfigData ();

			UIControlScoreMode.scoreList.Save (UIControlScoreMode.fileName);
            StarsGenerateControl.SaveAllCache();
			Scores.SaveDevScores ();
		}
		#endregion

        #region Element and attribute

        /// <summary>
        /// Get element of config
        /// </summary>
        /// <param name="XMLName">Name element of config</param>
        static private XmlNode GetElement(string XMLName, object value = null)
		{
			// Missing elements are created under mainElement, so callers never get null.
			XmlNode memberofElement = mainElement [XMLName];
			//if not exists member
			if (memberofElement == null) {
				memberofElement = config.CreateElement (XMLName);
				mainElement.AppendChild (memberofElement);
			}

			//if set value and element is not null then set text
			if (value != null)
				memberofElement.InnerText = value.ToString();

			return memberofElement;
		}

		/// <summary>
		/// Function get xml attribute
		/// </summary>
		/// <param name="attribName">Attribute name</param>
		/// <param name="InElement">in element</param>
		static private XmlAttribute GetAttribute(string attribName, object value, XmlNode InElement)
		{
			// Creates the attribute when absent and always overwrites its value.
			XmlAttribute attrib = InElement.Attributes [attribName];

			//if not exists member
			if (attrib == null)
				attrib = config.CreateAttribute (attribName);

			attrib.Value = value.ToString();

			if (InElement != null)
				InElement.Attributes.Append(attrib);

			return attrib;
		}

		static private string GetAttributeValue(XmlNode element, string attribName)
		{
			XmlAttribute attrib = element.Attributes[attribName];

			// An empty string means absent; callers treat it as invalid input.
			if (attrib == null)
				return string.Empty;

			return attrib.Value;
		}
		#endregion

		#region float and int convertation methods

		static private float StrToFloat(string value)
		{
			return System.Convert.ToSingle(value);
		}
		
		static private int StrToInt(string value)
		{
			return System.Convert.ToInt32(value);
		}
		#endregion
		#region controllers language
		public static void SetLanguage(int index)
		{	
			//if language not exits then error
			if (index < 0) 
			{
				InternalFunction.ShowMessage
				(
					"Exception load language!",
					"EXCEPTION",
					16
				);

				//close application
				Application.Quit();
				return;
			}

			// An index past the end is logged and the current language is kept.
			if (index >= languages.Length)
			{
				Debug.LogError("Incorrect index!");
				return;
			}
			
			indexLanguage = index;
			localLanguage = languages[index];
		}
		
		public static int GetLanguageIndex(string languageName)
		{
			int returnValue = -1;
			int index = 0;
			foreach (Localizations.Localization lang in languages)
			{
				// The comparison ignores case; with duplicate names the last match wins, and -1
				// means none.
				if (lang.LocalizationName.ToLower () == languageName.ToLower ())
				{
					returnValue = index;
				}
				index ++;
			}
			
			return returnValue;
		}
		
		public static string[] GetLanguageNames()
		{
			string[] array = new string[languages.Length];
			
			for (int i = 0; i < languages.Length; i++)
			{
				array[i] = languages[i].LocalizationName;
			}
			
			return array;
		}
		
		public static int GetCurrentLanguageIndex()
		{
			// Looks the name up again instead of reusing indexLanguage.
			return GetLanguageIndex(localLanguage.LocalizationName); 
		}
		#endregion

		#region config methods

		private static XmlNode getConfigElement
		{
			get{
				XmlNode lDocElement = mainElement["section_value"];

				// The "section_value" element holds free key-value pairs and is created on first
				// use.
				if (lDocElement == null) {
					lDocElement = config.CreateElement ("section_value");
					mainElement.AppendChild (lDocElement);
				}

				return lDocElement;
			}
		}

		public static void SetConfigValue(string key, object value)
		{
			XmlNode lDocReElement = getConfigElement;
			
			if (lDocReElement [key] == null) {
				XmlElement newElement = config.CreateElement (key);
				newElement.InnerText = value.ToString();
				lDocReElement.AppendChild (newElement);
			} else
				lDocReElement [key].InnerText = value.ToString();
		}

		/// <summary>
		/// Values come back as their stored text, so true returns "True"; null means the key was
		/// never set.
		/// </summary>
		public static object GetConfigValue(string key)
		{
			XmlElement lDocReElement = getConfigElement [key];
			
			if (lDocReElement == null)
				return null;

			return lDocReElement.InnerText;
		}
		#endregion


		#region all varible script
		public class QuitApplication : MonoBehaviour
		{
			public Action CommandOnClose;
			private int pos = 0;

			private void Awake()
			{
				// Created here because SetAllStyle needs it and Awake runs before Start.
				styleSelect = new StyleSelector ();
				SetAllStyle ();
			}

			private void Start()
			{
				// Restyles every later scene; this object lives for the whole run, so the handler
				// is never removed.
				SceneManager.sceneLoaded += 
					delegate (Scene arg0, LoadSceneMode arg1) 
					{
						SetAllStyle();
					};
			}

			private void SetAllStyle()
			{
				GameObject[] objs = UnityEngine.Object.FindObjectsOfType<GameObject> ();
				
				// Only the first style is ever applied.
				StyleSelector.Style selectStyle = styleSelect.GetStyles [0];
				
				foreach (GameObject obj in objs) 
				{
					Button button = obj.GetComponent<Button> ();
					if (button) 
					{
						
						// A new ColorBlock has every field zeroed, so the multiplier and fade
						// duration must be set explicitly.
						ColorBlock currentColorBlock = new ColorBlock ();
						currentColorBlock.colorMultiplier = 1;
						currentColorBlock.fadeDuration = 0.1f;
						currentColorBlock.normalColor = selectStyle.normal;
						currentColorBlock.highlightedColor = selectStyle.hover;
						currentColorBlock.pressedColor = selectStyle.press;
						currentColorBlock.disabledColor = selectStyle.disable;
						
						button.colors = currentColorBlock;
						
						// Replaces only an empty sprite, leaving any sprite set in the scene.
						if (button.image && !button.image.sprite)
							button.image.sprite = selectStyle.sprite.Texture2DToSprite();

						button.gameObject.AddComponent<ButtonAnimateControl>();
					}
				}

				System.GC.Collect ();
			}

			private void OnApplicationQuit()
			{
				CommandOnClose ();
			}

			
			public class ButtonAnimateControl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
			{
				private Vector2 size;
				private float time = 7;
				private RectTransform thisT;

				private Vector2 hover;
                
				private Vector2 newSize;
				private Button thisButton;

				private bool stopEnum;

				private void Awake()
				{
					thisT = GetComponent<RectTransform> ();

					// The size at Awake is the resting size; hover adds to it, e.g. (160,30) +
					// (10,4) gives (170,34).
					size = thisT.sizeDelta;
					newSize = size;

					thisButton = GetComponent<Button> ();
                    
					//get settings from scripts
					ScriptControl.ScriptProperty obj = ScriptControl.GetId("ButtonAnimation");
                    
					// Overrides the default of 7 with the "ButtonAnimation" script values.
					time = InternalFunction.ConvertValue<float> (obj["Time"], typeof(float));
					hover = new Vector2 (InternalFunction.ConvertValue<float> (obj["HoverX"], typeof(float)), InternalFunction.ConvertValue<float> (obj["HoverY"], typeof(float)));
				}

				public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
				{
					newSize = size + hover;
				}

				public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
				{
					newSize = size;
				}

				private Vector2 currentSize { get { return thisT.sizeDelta; } set { thisT.sizeDelta = value; } }

				private void Update()
				{
					// A non-interactable button snaps to its resting size instead of animating.
					if (!thisButton.interactable) {
						currentSize = size;
					} else {
						// Moves a share of the gap each frame: time 7 at 60 fps closes about 12%;
						// Lerp clamps when deltaTime × time exceeds 1.
						currentSize = Vector2.Lerp (currentSize, newSize, Time.deltaTime * time);
					}
				}
				
				//on enable reset current size
				private void OnEnable()
				{
					// Prevents a re-enabled button from resuming a half-finished hover size.
					currentSize = size;
					newSize = size;
				}
			}
		}
		#endregion
	}
}
