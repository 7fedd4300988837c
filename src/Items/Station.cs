using UnityEngine;

namespace Items
{
    /// <summary>
    /// A cart station, so an ItemHolder can name the station it belongs to.
    /// </summary>
    public class Station : MonoBehaviour
    {
    }
}
