/*
 * Shows item instructions in the player's language, one item per page with a 3D preview.
 * LoadInstruction reads Instruction.pack, builds one Instruction per language from its XML and
 * keeps them in the static Instructions array, from which SelectInstructionLanguage picks
 * currentInstruction. When the window shows, the language follows the localization setting and
 * page 0 appears. The arrow buttons turn pages through SelectInstruction, which creates previews
 * on demand and keeps only the current one active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SyteTix.Packer;
using System.Xml;
using System;

public class UIControlIntroductionItems : MonoBehaviour
{
	public const string instructionFileName = "Instruction.pack";
    /// <summary>
    /// One page, holding its texts, the prefab to preview, the preview copy once it is created and
    /// the thumbnail name used as its tag.
    /// </summary>
    public class ItemInfo
    {
        public string itemName;
        public string itemDescription;
        public GameObject Item;
        public GameObject itemObjectThumbnail;
		public string tag;
		public ItemInfo()
		{
			itemName = string.Empty;
			itemDescription = string.Empty;
			itemObjectThumbnail = null;
			Item = null;
			tag = null;
		}
    }
	public class Instruction
	{
		public ItemInfo[] items;
		public string LanguageTag;
		/// <summary>
		/// Array.Clone is shallow, so the new array holds the same ItemInfo objects.
		/// </summary>
		public static Instruction CreateNewItem(string instructionLanguage, ItemInfo[] items)
		{
			Instruction instruction = new Instruction()
			{
				LanguageTag = instructionLanguage,
				items = items.Clone() as ItemInfo[]
			};
			return instruction;
		}
	}

	public Button buttonPrev;
	public Button buttonNext;
	public Text outItemName;
	public Text outItemPageInfo;
	public Text outItemDescription;
	public RectTransform ThumbnailWindowBox;
	public UIControl window;

	/// <summary>
	/// Every preview created so far, used to hide all but the current one.
	/// </summary>
	List<GameObject> isObject;
	public static UIControlIntroductionItems mainIntroduction;
	public static Instruction[] Instructions;

	public static Instruction currentInstruction;

	int index;

	Vector3 GetShowPoint
	{
		get
		{
			// The box position is treated as screen coordinates, and z is then fixed at 3 in world
			// space.
			Vector3 pos = Camera.main.ScreenToWorldPoint(ThumbnailWindowBox.position);
			pos.z = 3;
			return pos;
		}
	}

	void Awake()
	{
		mainIntroduction = this;
		isObject = new List<GameObject>();
		window.onShowWindow.AddListener(() =>
		{
			SelectInstructionLanguage(Variable.localLanguage.LocalizationCountry);
			SelectInstruction(0);
		});
		window.onCloseWindow.AddListener(() =>
		{
			// Hides the preview of the page shown last.
			if (currentInstruction.items.Length > 0)
			{
				currentInstruction.items[index].Item.SetActive(false);
			}
		});
		buttonPrev.onClick.AddListener(() =>
		{
			index--;
			SelectInstruction(index);
		});
		buttonNext.onClick.AddListener(() =>
{
	index++;
	SelectInstruction(index);
});
	}

	/// <summary>
	/// An out-of-range index from the buttons skips the display part, and the block below then
	/// clamps index to the first or last page.
	/// </summary>
	void SelectInstruction(int selectIndex)
	{
		if (selectIndex > -1 && selectIndex < currentInstruction.items.Length)
		{
			ItemInfo sInfo = currentInstruction.items[selectIndex];
			outItemName.text = sInfo.itemName;
			outItemDescription.text = sInfo.itemDescription;
			if (!sInfo.Item)
			{
				// A preview is created on the first visit only and parented to the box, keeping
				// its world position.
				sInfo.Item = Instantiate(currentInstruction.items[selectIndex].itemObjectThumbnail, ThumbnailWindowBox.transform, true);
				sInfo.Item.name = sInfo.tag + "_" + index;
				if (sInfo.Item.GetComponent<Item>())
				{
					ModelRotate rotAdder = sInfo.Item.GetComponent<Item>().GetModelRotate;
					if (rotAdder)
					{
						rotAdder.transform.localScale = Vector3.one;
					}
				}
				isObject.Add(sInfo.Item);
				// Scripts on the copy and its active children are destroyed, so it serves only as
				// a still model.
				MonoBehaviour[] mbComponents = sInfo.Item.GetComponentsInChildren<MonoBehaviour>();
				foreach (MonoBehaviour item in mbComponents)
				{
					Destroy(item);
				}
			}
			sInfo.Item.transform.position = GetShowPoint;
			foreach (GameObject item in isObject)
			{
				if (item.activeSelf && item != sInfo.Item)
				{
					item.SetActive(false);
				}
				else if (!item.activeSelf && item == sInfo.Item)
				{
					item.SetActive(true);
				}
			}
			string numZero = string.Empty;
			// Pages 1 to 9 get a leading zero: index 4 of 12 reads "05/12", and index 11 reads
			// "12/12".
			if (selectIndex < 9)
			{
				numZero = "0";
			}
			outItemPageInfo.text = numZero + (selectIndex + 1) + '/' + currentInstruction.items.Length;
		}

		if (selectIndex >= currentInstruction.items.Length - 1)
		{
			buttonNext.interactable = false;
			buttonPrev.interactable = true;
			index = currentInstruction.items.Length - 1;
		}
		else if (selectIndex <= 0)
		{
			buttonPrev.interactable = false;
			buttonNext.interactable = true;
			index = 0;
		}
		else
		{
			buttonPrev.interactable = true;
			buttonNext.interactable = true;
			index = selectIndex;
		}
	}

	/// <summary>
	/// Searches by language tag, the first match wins, and on no match instruction is null.
	/// Instructions must already be filled by LoadInstruction.
	/// </summary>
	public static bool isLanguageInstruction(string langInstruction, out Instruction instruction)
	{
		int index = 0;
		foreach (Instruction item in Instructions)
		{
			if (item.LanguageTag == langInstruction)
			{
				instruction = Instructions[index];
				return true;
			}
			index++;
		}
		instruction = null;
		return false;
    }

	public static void SelectInstructionLanguage(string setLanguageInstruction = null)
	{
		// Asking for the language already selected returns at once.
		if (setLanguageInstruction != null && currentInstruction != null && setLanguageInstruction == currentInstruction.LanguageTag)
		{
			return;
		}
		Instruction dInstruction = null;
		if (isLanguageInstruction(setLanguageInstruction, out dInstruction))
		{
			currentInstruction = dInstruction;
		}
		else
		{
			// An unknown language falls back to English.
			SelectInstructionLanguage("English");
		}
	}

	public static void LoadInstruction()
	{
		try
		{
			FarBoxPacker fbPack = new FarBoxPacker();
			fbPack.LoadFile(Variable.GameInstructionFolder + '/' + instructionFileName);
			XmlDocument doc = new XmlDocument();
			// The pack's "info" entry is an XML document in which each child of the Instructions
			// element is one language, named by its tag, and its children are the items.
			doc.Load(fbPack.ExtractStream("info"));
			XmlElement root = (XmlElement)doc.DocumentElement["Instructions"];
			int rootItemsCount = root.ChildNodes.Count;
			Instructions = new Instruction[rootItemsCount];
			for (int x = 0; x < rootItemsCount; x++)
			{
				XmlNode child = root.ChildNodes[x];
				ItemInfo[] itemsInfo = new ItemInfo[child.ChildNodes.Count];
				for (int i = 0; i < child.ChildNodes.Count; i++)
				{
					XmlElement node = (XmlElement)child.ChildNodes[i];
					ItemInfo createItem = new ItemInfo();
					string itemTh = node.GetAttribute("Thumbnail");
					createItem.itemName = node.GetAttribute("name");
					GameObject gamelink =
					createItem.itemObjectThumbnail = Resources.Load<GameObject>("Prefabs/" + itemTh);
					Item linked = gamelink.GetComponent<Item>();
					bool isModifier = Convert.ToBoolean(node.GetAttribute("isParam"));
					string descr = node.InnerText;
					// When isParam is true the text is a format string, and its {0} receives the
					// prefab's Item.ammount, e.g. 5.
					if (isModifier)
					{
						descr = string.Format(descr, linked.ammount);
					}
					createItem.itemDescription = descr;
					createItem.tag = itemTh;
					itemsInfo[i] = createItem;
				}
				Instructions[x] = Instruction.CreateNewItem(child.Name, itemsInfo);	
			}
		}
		catch
		{
			// Any failure while reading, including a missing prefab or Item component, shows a
			// message box and quits.
			InternalFunction.ShowMessage("EXCEPTION: ERRO LOAD INTRODUCTION.", "EXCEPTION", MessBoxBttns.OK);
			// Quit does not stop this method, so it returns before the language selection below.
			Application.Quit();
			return;
		}
		// With no argument no tag matches, so this selects English.
		SelectInstructionLanguage();
	}
}
