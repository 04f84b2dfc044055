/*
 * Spawns NumberOfNPC yellow "@" labels when the scene starts, all stacked at the world origin. A
 * SpawnType of 0 builds them with TextMeshPro, and any other value uses the legacy TextMesh with
 * TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // A NumberOfNPC of zero or less spawns nothing, since the loop body never runs.
            for(int i = 0; i < NumberOfNPC; i++)
            {
                
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro floatingText = go.AddComponent<TextMeshPro>();
                    floatingText.alignment = TextAlignmentOptions.Center;
                    floatingText.fontSize = 96;
                    floatingText.text = "@";
                    floatingText.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh floatingText = go.AddComponent<TextMesh>();
                    // TheFont must be assigned whenever SpawnType is not 0. Its material goes onto
                    // the renderer that TextMesh requires, so both the material and the font come
                    // from the same asset.
                    floatingText.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    floatingText.font = TheFont;
                    floatingText.anchor = TextAnchor.MiddleCenter;
                    floatingText.fontSize = 96;
                    floatingText.color = new Color32(255, 255, 0, 255);
                    floatingText.text = "@";
                }
            }
        }
    }
}
