/*
 * Spawns NumberOfNPC yellow "@" labels at the origin when the scene starts, either as TextMeshPro
 * objects or as legacy TextMesh objects.
 */
using UnityEngine;

namespace TMPro.Examples
{
	public class Benchmark03 : MonoBehaviour
	{
		public int SpawnType;

		public int NumberOfNPC = 12;

		public Font TheFont;
		
		public Benchmark03()
		{
		}

		private void Awake()
		{
		}

		private void Start()
		{
			// SpawnType 0 selects TextMeshPro. Any other value uses TextMesh, which needs TheFont
			// assigned because its material is put on the renderer.
			for (int i = 0; i < this.NumberOfNPC; i++)
			{
				if (this.SpawnType == 0)
				{
					GameObject npc = new GameObject();
					npc.transform.position = new Vector3(0f, 0f, 0f);
					TextMeshPro textMeshPro = npc.AddComponent<TextMeshPro>();
					textMeshPro.alignment = TextAlignmentOptions.Center;
					textMeshPro.fontSize = 96f;
					textMeshPro.text = "@";
					textMeshPro.color = new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue);
				}
				else
				{
					GameObject npc = new GameObject();
					npc.transform.position = new Vector3(0f, 0f, 0f);
					TextMesh textMesh = npc.AddComponent<TextMesh>();
					textMesh.GetComponent<Renderer>().sharedMaterial = this.TheFont.material;
					textMesh.font = this.TheFont;
					textMesh.anchor = TextAnchor.MiddleCenter;
					textMesh.fontSize = 96;
					textMesh.color = new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue);
					textMesh.text = "@";
				}
			}
		}
	}
}
