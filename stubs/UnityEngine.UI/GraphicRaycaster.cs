// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: a marker; the EventSystem raycasts every canvas.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : EventSystems.UIBehaviour
    {
    }
}
