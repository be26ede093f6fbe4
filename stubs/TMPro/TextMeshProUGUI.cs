// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro): a UI text component showing its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
