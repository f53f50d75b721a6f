// Stand-in for TextMesh Pro, which is not on this machine: a text component with only the members
// that this project sets. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		Center
	}

	public class TextMeshPro : Component
	{
		public string text = "";

		public TextAlignmentOptions alignment;

		public float fontSize;

		public Color color;
	}
}
