/*
 * Loads button styles from Styles.dat in the game default folder and can write their edited colors
 * back to it. The constructor reads version and a section name from DesignProperty, then turns
 * each child of the element with that name into a Style. The styleType attribute picks Color or
 * Texture, isImage="true" loads a texture named by an Image element, and Color styles read four
 * state colors from Params. Each Style keeps its own XML element, so StyleReSave rewrites the
 * Params colors in place and saves the whole loaded document.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace UnityEngine
{
	public class StyleSelector
	{
		/// <summary>
		/// Matched by name against each style node's styleType attribute, so the file text must be
		/// exactly Color or Texture.
		/// </summary>
		public enum StyleType
		{
			Color,
			Texture
		}

		/// <summary>
		/// One style's four state colors or textures, an optional loaded sprite, and the XML
		/// element it came from.
		/// </summary>
		public class Style
		{
			public string styleName;
			public string type;

			public StyleType styleType;

			public Color normal;
			public Color hover;
			public Color press;
			public Color disable;

			public Texture textureNormal;
			public Texture textureHover;
			public Texture texturePress;
			public Texture textureDisable;

			public bool isSprite;
			public Texture2D sprite;

			public XmlElement sectionElement;

			/// <summary>
			/// Colors start as new Color(), which is (0,0,0,0), so usedColor stays false until
			/// SetColors gives a non-zero value.
			/// </summary>
			public Style(string StyleName, string Type,StyleSelector.StyleType styleType)
			{
				styleName = StyleName;
				type = Type;
				normal = new Color ();
				hover = new Color ();
				press = new Color ();
				disable = new Color ();
				textureNormal = null;
				textureHover = null;
				texturePress = null;
				textureDisable = null;
				this.styleType = styleType;
			}

			/// <summary>
			/// The first child element named Image under sectionElement, or null when there is
			/// none; sectionElement must be set first.
			/// </summary>
			XmlElement xmlSpriteElem
			{
				get{ return (XmlElement)sectionElement ["Image"]; }
			}
			/// <summary>
			/// The getter returns null for non-sprites and otherwise the Image element's value
			/// attribute. The setter throws for non-sprites and changes only the XML, not the
			/// loaded sprite texture.
			/// </summary>
			public string spriteFile
			{
				get{
					if (!isSprite) {
						return null;
					} else {
						return xmlSpriteElem.Attributes ["value"].Value;
					}
				}

				set{
					if (!isSprite) {
						throw new System.Exception ("Error.");
					} else {
						xmlSpriteElem.Attributes ["value"].Value = value;
					}
				}
			}

			public bool usedColor
			{
				get{
					// Any non-zero channel counts: opaque black (0,0,0,1) is used, transparent
					// black (0,0,0,0) is not.
					return normal != new Color () || hover != new Color () || press != new Color () || disable != new Color ();
				}
			}
			public bool usedTexture
			{
				get{
					return textureNormal != null || textureHover != null || texturePress != null || textureDisable != null;
				}
			}

			public void SetColors(Color normal,Color hover,Color press,Color disable)
			{
				this.normal = normal;
				this.hover = hover;
				this.press = press;
				this.disable = disable;
			}

			public void SetTextures(Texture normal,Texture hover,Texture press,Texture disable)
			{
				this.textureNormal = normal;
				this.textureHover = hover;
				this.texturePress = press;
				this.textureDisable = disable;
			}
		}

		/// <summary>
		/// Styles in the order their nodes appear in the file.
		/// </summary>
		List<Style> styles;

		public readonly string FileName;
		public readonly string version;

		/// <summary>
		/// Field initializers run before the constructor body, so this path is already set when
		/// doc.Load uses it.
		/// </summary>
		string StylePath = Variable.GameDefaultFolder + "/Styles.dat";
		XmlDocument doc;

		/// <summary>
		/// Loads synchronously. A missing file fails inside XmlDocument.Load, and a missing element
		/// or attribute named here ends in a NullReferenceException.
		/// </summary>
		public StyleSelector()
		{
			doc = new XmlDocument ();
			doc.Load (StylePath);
			var styleNode = doc ["Style"];
			var designElem = styleNode ["DesignProperty"];

			version = designElem.GetAttribute ("version");
			string section = designElem.GetAttribute ("section");

			var childElem = styleNode [section];

			styles = new List<Style> ();
			// Each child must carry styleName, type and styleType attributes.
			foreach (XmlNode node in childElem.ChildNodes) 
			{
				string styleTypeNodeValue = node.Attributes ["styleType"].Value;
				StyleSelector.StyleType styleTypeValue = StyleSelector.StyleType.Color;
				if(styleTypeNodeValue == StyleSelector.StyleType.Color.ToString()){
					styleTypeValue = StyleSelector.StyleType.Color;
				}else if(styleTypeNodeValue == StyleSelector.StyleType.Texture.ToString()){
					styleTypeValue = StyleSelector.StyleType.Texture;
				}else{
					// An unknown styleType aborts the whole load, not just this style.
					throw new System.ArgumentNullException("Undefined section!");
				}
				var style = new StyleSelector.Style (
					node.Attributes ["styleName"].Value,
					node.Attributes ["type"].Value,
					styleTypeValue);
				style.sectionElement = (XmlElement)node;

				style.isSprite = false;
				var isImageAttr = node.Attributes ["isImage"];
				if (isImageAttr != null) {
					// Convert.ToBoolean accepts true or false in any letter case and throws on
					// other text.
					bool val = System.Convert.ToBoolean ( isImageAttr.Value );
					if (val == true) {
						// isSprite must be set before spriteFile is read, because the getter
						// returns null while it is false.
						style.isSprite = true;
						WWW www = new WWW ("file://"+ Variable.GameTexturesFolder +"/" + style.spriteFile);
						// WWW loads in the background, and its texture is a dummy until it is done.
						while (!www.isDone) {}
						style.sprite = www.texture;
						// Apply uploads the texture's pixel data to the GPU.
						style.sprite.Apply ();
						// Dispose
						www.Dispose();
					}
				}

				// Only Color styles read Params here, so Texture styles keep their zero colors.
				if (styleTypeValue == StyleSelector.StyleType.Color) {
					var paramsElem = node ["Params"];
					Color normal = GetAttributeColor (paramsElem ["Normal"]);
					Color hover = GetAttributeColor (paramsElem ["Hover"]);
					Color press = GetAttributeColor (paramsElem ["Press"]);
					Color disable = GetAttributeColor (paramsElem ["Disable"]);

					style.SetColors (normal, hover, press, disable);
				}else if(styleTypeValue == StyleSelector.StyleType.Texture){

				}


				styles.Add (style);
			}

			// Set after every style has parsed, so a failed load never reaches it.
			FileName = StylePath;
		}

		/// <summary>
		/// Each call returns a new array, but the Style objects are the shared ones, so edits made
		/// through it are what StyleReSave writes.
		/// </summary>
		public Style[] GetStyles
		{
			get{ return styles.ToArray (); }
		}

		/// <summary>
		/// Runs for every style, Texture ones included, so each node needs Params with Normal,
		/// Hover, Press and Disable. Only r, g, b and a are overwritten; everything else, including
		/// spriteFile edits in the same document, is saved as it stands.
		/// </summary>
		public void StyleReSave()
		{
			foreach (var style in styles) {
				XmlElement node = style.sectionElement;
				XmlElement paramsElem = node ["Params"];
				XmlElement param = paramsElem ["Normal"];
				Color normalValue = style.normal;
				// Written with the invariant number format ('.' decimals), as GetAttributeColor reads
				// it, whatever the machine's locale.
				param.SetAttribute ("r", normalValue.r.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("g", normalValue.g.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("b", normalValue.b.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("a", normalValue.a.ToString (CultureInfo.InvariantCulture));

				param = paramsElem ["Hover"];
				Color hoverValue = style.hover;
				param.SetAttribute ("r", hoverValue.r.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("g", hoverValue.g.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("b", hoverValue.b.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("a", hoverValue.a.ToString (CultureInfo.InvariantCulture));

				param = paramsElem ["Press"];
				Color pressValue = style.press;
				param.SetAttribute ("r", pressValue.r.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("g", pressValue.g.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("b", pressValue.b.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("a", pressValue.a.ToString (CultureInfo.InvariantCulture));

				param = paramsElem ["Disable"];
				Color disableValue = style.disable;
				param.SetAttribute ("r", disableValue.r.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("g", disableValue.g.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("b", disableValue.b.ToString (CultureInfo.InvariantCulture));
				param.SetAttribute ("a", disableValue.a.ToString (CultureInfo.InvariantCulture));
			}

			doc.Save (StylePath);
		}

		/// <summary>
		/// For example, r="1" g="0.5" b="0" a="1" gives Color(1, 0.5, 0, 1); alpha is read first
		/// but passed last to match the Color constructor.
		/// </summary>
		Color GetAttributeColor(XmlElement param)
		{
			float a = 0f;
			float r = 0f;
			float g = 0f;
			float b = 0f;

			a = System.Convert.ToSingle ( param.GetAttribute ("a"), CultureInfo.InvariantCulture);
			r = System.Convert.ToSingle ( param.GetAttribute ("r"), CultureInfo.InvariantCulture);
			g = System.Convert.ToSingle ( param.GetAttribute ("g"), CultureInfo.InvariantCulture);
			b = System.Convert.ToSingle ( param.GetAttribute ("b"), CultureInfo.InvariantCulture);

			return new Color (r, g, b, a);
		}
	}
    
}
