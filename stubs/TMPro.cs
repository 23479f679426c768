// Stand-in for TextMesh Pro, Unity's text package: an input field holding the text typed into it.
namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text { get; set; } = "";
    }
}
