// Stand-in for TextMeshPro (TMPro): a text label; its bounds come from the text at a fixed glyph size and the object's scale.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	[Flags]
	public enum FontStyles { Bold = 1, Underline = 4 }

	public class TMP_Text : MonoBehaviour
	{
		const float GlyphWidth = 0.5f, LineHeight = 1f;

		public string text = "";
		public Color color = Color.white;
		public FontStyles fontStyle;

		public void SetText(string text) { this.text = text; }
		public void ForceMeshUpdate() { }

		// World bounds centred on the object: the longest line wide, the line count high (rich-text tags take no room).
		public Bounds bounds
		{
			get
			{
				string[] lines = Regex.Replace(text ?? "", "<[^>]*>", "").Split('\n');
				int columns = 0;
				foreach (var l in lines) columns = Math.Max(columns, l.Length);
				Vector3 scale = transform.lossyScale;
				float height = columns == 0 ? 0 : lines.Length * LineHeight;
				return new Bounds(transform.position, new Vector3(Math.Abs(columns * GlyphWidth * scale.x), Math.Abs(height * scale.y), 0));
			}
		}
	}

	public class TextMeshPro : TMP_Text
	{
		public int sortingOrder;
	}
}
