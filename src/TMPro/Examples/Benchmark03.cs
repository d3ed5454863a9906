/*
 * Spawns NumberOfNPC objects at the origin, each showing a yellow "@" at size 96. SpawnType 0 uses
 * TextMeshPro components, and any other value uses legacy TextMesh with TheFont.
 */
using UnityEngine;

namespace TMPro.Examples {
    public class Benchmark03 : MonoBehaviour {
        public int SpawnType;
        public int NumberOfNPC = 12;

        public Font TheFont;

        void Awake() {
        }

        void Start() {
            for(int i = 0; i < NumberOfNPC; i++) {
                if(SpawnType == 0) {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>() as TextMeshPro;

                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = @"@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                } else {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh text = go.AddComponent<TextMesh>() as TextMesh;

                    // The legacy TextMesh renderer needs the font's material assigned, as well as
                    // the font itself, to draw the glyphs.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = @"@";
                }
            }
        }
    }
}
