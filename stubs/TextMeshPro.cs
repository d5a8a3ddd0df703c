// Stand-in for TextMeshPro (TMPro): text components that hold their text and colour and measure
// a plain width from the text's length. Nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		string content = string.Empty;

		public string text
		{
			get { return content; }
			set
			{
				havePropertiesChanged = havePropertiesChanged || value != content;
				content = value ?? string.Empty;
			}
		}

		public bool havePropertiesChanged;

		/// <summary>
		/// Ten units a character.
		/// </summary>
		public float preferredWidth => content.Length * 10f;
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
