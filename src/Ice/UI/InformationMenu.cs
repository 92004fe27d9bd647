/*
 * A component with no members; Game attaches it to the Information menu object.
 */
using UnityEngine;

namespace Ice.UI
{
    public class InformationMenu : MonoBehaviour
    {
    }
}
