// Part of the NGUI stand-in: UIRoot, the marker of a UI hierarchy's top object (the player's screen dump starts there).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
